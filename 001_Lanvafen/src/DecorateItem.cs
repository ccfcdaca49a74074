/*
 * Holds one decoration placed in a plan: its loaded asset, its scene object, the surface it sits
 * on, its light data and its list of fittings. Creation runs through the public CreateItem. It
 * either consumes a pending DecorateManager.newobj, reactivates a recoverable item, or loads the
 * resource asynchronously. Each path then initialises the item, registers it with the plan and
 * copies parameters when a copy is in progress. CaculateRealPos and its KeepToTheSide helpers turn
 * a normalised room position into world coordinates, so that items near a wall stay against it
 * when the room size changes. Most members assume decorateplan and its room are set.
 */
using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAREX;
using WELDAREX.Extand;


/// <summary>
/// Fields such as itemframe, itemangle, relativepos, itemsize, itemlayer and Decodata are used here
/// but not declared here, so they come from DecorateBase.
/// </summary>
public class DecorateItem : DecorateBase
{
    /// <summary>
    /// Only CreateItem, InitItem's parent assignment and SaveParam check this for null; the other
    /// members dereference it directly.
    /// </summary>
    public DecoratePlan decorateplan;//对应的方案  
    public BaseItemComponent baseitem;
    /// <summary>
    /// Raw loaded asset. For ITexture items it is a Material; otherwise InitItem casts it to
    /// GameObject, so itemgameobj and itemobj then refer to the same object.
    /// </summary>
    public UnityEngine.Object itemobj;
    public GameObject itemgameobj;
    /// <summary>
    /// Surface the item is attached to. FindItemgameobj starts from it, and texture items are
    /// picked through it rather than through itemgameobj.
    /// </summary>
    public GameObject itemframobj;
    /// <summary>
    /// Normalised position that ResetPos feeds to CaculateRealPos.
    /// </summary>
    public Vector3 itempos;
    public LightItem itemlight;//灯光数据类
    public ItemType itemtype;
    /// <summary>
    /// Semicolon-separated entries. CreateFittings appends ",id" to each entry, and RemoveAItem and
    /// GetOldFitting read the third comma field, so an entry "p,q" becomes "p,q,f12" and yields
    /// f12.
    /// </summary>
    public string fittingslist;      //当前物体的配件编号 
    public float decorateangle;//当前物体的旋转角度

    public bool IsWrite;//是否存储写入数据 默认存在字典中。只有场景物体存在txt
    public bool Recoverable;//是否为当前方案可恢复的 普通方案中的 默认空 
    /// <summary>
    /// Set by Replace before reloading and cleared once the private CreateItem finishes.
    /// </summary>
    public bool isreplacemodle;

    public DecorateItem()
    {
    }

    /// <summary>
    /// The write flag travels unchanged into InitItem (as IsWrite) and into the plan's AddItem.
    /// </summary>
    public void CreateItem(string itempath, bool write)
    {

        // The pending object is consumed and nulled so that the next creation loads normally;
        // ITexture items never take it.
        if (DecorateManager.newobj && !(this is ITexture))
        {
            CreateItem(write, DecorateManager.newobj);
            DecorateManager.newobj = null;
            return;
        }

        // A recoverable item still owns its scene object, so it is reactivated and re-registered
        // without loading. Clearing the flag makes a second call load again.
        if (Recoverable)
        {
            itemgameobj.SetActive(true);
            decorateplan.AddItem(this, write);
            Recoverable = false;
        }
        else
        {
            // An empty plan name is passed when no plan is set. The callback returns false on both
            // the failure path and the success path.
            DataManager.LoadResByDecoData(itempath, decorateplan == null ? string.Empty : decorateplan.planname, Decodata,
              delegate(UnityEngine.Object obj, string path)
              {
                  if (obj == null)
                  {
                      Debug.Log("资源加载失败！");
                      Debug.Log(Decodata.styleid);
                      decorateplan.errorcound++;
                      return false;
                  }
                  CreateItem(write, obj);
                  return false;
              });
        }
    }

    /// <summary>
    /// itemobj must be assigned first because both InitItem overloads read it. CopyItem runs last
    /// because it needs the initialised itemgameobj and, for lights, itemlight.
    /// </summary>
    private void CreateItem(bool write, UnityEngine.Object obj)
    {
        itemobj = obj;
        if (this is ITexture)
        {
            InitItem(itemframe, itemangle, write);
        }
        else
        {
            InitItem(itemframe, itemangle, write, relativepos);
        }

        if (decorateplan != null)
        {
            decorateplan.AddItem(this, write);
            decorateplan.LoadFinished(this);
        }

        CopyItem();
        isreplacemodle = false;
    }

    //初始化物体数据
    public virtual void InitItem(string hitobname, Vector3 angle, bool write)
    {
        // Only Material assets proceed; for anything else the method returns and leaves
        // itemgameobj untouched.
        if (itemobj.GetType() == typeof(Material))
        {
            (this as TextureItem).itemmat = (Material)itemobj;
        }
        else
            return;
        // An empty frame name stops after the material is stored, before any scene object is
        // resolved.
        if (hitobname == string.Empty)
            return;
        FindItemgameobj(hitobname);
        if (itemgameobj)
        {
            itempos = relativepos;
            itemgameobj.GetComponent<BaseItemComponent>().SetParam(itemsize, this);
            // itemframe is rewritten to the resolved object's name, which for doorboxes is "door".
            itemframe = itemgameobj.name;
            HousePlanHelper.LoadPavingArea(hitobname);
        }
    }

    //初始化物体数据refactor
    public virtual void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        // The cast requires a GameObject asset; anything else throws InvalidCastException.
        itemgameobj = (GameObject)itemobj;


        itemgameobj.SetActive(true);
        itemgameobj.name = itemid;
        itemgameobj.layer = 8;//目标物体统一layer
        // Without a plan the object is left at the scene root.
        itemgameobj.transform.parent = decorateplan == null ? null : decorateplan.room.room.transform;

        itemframe = hitobname;
        IsWrite = write;

        // Otherwise the stored itemangle is kept.
        if (Common.DM.isfounded || Decodata.foundmode == 2)
        {
            itemangle = itemgameobj.transform.localEulerAngles;
        }
        relativepos = pos;
        fittingslist = Decodata.fittingslist;
        // Must run before the light check because LightItem construction and later SetParam calls
        // read itemsize.
        ConfigPro();
        // Any Light or AreaLight in the hierarchy creates a LightItem registered under the room
        // name, which requires decorateplan.
        if (itemgameobj.GetComponentsInChildren<Light>().Length > 0 || itemgameobj.GetComponentsInChildren<AreaLight>().Length > 0)
        {
            itemlight = new LightItem(this, write);
            LightManager.Instance.AddRoomLightitem(decorateplan.room.roomname, itemlight);
        }
        if (itemgameobj.transform.childCount > 0)
        {
            // Only the first child's name is checked. "a_b_c_SS" adds ModelScaleTool, while
            // "a_b_SS" (three parts) or "a_b_c_d_SS" does not.
            string[] vs = itemgameobj.transform.GetChild(0).name.Split('_');
            if (vs.Length == 4)
            {
                if (vs[3] == "SS")
                {
                    itemgameobj.AddComponent<ModelScaleTool>();
                }
            }
        }
    }
    //升级一键换装物品
    public virtual void Replace(DecorateItem olditem)
    {
        if (this is IReplaceable)
        {
            decorateplan.RemoveAItem(this, true);
        }
        else
        {
            olditem.itemgameobj.GetComponent<BaseItemComponent>().Remove();
            itemangle = olditem.itemangle;
            itemscale = olditem.itemscale;
            itemdir = olditem.itemdir;
            isreplacemodle = true;

            CreateItem(itempath, true);
            DecorateManager.OldItem = null;
        }
    }

    /// <summary>
    /// Runs only in copy mode. The source is GameobjectManager.Furniture.decitem, whose scale is
    /// taken, and whose current local rotation is taken except for wall decor.
    /// </summary>
    public virtual void CopyItem()
    {
        if (!GameobjectManager.CopyProcess.IsCopyModel)
            return;
        if (!(this is TextureItem))
        {
            DecorateItem decitem = GameobjectManager.Furniture.decitem;
            itemscale = decitem.itemscale;
            if (itemtype != ItemType.im_walldecor)
                itemangle = decitem.itemgameobj.transform.localEulerAngles;
            itemgameobj.GetComponent<FurnitureItem>().SetParam(itemsize, this);
            IsWrite = false;
            // Uses this item's own itemlight, which exists only if InitItem found lights in the
            // model.
            if (decitem.itemlight != null)
            {
                itemlight.lightid = itemid;
                itemlight.CopyLightToCom(decitem.itemlight.lighting);
            }
            MaterialControl.CopyMaterials(itemgameobj, decitem.itemid, itemid);
        }
    }

    //获取老物体的组件数据
    public virtual DecorateItem GetOldItem(DecorateItem ditem)
    {
        DecorateItem olddec = null;
        if (itemlayer == 16)//查找原来的踢脚线
        {
            foreach (DecorateItem item in decorateplan.decorateitems)
            {
                if (item.itemtype == ItemType.im_skirting)
                {
                    if (item.itemgameobj.GetComponent<FurnitureItem>())
                        olddec = item.itemgameobj.GetComponent<FurnitureItem>().decitem;
                    break;
                }
            }

        }
        else if (itemlayer == 17)//查找原来的窗帘盒子
        {
            foreach (DecorateItem item in decorateplan.decorateitems)
            {
                if (item.itemtype == ItemType.im_shadehorn)
                {
                    if (item.itemgameobj.GetComponent<FurnitureItem>())
                        olddec = item.itemgameobj.GetComponent<FurnitureItem>().decitem;
                    break;
                }
            }
        }
        else
        {
            // Other layers look up the component on the attached surface; GetItemComponent also
            // overwrites itemgameobj as a side effect.
            if (GetItemComponent(itemframe))
                olddec = GetItemComponent(itemframe).decitem;
        }
        return olddec;

    }


    /// <summary>
    /// Returns true when the attach object's layer differs from the requested one.
    /// </summary>
    public virtual bool PreBuild(ref GameObject attchob, int layer)
    {
        if (attchob.layer != layer)
        {
            return true;
        }
        return false;
    }

    //初始化层级数据（针对不同层级的不同处理）
    public virtual void InitItemData(UnityEngine.GameObject attchob, int layer, bool replace)
    {

    }

    /// <summary>
    /// Starts from the frame object. Layer 12 resolves the wall face object by name, and frame
    /// names containing "doorbox" use the child named "door".
    /// </summary>
    public virtual void FindItemgameobj(string hitobname)
    {
        itemgameobj = itemframobj;
        if (itemlayer == 12)
        {
            itemgameobj = DecorateManager.FindObjForWall(hitobname, 0);
        }
        else if (hitobname.Contains("doorbox"))
        {
            itemgameobj = itemgameobj.FindChild("door");
        }
    }


    //根据附着面 放置物件
    public virtual void RenewDecorate()
    {
        decorateplan.room.RefreshProbe(itemroomname);
        if (!(this is TextureItem))
            if (itemgameobj.GetComponentInParent<GroupsItem>() == null)
                ResetPos();
    }


    public virtual void DecorateRotate()
    {
        // Wraps only when the sum lands exactly on ±360. With a 90 step the angle goes 0, 90, 180,
        // 270, then 360 becomes 0.
        decorateangle = decorateangle + Global.DecorateTowardAngle;
        if (decorateangle == 360 || decorateangle == -360)
            decorateangle = 0;
    }

    public virtual void DeleteItem()
    {
        // Texture items are skipped because their scene object is the surface itself. A parent
        // group is told to drop the id before destruction.
        if (itemgameobj != null && !(this is TextureItem))
        {
            if (itemgameobj.GetComponentInParent<GroupsItem>())
            {
                itemgameobj.GetComponentInParent<GroupsItem>().DeleteAItem(itemid);
            }
            UnityEngine.Object.DestroyImmediate(itemgameobj);
            UnityEngine.Object.DestroyImmediate(itemobj);
            itemgameobj = null;
        }

        // Runs regardless of whether the scene object still existed.
        if (itemlight != null)//删除灯光信息
        {
            LightManager.Instance.RemoveAlight(itemroomname, itemlight.lightid);
        }
    }

    public virtual void SaveParam()
    {
        if (decorateplan != null)
        {
            decorateplan.SaveParam(this);
        }
    }

    //自动摆放配件
    public IEnumerator CreateFittings()
    {
        while (itemgameobj == null)
            yield return null;
        if (!string.IsNullOrEmpty(Decodata.fittingslist) && !this.decorateplan.isread)
        {
            string[] furs = Decodata.fittingslist.Split(';');
            foreach (string fur in furs)
            {
                if (!string.IsNullOrEmpty(fur))
                {
                    // Fittings are created under the item's parent object.
                    DecorateItem fitem = decorateplan.curplan.decoratemanager.CreateFitting(decorateplan.room, itemgameobj.transform.parent.gameObject, fur);
                    // Every occurrence of the entry text is replaced, so with id f12 the entry
                    // "p,q" becomes "p,q,f12", the form RemoveAItem reads later.
                    fittingslist = fittingslist.Replace(fur, fur + "," + fitem.itemid);
                }
            }
        }
    }

    /// <summary>
    /// Without config the size is left unchanged. The swaps reorder the axes of the configured
    /// size.
    /// </summary>
    private void ConfigPro()
    {
        string configinfo = Decodata.itemconfig;
        Lanvafen.MelvoVio.Models.ModelConfig model = configinfo == null ? null : DataManager.GetConfig(configinfo);

        if (model != null)
        {
            itemsize = model.Size;
            // Rotates the axes. For config size (1,2,3), window and door items get (3,1,2), and
            // all other items get (1,3,2) because only y and z swap.
            if (this is WinDoorItem)
            {
                float xp = itemsize.x;
                itemsize.x = itemsize.z;
                itemsize.z = itemsize.y;
                itemsize.y = xp;
            }
            else
            {
                float xp = itemsize.y;
                itemsize.y = itemsize.z;
                itemsize.z = xp;
            }
        }
    }

    public void MeshMaterial()
    {
        bool issmallmodle = false;
        if (itemgameobj.GetComponentsInChildren<Renderer>().Length == 1)
        {
            issmallmodle = true;
        }
        // Doors, windows, skirting and curtain boxes keep separate meshes; all other types are
        // combined, and their bounds are recalculated if a MeshFilter is on the root.
        if (itemtype != ItemType.im_door && itemtype != ItemType.im_window && itemtype != ItemType.im_skirting && itemtype != ItemType.im_shadehorn)
        {
            CombineMeshes.Combine(itemgameobj, true);
            if (itemgameobj.GetComponent<MeshFilter>())
            {
                itemgameobj.GetComponent<MeshFilter>().mesh.RecalculateBounds();
            }
        }
        // Ceiling items that contain lights stop their mesh renderers from casting shadows.
        if (IsLight() && itemtype == ItemType.im_ceiling)
        {
            foreach (var item in itemgameobj.GetComponentsInChildren<MeshRenderer>())
            {
                item.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    public bool IsLight()
    {
        // Groups are never reported as lights, whatever they contain.
        if (this is GroupItem)
            return false;
        else
            return itemgameobj.GetComponentInChildren<Light>() || itemgameobj.GetComponentInChildren<AreaLight>();
    }

    /// <summary>
    /// Coroutine; waits until the scene object exists, then picks the surface for texture items and
    /// the object itself otherwise.
    /// </summary>
    public IEnumerator ManualBePicked()
    {
        while (!itemgameobj)
        {
            yield return null;
        }

        if (this is TextureItem)
        {
            InputManager.Instance.PickObject(itemframobj);

        }
        else
            InputManager.Instance.PickObject(itemgameobj);
    }

    public void ExeBehaviour(ObjBehaviour behavType)
    {
        // Wallpaper sends the behaviour to the wall face named by itemframe instead of to its own
        // object.
        if (itemtype == ItemType.it_wallpaper)
        {
            DecorateManager.FindObjForWall(itemframe, 0).GetComponent<BaseItemComponent>().ExeBehaviour(behavType);
        }
        else if (itemgameobj && itemgameobj.GetComponent<BaseItemComponent>())
        {
            itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(behavType);
        }
    }

    public void AttachBaseComp()
    {
        // The added component is kept in baseitem and sized from itemsize.
        baseitem = itemgameobj.AddComponent<FurnitureItem>();
        baseitem.SetParam(itemsize,this);
    }
    public void DetachGroup()
    {
        // The argument of RemoveAItem is not read, so an empty string is passed.
        RemoveAItem(string.Empty);
    }
    public void RemoveAItem(string p)
    {
        // The item itself is removed first, then each fitting whose entry has a third comma field
        // is looked up by that id and removed.
        decorateplan.RemoveAItem(this, true);
        // 删除配件
        if (!string.IsNullOrEmpty(fittingslist))
        {
            string[] fitlist = fittingslist.Split(';');
            if (fitlist.Length > 0)
            {
                foreach (string str in fitlist)
                {
                    string[] list = str.Split(',');
                    if (list.Length > 2)
                    {
                        string vp = list[2];
                        decorateplan.RemoveFromPlan(decorateplan.FindAItem(vp));
                    }
                }
            }
        }
    }

    public void ResetPos()
    {
        itemgameobj.transform.position = CaculateRealPos(itempos);
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares decorateplan, itemgameobj, itemlight and the
    /// other references.
    /// </summary>
    public object Clone()
    {
        object o = MemberwiseClone();
        return o;
    }

    public BaseItemComponent GetItemComponent(string hitobname)
    {
        if (string.IsNullOrEmpty(hitobname))
            return null;
        // The name is normalised through DataManager.GetWallfaceId before resolution.
        hitobname = DataManager.GetWallfaceId(hitobname);
        FindItemgameobj(hitobname);
        if (!itemgameobj)
            return null;
        // For wall items the component is read from the wall face object found by name, except
        // doorboxes, which use the resolved door child.
        if (itemlayer == 12 && !hitobname.Contains("doorbox"))
        {
            return DecorateManager.FindObjForWall(hitobname, 0).GetComponent<BaseItemComponent>();
        }
        return itemgameobj.ExGetComponent<BaseItemComponent>();
    }

    //获取附加面的标记
    public WallFace GetAttchedWallface(GameObject hitob)
    {
        WallFace swallface = new WallFace();
        // "fr" and "bk" objects are looked up by their parent wall's name. Objects directly under
        // "Walls" are looked up by their own name if itemwf is set. Otherwise a new empty WallFace
        // is returned.
        if (hitob.name == "fr" || hitob.name == "bk")
        {
            swallface = FindWallFace(hitob.transform.parent.name);
        }
        else if (hitob.transform.parent.name == "Walls")
        {
            if (itemwf != string.Empty)
            {
                swallface = FindWallFace(hitob.name);
            }
            else
            {
                //根据距离中心点距离判断 附加那一面          
                House.Wall.SimpleWall wallitem = GameObject.Find(decorateplan.housewalls + itemframe).GetComponent<WallItem>().wall;
                // Picks the face nearer the room centre; with the front face 3 away and the back
                // face 1 away, b_face is chosen.
                if (Vector3.Distance(wallitem.f_face.facecenter, decorateplan.room.roomcenter) > Vector3.Distance(wallitem.b_face.facecenter, decorateplan.room.roomcenter))
                {
                    swallface = wallitem.b_face;
                }
                else
                {
                    swallface = wallitem.f_face;
                }
            }
        }
        return swallface;
    }

    public WallFace FindWallFace(string wallid)
    {
        return decorateplan.room.roommanager.FindFace(wallid);
    }

    public Vector3 GetItemDir()
    {
        if (itemgameobj && itemframobj)
        {
            // Doors and windowsills always face up, and skirting keeps its stored direction.
            if (itemgameobj.name == "door" || this is WindowsillStone)//只判断原来的
            {
                itemdir = Vector3.up;
                return itemdir;
            }
            else if (this is SkirtingItem)//踢脚线不管
            {
                return itemdir;
            }
            if (itemframobj.GetComponent<Collider>() && itemframobj.GetComponent<Collider>())
            {
                // A flat collider (one zero dimension) takes the first mesh normal. Otherwise a
                // ray from the item's collider centre toward its pivot supplies the hit normal.
                if (Common.AtleastOneZero(itemframobj.GetComponent<Collider>().bounds.size))
                {
                    if (itemframobj.GetComponentInChildren<MeshFilter>().mesh.normals.Length > 0)
                    {
                        itemdir = itemframobj.GetComponentInChildren<MeshFilter>().mesh.normals[0];
                    }
                }
                else
                {
                    int layer = itemframobj.layer;
                    // The frame's layer is swapped for the duration of the ray and then restored.
                    itemframobj.layer = 4;
                    Vector3 out_point = itemgameobj.GetComponent<Collider>().bounds.center;
                    Vector3 vector3 = itemgameobj.transform.position;
                    itemdir = PickerManager.RayHit(16,
                        out_point, (vector3 - out_point), true).normal;
                    itemframobj.layer = layer;
                }
            }
        }
        return itemdir;
    }

    //更换附加 物体的 朝向量（外挂替换10009007）
    public void ChangeFrameobj(GameObject frameobj)
    {
        int odllayer = 0;
        odllayer = frameobj.layer;
        // Layer 2 is Unity's Ignore Raycast layer, so the frame is skipped by the ray; the
        // direction comes from PickerManager.Hitnormal afterwards.
        frameobj.layer = 2;
        PickerManager.RayHit(-285213190);
        frameobj.layer = odllayer;
        itemdir = PickerManager.Hitnormal;
    }

    public float GetAngle()
    {
        // Angle between the facing direction and Vector3.back.
        return ExMath.VectorsAngle1(itemdir, Vector3.back);
    }

    /// <summary>
    /// Reads only the first entry. It returns its third comma field, or null when the list is empty
    /// or that field is missing.
    /// </summary>
    public string GetOldFitting()
    {
        if (string.IsNullOrEmpty(fittingslist))
            return null;
        string fitting = fittingslist.Split(';')[0];
        if (fitting.Split(',').Length > 2)
        {
            return fitting.Split(',')[2];
        }
        return null;
    }

    internal void DisableItem(bool enter)
    {
        // Clears the current pick before the object is hidden when it carries a GameobjectManager.
        if (itemgameobj && itemgameobj.GetComponent<GameobjectManager>())
            InputManager.Instance.PickObjectClear();
        if (itemgameobj)
        {
            itemgameobj.SetActive(!enter);
        }
    }

    /// <summary>
    /// Converts a normalized room position into a world position. Each axis of "relative" runs from
    /// -1 to 1 across the room's largest rectangle. Only the AKeyDecorate and isrenew branches
    /// rescale from an old size to a new one. Other furniture, ceiling and wall-decor items get
    /// realsize from the rotated room size. All remaining types keep realsize equal to the old size.
    /// </summary>
    public Vector3 CaculateRealPos(Vector3 relative)
    {
        Vector3 pos = relative;//物件位置 
        // decorateangle is in degrees; the relative position is rotated by it first.
        float rotangle = decorateangle * Mathf.Deg2Rad;
        pos = pos.Rotate(rotangle);
        Vector3 oldsize = Vector3.zero;
        Vector3 realsize = Vector3.zero;
        oldsize = decorateplan.room.maxrectarea.Size;
        if (decorateplan.AKeyDecorate)
        {
            oldsize = decorateplan.room.samplesize;
            realsize = decorateplan.room.maxrectarea.Size;
        }
        else if (decorateplan.room.isrenew)
        {
            oldsize = decorateplan.room.oldmaxrectarea.Size;
            realsize = decorateplan.room.maxrectarea.Size;
        }
        else if (itemtype == ItemType.im_jiaju || itemtype == ItemType.im_ceiling || itemtype == ItemType.im_walldecor)
        {
            realsize = (ExMath.VectorRotate(oldsize, rotangle)).Abs();
        }
        else
        {
            realsize = oldsize;
        }
        // KeepToTheSide works from the unrotated relative vector and applies the rotation itself.
        pos = KeepToTheSide(relative, pos, oldsize, realsize, rotangle);

        //家具摆放相关处理
        if (decorateplan.AKeyDecorate || decorateplan.room.isrenew)
        {
            relativepos = pos;
            pos = pos.Mul(realsize * 0.5f);
        }
        else
        {
            pos = pos.Mul(oldsize * 0.5f);
        }

        pos = decorateplan.room.maxrectarea.center + pos;
        return pos;
    }

    //保持靠边
    private Vector3 KeepToTheSide(Vector3 relative, Vector3 pos, Vector3 sizeA, Vector3 sizeB, float A)
    {

        Vector3 siderelative = SideRelative(relative, sizeA);
        pos = KeepToTheSide(relative, pos, siderelative, sizeA, sizeB);
        pos = ExMath.VectorRotate(pos, A);
        return pos;
    }

    //保持靠边
    private Vector3 KeepToTheSide(Vector3 relative, Vector3 pos, Vector3 siderelative, Vector3 sizeA, Vector3 sizeB)
    {
        Vector3 Magnification = Vector3.one;
        Vector3 offset = Vector3.zero;
        float keestrut = 0.85f;
        //靠边时 同步调整缩放比例
        if (siderelative.x >= keestrut || siderelative.x <= -keestrut)
        {
            Magnification.x = sizeB.x / sizeA.x;
            offset += (Magnification.x - 1) * Vector3.right;
        }
        if (siderelative.z >= keestrut || siderelative.z <= -keestrut)
        {
            Magnification.z = sizeB.z / sizeA.z;
            offset += (Magnification.z - 1) * Vector3.forward;
        }
        // Offsets point outward, so they flip sign on the negative side.
        if (relative.x < 0) offset.x *= -1;
        if (relative.z < 0) offset.z *= -1;

        pos = (relative + offset).Mul(new Vector3(1 / Magnification.x, 1, 1 / Magnification.z));
        return pos;
    }

    /// <summary>
    /// Pulls each axis back so the collider's half extent fits inside half the room. Example: pos.x
    /// 2.8, width 1, half room 3 gives an overshoot of 0.3 and a pos.x of 2.5.
    /// </summary>
    private Vector3 KeepToInside(Vector3 pos)
    {
        Bounds bound = itemgameobj.GetComponent<Collider>().bounds;
        Vector3 roomsize = (decorateplan.room.maxrectarea.Size / 2);
        float sub = Mathf.Abs(pos.x) + bound.size.x / 2;
        if ((sub = sub - roomsize.x) > 0)
        {
            pos.x += pos.x > 0 ? -sub : sub;
        }
        sub = Mathf.Abs(pos.z) + bound.size.z / 2;
        if ((sub = sub - roomsize.z) > 0)
        {
            pos.z += pos.z > 0 ? -sub : sub;
        }
        return pos;
    }

    //计算相对坐标位置
    private Vector3 SideRelative(Vector3 relative, Vector3 sizeA)
    {
        Vector3 half = itemgameobj.GetComponent<Collider>().bounds.size * 0.5f;
        Vector3 pos = new Vector3(half.x / (sizeA.x * 0.5f), half.y / (sizeA.y * 0.5f), half.z / (sizeA.z * 0.5f));
        if (relative.x < 0)
        {
            pos.x = (relative.x) - (pos.x);
        }
        else
        {
            pos.x = (relative.x) + (pos.x);
        }
        if (relative.z < 0)
        {
            pos.z = (relative.z) - (pos.z);
        }
        else
        {
            pos.z = (relative.z) + (pos.z);
        }
        return pos;
    }

    public void InitMaterial()
    {
        // Needs decorateplan for the plan name; the style id comes from Decodata.
        MaterialControl.InitMaterials(itemgameobj, itemid, itempath, decorateplan.planname, modelconfig, Decodata.styleid, itemobjtype);
    }

    public void PickObject()
    {
        // Only ITransableItem items can be picked this way; other items are ignored.
        if (this is ITransableItem)
        {
            InputManager.Instance.PickObject(itemgameobj);
        }
    }
}
