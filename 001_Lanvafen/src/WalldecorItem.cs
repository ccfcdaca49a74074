/*
 * Places a decoration on a wall face and keeps its position either as room-relative or as
 * face-relative coordinates. InitItem resolves the face via ChangeRoom, then takes the current
 * placement path for new items or for parameters stamped after a fixed cut-off, and the legacy
 * path otherwise. Face-relative positions are stored in itempos with regfactor added to z, so a z
 * above 500 marks that encoding. Rotating steps to the previous face and rebuilds the world point
 * from the same relative coordinates.
 */
using House;
using House.Wall;
using UnityEngine;
using WELDAREX.Extand;
class WalldecorItem : DecorateItem, IBoundsArea, ITransableItem {

	public WallFace wf ;
	Vector3 pos1;
	float regfactor = 1000f;

	public Area area { get; set; }

	public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos) {
		base.InitItem(hitobname, angle, write, pos);
		itemtype = ItemType.im_walldecor;
		MeshMaterial();
		hitobname = DataManager.GetWallfaceId(hitobname);

		ItemParm(hitobname, write, pos);
		itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
	}

	public override void RenewDecorate() {
		Vector3 newpos = CaculateRealPos(itempos);
		newpos.y = itempos.y;
		itemgameobj.transform.position = newpos;
	}

	override public void DecorateRotate() {
		base.DecorateRotate();

		GetNextWallface();

		itemwf = wf.facetype.ToString();
		itemframe = wf.wallid;
		itemdir = wf.Normal;

		itemgameobj.transform.localEulerAngles = new Vector3(270, ExMath.VectorsAngle1(wf.Normal, Vector3.back) - 180, 0);
		RenewPosition();
	}

	override public void InitItemData(GameObject attchob, int layer, bool replace) {
		base.InitItemData(attchob, layer, replace);
		string frameName = string.Empty;
		if (attchob.name.Contains("doorbox")) {
			SimpleWall wall = (attchob.GetComponentInParent<BaseItemComponent>() as WallItem).wall;
			if (wall.b_face.Normal == PickerManager.Hitnormal) {
				frameName = wall.wpm.id;
			} else {
				// When several adjoining walls contain the point, the last match wins.
				foreach (string wallid in wall.closewallids) {
					if (DecorateManager.IsBelongToWall(attchob.transform.position, Common.CurPlan.housetype.FindWall(wallid).mside)) {
						frameName = wallid;
					}
				}
			}
		} else
			frameName = attchob.transform.parent.name;
		itemroomname = Decodata.itemroomname;
		itemframe = DecorateManager.IsWallFace(attchob) ? frameName : attchob.name;
		itemwf = "bk";
	}

	override public bool PreBuild(ref GameObject attchob, int layer) {
		return false;
	}

	void ItemParm(string hitobname, bool write, Vector3 pos) {
		ChangeRoom(hitobname, write);
		if (write || IsLastVersion()) {
			WallItemParamN(hitobname, write, pos);
		} else {
			WallItemParam(hitobname, write, pos);
		}
	}
	bool IsLastVersion() {
		string param;
		if (DataManager.GetAItem(itemid) == null) {
			param = Decodata.param;
		} else {
			param = DataManager.GetAItem(itemid).Param;
		}
		// Only the text after the first ';' is read as the timestamp; a null, empty or ';'-free
		// parameter counts as legacy.
		if (!string.IsNullOrEmpty(param) && param.Contains(";")) {
			param = param.Split(';')[1];
		} else {
			return false;
		}
		return Common.TimestampComparison(param, "2018,9,13,16,0,0");
	}
	void WallItemParam(string hitobname, bool write, Vector3 pos) {
		itemgameobj.transform.localEulerAngles = new Vector3(270, ExMath.VectorsAngle1(wf.Normal, Vector3.back) - 180, 0);
		Vector3 pos2 = new Vector3();
		if (pos.z < 500f) {
			pos2 = CaculateRealPos(pos);
		}
		if (write && itempos.z < 500f) {
			pos2 = Common.CaculateRealPos(pos, decorateplan.room.maxrectarea._center, decorateplan.room.maxrectarea._size);
			pos2.y = pos.y;
		} else if (pos.z > 500f || itempos.z > 500f){
			if (pos.z > 500f) {
				pos -= new Vector3(0, 0, regfactor);
			}
			pos2 = RenewPosition(pos);
		} else {
			pos2 = CaculateRealPos(pos);
		}
		itemgameobj.transform.position = pos2;
		SetPos(pos2);
	}
	void WallItemParamN(string hitobname, bool write, Vector3 pos) {
		Vector3 pos2 = new Vector3();
		if (pos.z < 500f) {
			pos2 = CaculateRealPos(pos);
		}
		if (write && itempos.z < 500f) {
			pos2 = Common.CaculateRealPos(pos, decorateplan.room.maxrectarea._center, decorateplan.room.maxrectarea._size);
			pos2.y = pos.y;
		} else if (pos.z > 500f || itempos.z > 500f) {
			Vector3 facepos = pos;
			if (pos.z > 500f) {
				facepos -= new Vector3(0, 0, regfactor);
			}
			pos2 = RenewPosition(facepos);
		} else {
			pos2 = CaculateRealPos(pos);
			pos2.y = pos.y;
		}
		// Without a stored direction, the wall face nearest the point is adopted and its normal
		// becomes the facing.
		if (itemdir == Vector3.zero) {
			wf = decorateplan.room.GetCloseWall(pos2);
			itemdir = wf.Normal;
		}
		itemgameobj.transform.localEulerAngles = new Vector3(270, GetAngle() - 180, 0);
		itemgameobj.transform.position = pos2;
		// itemangle is recorded only for a fresh placement, not while replacing a model or reading
		// a plan.
		if (!isreplacemodle && !decorateplan.isread) { itemangle = itemgameobj.transform.localEulerAngles; }
		itempos = pos;
	}
	void ChangeRoom(string hitobname, bool write) {
		itemdir = Decodata.itemdir;
		Transform tran = DataManager.FindWallface(hitobname + "/" + itemwf.ToLower());
		if (tran) {
			wf = GetAttchedWallface(tran.gameObject);

		}
		itemframe = hitobname;
	}
	public void InitBounds(Vector3 pos) {
		Bounds _bound = itemgameobj.GetComponent<Collider>().bounds;
		Vector3 center = _bound.center.Mul(new Vector3(1, 0, 1));
		area = new Area(center, _bound.size.x, _bound.size.z, 0);
	}
	public void ChangeWall() {
		if (!isreplacemodle) {
			ChangeFrameobj(itemgameobj);
			if (DecorateManager.IsWallFace(PickerManager.HitObj)) {
				itemframe = PickerManager.HitObj.transform.parent.name;
			} else if (PickerManager.HitObj.GetComponentInParent<BaseItemComponent>()) {
				itemframe = PickerManager.HitObj.GetComponentInParent<BaseItemComponent>().gameObject.name;
			}
			itemgameobj.transform.localEulerAngles = new Vector3(270, GetAngle() - 180, 0);
		}
	}
	private void SetPos(Vector3 v3) {
		if (wf == null) {
			return;
		}
		Vector3 v31 = new Vector3();

		// The face axis is chosen from the normal: for an x-facing wall, world z becomes the
		// along-face coordinate. If the normal lies along neither axis, v31 stays zero and so does
		// relativepos.
		if (ExMath.NumCorrection(Mathf.Abs(wf.Normal.x)) == 1) {
			v31 = new Vector3(v3.z - wf.facecenter.z, v3.y - wf.facecenter.y, v3.x - wf.facecenter.x);
		} else if (ExMath.NumCorrection(Mathf.Abs(wf.Normal.z)) == 1) {
			v31 = new Vector3(v3.x - wf.facecenter.x, v3.y - wf.facecenter.y, v3.z - wf.facecenter.z);
		}
		// Each component is divided by half the face size, so the face center gives 0 and a face
		// edge gives ±1 along that axis.
		relativepos = new Vector3(v31.x / (wf.facesize.x * 0.5f), v31.y / (wf.facesize.y * 0.5f), v31.z / (wf.facesize.z * 0.5f));
		itempos = relativepos + new Vector3(0, 0, regfactor);
	}
	void GetNextWallface() {
		int index = decorateplan.room.WallFaces.IndexOf(wf);
		// Steps backwards through the room's faces, wrapping from the first face to the last.
		if (index == 0) {
			index = decorateplan.room.WallFaces.Count - 1;
		} else {
			index--;
		}
		wf = decorateplan.room.WallFaces[index];
	}
	void RenewPosition() {
		Vector3 newpos = RenewPosition(relativepos);
		itemgameobj.transform.position = newpos;
		// The literal 1000 matches regfactor, so the stored value keeps the face-relative
		// encoding.
		itempos = Common.InCaculateRealPos(itemgameobj.transform.position, wf.facecenter, wf.facesize) + new Vector3(0, 0, 1000);
	}
	Vector3 RenewPosition(Vector3 pos) {
		if (wf == null) {
			return pos;
		}
		float angle = wf.ownwall.angle;
		// Example: with facesize (4, 3, 0.2) and pos (0.5, 0.2, 1), the scaled point is (2, 0.6,
		// 0.1). x is then turned by the wall angle into the x/z plane, and |z| = 0.1 pushes the
		// point out along itemdir.
		pos = pos.Mul(wf.facesize * 0.5f);
		float z = Mathf.Abs(pos.z);
		pos = new Vector3(pos.x * Mathf.Cos(angle * Mathf.Deg2Rad), pos.y * 1f, pos.x * Mathf.Sin(angle * Mathf.Deg2Rad));
		pos += wf.facecenter;
		pos += itemdir * z;
		return pos;
	}
}
