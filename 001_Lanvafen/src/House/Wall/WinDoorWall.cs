/*
 * Extends a plain wall with door and window openings. Each DoorFrame in the wall data becomes a
 * DoorWay, which reuses or instantiates a box under the wall's doors holder, stretches the box
 * mesh to the opening's width, height and wall thickness, and places it. The wall's type follows
 * its openings: a type below 10 makes a door wall, other openings a window wall, none a plain
 * wall. A window whose outside lies over a floor tagged OutdoorFloor gets a fill light whose range
 * is measured by a ray to the wall layer.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAREX.Extand;
using WELDAREX;

namespace House.Wall
{

    public class WinDoorWall : SimpleWall
    {
        /// <summary>
        /// Added to a window's position when its fill light is placed or moved, whatever the
        /// opening's own sillheight is.
        /// </summary>
        public const float SillHeight = .9f; //窗台高度（离地高）

        public const float WinHeader = .5f; //窗户尖高

        public const float DoorHeight = 2.2f; //门高

        public int doorwayindex;

        public int doortype;

        /// <summary>
        /// Id and frame of the opening being added; InitDoorway sets them just before constructing
        /// a DoorWay, which reads them back.
        /// </summary>
        public string doorid;

        public float doorangle = 0;

        public bool doormirror = false;

        public WinDoorType walltype;

        public DoorFrame doorframe;

        public List<DoorWay> doors = new List<DoorWay>();

        #region API

        public WinDoorWall()
        {
        }

        public WinDoorWall(Map_Side ms)
        {
            InitWallParm(ms);
            InstantiateWall();

            // The doors holder is made here only when the data already lists openings; both
            // CreateDoorway overloads make it on demand.
            if (wpm.doorways.Count > 0)
            {
                if (!wall.transform.Find("doors"))
                {
                    GameObject doors = new GameObject("doors");
                    doors.transform.parent = wall.transform;
                }
            }
        }

        public override void CreateWall()
        {
            base.CreateWall();

            if (wpm.doorways.Count > 0)
            {
                foreach (DoorFrame od in wpm.doorways)
                {
                    InitDoorway(od);
                }
            }

            // The type is settled before building, so a wall with no openings skips the mesh and
            // light setup below.
            SetWalltype();

            if (walltype != WinDoorType.Wall)
            {
                foreach (DoorWay dw in doors)
                {
                    dw.InitDoorWay();
                    SetAddslight(dw);
                }
            }
        }

        /// <summary>
        /// Each DoorWay deletes its box and fill light before the list is emptied.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            foreach (var item in doors)
            {
                item.DeleteDoor();
            }
            doors.Clear();
        }

        internal void InitDoorway(DoorFrame doorway)
        {
            this.doorid = doorway.id;
            this.doorframe = doorway;

            DoorWay door = new DoorWay(this);

            doors.Add(door);

            // Marks the wall as a door wall as soon as a door-type opening is added.
            if (doorframe.doortype < 10)
            {
                walltype = WinDoorType.WallDoor;
            }
        }

        internal void CreateDoorway(Doorway doorway1)
        {
            //查重
            if (FindDoorway("doorbox_" + doorway1.Id) != null)
            {
                return;
            }

            if (!wall.transform.Find("doors"))
            {
                GameObject go_d = new GameObject("doors");
                go_d.transform.parent = wall.transform;
            }

            doorframe = DataManager.Doorway2Frame(doorway1);
            // The new frame is recorded in the wall data, and doorframe is left set for
            // InitDoorway to build the DoorWay from.
            mside.wpm.doorways.Add(doorframe);
            this.wpm.doorways.Add(doorframe);

            this.InitDoorway(doorframe);
            SetWalltype();

            // InitDoorway appended the new DoorWay, so the last list entry is the one to build and
            // light.
            doors[doors.Count - 1].InitDoorWay();
            SetAddslight(doors[doors.Count - 1]);
        }

        /// <summary>
        /// Re-adds an opening described by a DoorWay object by converting it to a DoorFrame; its
        /// room id is applied after building.
        /// </summary>
        internal void CreateDoorway(DoorWay doorway1)
        {
            if (!wall.transform.Find("doors"))
            {
                GameObject doors = new GameObject("doors");
                doors.transform.parent = wall.transform;
            }

            //doors名单更新
            doorframe = DoorWay2Frame(doorway1);
            mside.wpm.doorways.Add(doorframe);
            this.wpm.doorways.Add(doorframe);

            InitDoorway(doorframe);

            doors[doors.Count - 1].InitDoorWay();
            SetAddslight(doors[doors.Count - 1]);
            // Set after InitDoorWay so the new DoorHead receives the room id.
            doors[doors.Count - 1].Roomid = doorway1.Roomid;
        }

        /// <summary>
        /// 移除门洞
        /// </summary>
        /// <param name="id"></param>
        internal void RemoveDoorWay(string id)
        {
            // Matched by substring of the box id, e.g. id 12 also matches doorbox_123 if that
            // entry comes first.
            DoorWay dw = doors.Find(d => d.doorwayid.Contains(id));
            if (dw != null)
            {
                doors.Remove(dw);
                // Only the first frame with this exact id leaves the data, and wpm is then pointed
                // at the side's list.
                mside.wpm.doorways.Remove(mside.wpm.doorways.Find(sd => sd.id == id));
                wpm.doorways = mside.wpm.doorways;
                SetWalltype();
            }
            else if (wall.transform.Find("doors") && wall.transform.Find("doors").Find("doorbox_" + id))
            {
                string b = "doorbox_" + id + "door";
                Transform tf_door = wall.transform.Find("doors").Find(b).GetChild(0);
                if (tf_door)
                {
                    dw = (((WinDoorItem)tf_door.GetComponent<DoorItem>().decitem).wall as WinDoorWall).FindDoorway(b);
                }
            }

            // Either path ends by deleting the box and its fill light.
            if (dw != null)
            {
                dw.DeleteDoor();
            }
        }

        internal DoorWay ChangeDoorWay(Doorway doorway1)
        {
            // The frame is refreshed first because InitDoorData reads doorframe from this wall.
            DoorWay door = doors.Find(d => d.doorwayid.Contains(doorway1.Id));
            doorframe = DataManager.Doorway2Frame(doorway1);

            door.ChangeDoorWay(this);

            if (door.addslight)
            {
                // An existing light moves to the opening's middle height, with windows (type 10
                // and up) raised by the fixed sill height: a window at y 0 with height 1.2 gives
                // 0.9 + 0.6 = 1.5.
                Vector3 temp_ori1 = door.doorpos + ((int)door.doortype >= 10 ? new Vector3(0, WinDoorWall.SillHeight, 0) : Vector3.zero);
                temp_ori1 += new Vector3(0, door.doorheight * 0.5f, 0);
                Vector3 dir = (-GetWallFace("bk").Normal).normalized;

                door.addslight.transform.position = temp_ori1;
                SetAddslight(door.addslight, temp_ori1, dir);
            }
            else
            {
                // With no light yet, the full check runs and may create one for a window over an
                // outdoor floor.
                SetAddslight(door);
            }

            return door;
        }

        /// <summary>
        /// Returns the first DoorWay whose box id contains id, or null.
        /// </summary>
        internal DoorWay FindDoorway(string id)
        {
            foreach (var item in doors)
            {
                if (item.doorwayid.Contains(id))
                {
                    return item;
                }
            }
            return null;
        }

        internal GameObject FindDoorwayObj(string id)
        {
            // The DoorWay constructor calls this, so the doors holder must exist before any
            // DoorWay is made.
            return wall.Child("doors").FindChild(id);
        }

        internal void SetRoomid(string roomid)
        {
            // Sets the wall's own room id first, which updates its WallItem, then each opening's
            // door head.
            Roomid = roomid;

            foreach (var item in doors)
            {
                item.Roomid = Roomid;
            }
        }

        /// <summary>
        /// 确定墙壁类型
        /// </summary>
        private void SetWalltype()
        {
            // One door-type opening anywhere makes a door wall; otherwise any openings make a
            // window wall.
            if (doors.Count > 0)
            {
                foreach (var item in doors)
                {
                    if ((int)item.doortype < 10)
                    {
                        walltype = WinDoorType.WallDoor;
                    }
                }

                if (walltype != WinDoorType.WallDoor)
                {
                    walltype = WinDoorType.WallWin;
                }
            }
            else
            {
                walltype = WinDoorType.Wall;
            }
        }

        private void SetAddslight(DoorWay door)
        {
            // Door types below 10 get no fill light.
            if ((int)door.doortype < 10)
            {
                return;
            }

            // The light origin is the opening position raised by the fixed sill height plus half
            // the opening height.
            Vector3 temp_ori = new Vector3(0, SillHeight, 0);
            temp_ori = door.doorpos + temp_ori;
            temp_ori += new Vector3(0, door.doorheight * 0.5f, 0);

            // dir is the back face's normal reversed; the floor probe starts WallWidth along it
            // and is searched with a downward vector of 100 units on the floor layer.
            Vector3 dir = (-GetWallFace("bk").Normal).normalized;

            GameObject nearby = GetNearby(1 << GlobalValue.layerToDM, temp_ori + dir * WallWidth);
            if (nearby.tag == "OutdoorFloor")
            {
                // The fill lights are switched off (inactive) once the house is built, and
                // GameObject.Find finds active objects only, so they are looked up under the house.
                GameObject Filllights = GameObject.Find(HouseType.House).transform.Find("Lights/FilllightSFX").gameObject;
                GameObject Addslight;
                // Lights are named by the doorway's own id under FilllightSFX, so an existing one is
                // moved and re-aimed instead of duplicated.
                if (!Filllights.transform.Find(door.doorframe.id))
                {
                    Addslight = Common.Instantiate(Global.FilllightPath);
                    Addslight.name = door.doorframe.id;
                    Addslight.transform.position = temp_ori;

                    // Yaw is the angle from the light's current forward to dir, plus 90 degrees.
                    float angle = WELDAREX.Extand.ExVector.Angle(Addslight.transform.forward, dir);

                    Addslight.transform.localEulerAngles = new Vector3(0, (angle) + 90, 0);
                    Addslight.transform.parent = Filllights.transform;
                    door.addslight = Addslight;
                }
                else
                {
                    Addslight = Filllights.transform.Find(door.doorframe.id).gameObject;
                    Addslight.transform.position = temp_ori;

                    float angle = WELDAREX.Extand.ExVector.Angle(Addslight.transform.forward, dir);

                    Addslight.transform.localEulerAngles = new Vector3(0, (angle) + 90, 0);
                }

                // Both branches end by setting the light's range and spot settings from the
                // wall-layer distance.
                SetAddslight(Addslight, temp_ori, dir);
            }
        }

        private void SetAddslight(GameObject Addslight, Vector3 ori, Vector3 dir)
        {
            // ori is a copy, so only this method sees the height change; the ray starts at
            // wall-top height over the opening.
            ori.y = wallheight; //墙壁高度测量
            float dis = GetOppositeDistance(ori, dir);

            // Range is capped at 10, e.g. a distance of 14 gives 10 while 6 stays 6.
            if (dis > 10)
            {
                dis = 10;
            }

            Light Spotlight = Addslight.transform.Find("Spotlight").GetComponent<Light>();
            Spotlight.range = dis;
            Spotlight.shadows = LightShadows.None;
            Spotlight.spotAngle = 179;
            Spotlight.intensity = 1;
            Spotlight.shadowNearPlane = 0.45f;
        }

        private float GetOppositeDistance(Vector3 ori, Vector3 dir)
        {
            int layerm = 1 << GlobalValue.layerToQM; //墙壁图层
            RaycastHit hit;

            // RayHit's own result is not checked; the distance is read straight from hit, with the
            // ray cast opposite to dir.
            PickerManager.RayHit(layerm, ori, -dir, out hit);
            return hit.distance;
        }

        private GameObject GetNearby(int layer, Vector3 ori)
        {
            return PickerManager.Instance.GetNearby(layer, ori, new Vector3(0, -100, 0)).gameObject;
        }

        /// <summary>
        /// The frame id is the segment after the first underscore of the box id, e.g. doorbox_42
        /// gives 42.
        /// </summary>
        private DoorFrame DoorWay2Frame(DoorWay doorway1)
        {
            DoorFrame df = new DoorFrame
            {
                id = doorway1.doorwayid.Split('_')[1],
                doorpos = doorway1.doorpos,
                doorwidth = doorway1.doorwidth,
                doorheight = doorway1.doorheight,
                sillheight = doorway1.sillheight,
                doortype = (int)doorway1.doortype,
                doorangle = doorway1.doorangle,
                doormirror = doorway1.mirror
            };

            return df;
        }
        #endregion
    }

    /// <summary>
    /// One opening's box. GetVertices sorts the box mesh's vertices into left/right, top/bottom and
    /// front/back sets around the collider center once; each InitDoorWay then snaps every set to
    /// the opening's half-width, height range and half-thickness, writes the mesh back, resizes the
    /// collider and places the box.
    /// </summary>
    public class DoorWay
    {
        public GameObject doorwinbox;

        public GameObject addslight;

        internal string wallid;

        public string doorwayid;

        public float doorwidth;

        public float doorheight = 2.1f;

        public float sillheight = 0.9f; //窗台高度（离地高）

        public float doorheader = 0.5f; //窗户尖高

        public float doorthickness;

        public float angle;

        public float doorangle = 0;

        public int rotatecount = 0;

        public bool mirror = false;

        internal bool isouthome;

        internal bool isdeleded;

        private Mesh mesh;

        public DoorFrame doorframe;

        public DoorType doortype;

        public Vector3 doorpos;

        /// <summary>
        /// Working copy of the box mesh vertices, edited in place and written back by SetDoor.
        /// </summary>
        private Vector3[] doorVertices;

        private Vector3[] vertices;

        /// <summary>
        /// Index sets built once by GetVertices; every vertex lands in exactly one set of each
        /// pair.
        /// </summary>
        private List<int> doortop = new List<int>();

        private List<int> doorbottom = new List<int>();

        private List<int> doorfront = new List<int>();

        private List<int> doorback = new List<int>();

        private List<int> doorleft = new List<int>();

        private List<int> doorright = new List<int>();
        private DoorHead dh;
        /// <summary>
        /// Collider bounds center in the box's local space, the split point for the index sets.
        /// </summary>
        private Vector3 localcenter;
        private string roomid;

        public DoorWay()
        {
        }

        public DoorWay(WinDoorWall wdwall)
        {
            // doorid must already be set on the wall; the box is named doorbox_ plus that id.
            doorwayid = "doorbox_" + wdwall.doorid;
            this.wallid = wdwall.wpm.id;
            // A box already under the wall's doors holder is reused; otherwise the DoorWayPath
            // prefab is loaded and instantiated.
            if (wdwall.FindDoorwayObj(doorwayid))
            {
                doorwinbox = wdwall.FindDoorwayObj(doorwayid);
                localcenter = doorwinbox.transform.InverseTransformPoint(doorwinbox.GetComponent<Collider>().bounds.center);
            }
            else
            {
                doorwinbox = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(Global.DoorWayPath));
                localcenter = doorwinbox.transform.InverseTransformPoint(doorwinbox.GetComponent<Collider>().bounds.center);
            }

            doorwinbox.transform.parent = wdwall.wall.transform.Find("doors");
            doorwinbox.name = doorwayid;

            GetVertices();
            InitDoorData(wdwall);

            // The door head finds its box by this id in the current plan, so that box must already
            // exist there.
            dh = new DoorHead(wdwall.doorid);
        }

        internal string Roomid
        {
            get => roomid;
            set
            {
                roomid = value;
                if (dh != null)
                {
                    dh.SetPamrm(roomid);
                }
            }
        }

        /// <summary>
        /// 变换门参数
        /// </summary>
        /// <param name="winDoorWall"></param>
        internal void ChangeDoorWay(WinDoorWall winDoorWall)
        {
            // Data first, then geometry, since InitDoorWay reads the refreshed sizes.
            InitDoorData(winDoorWall);
            InitDoorWay();
        }

        /// <summary>
        /// 初始化坐标索引表
        /// </summary>
        private void GetVertices()
        {
            // Without a MeshFilter the index sets stay empty.
            if (doorwinbox.GetComponent<MeshFilter>() == null)
            {
                return;
            }
            this.doorVertices = doorwinbox.GetComponent<MeshFilter>().mesh.vertices;

            for (int i = 0; i < doorVertices.Length; i++)
            {
                // A vertex exactly on the center goes to left, bottom or back, e.g. x 0 with
                // center x 0 counts as left.
                if (doorVertices[i].x > localcenter.x)
                {
                    doorright.Add(i);
                }
                else
                {
                    doorleft.Add(i);
                }

                if (doorVertices[i].y > localcenter.y)
                {
                    doortop.Add(i);
                }
                else
                {
                    doorbottom.Add(i);
                }

                if (doorVertices[i].z > localcenter.z)
                {
                    doorfront.Add(i);
                }
                else
                {
                    doorback.Add(i);
                }
            }
        }

        private void InitDoorData(WinDoorWall wdwall)
        {
            this.doorframe = wdwall.doorframe;
            this.doorpos = wdwall.doorframe.doorpos;
            this.doorwidth = wdwall.doorframe.doorwidth;
            this.doorheight = wdwall.doorframe.doorheight;
            this.sillheight = wdwall.doorframe.sillheight;
            this.doortype = (DoorType)wdwall.doorframe.doortype;
            this.doorangle = wdwall.doorframe.doorangle;
            this.mirror = wdwall.doorframe.doormirror;
            this.doorthickness = wdwall.wpm.width;
            this.angle = wdwall.angle;
            // Space left above the opening, e.g. wall 2.8, sill 0.9 and height 1.5 give 0.4.
            this.doorheader = wdwall.wallheight - this.sillheight - this.doorheight;
            if ((int)this.doortype >= 10)
            {
                doorwinbox.layer = 13;
            }
        }

        public void InitDoorWay()
        {
            // With thickness 0.24 and width 0.9 the box ends up spanning z -0.12 to 0.12 and x
            // -0.45 to 0.45 around its origin.
            foreach (var item in doorfront)
            {
                doorVertices[item].z = doorthickness * 0.5f;
            }

            foreach (var item in doorback)
            {
                doorVertices[item].z = -doorthickness * 0.5f;
            }

            foreach (var item in doorright)
            {
                doorVertices[item].x = doorwidth * 0.5f;
            }

            foreach (var item in doorleft)
            {
                doorVertices[item].x = -doorwidth * 0.5f;
            }

            this.SetDoorHeight();
            this.SetDoor();
        }

        private void SetDoorHeight()
        {
            // Windows span sillheight to sillheight plus doorheight, e.g. sill 0.9 and height 1.5
            // give 0.9 to 2.4; doors run up from 0.
            if ((int)doortype >= 10)
            {
                foreach (var item in doortop)
                {
                    doorVertices[item].y = sillheight + doorheight;
                }

                foreach (var item in doorbottom)
                {
                    doorVertices[item].y = sillheight;
                }
            }
            else
            {
                foreach (var item in doortop)
                {
                    doorVertices[item].y = doorheight;
                }

                foreach (var item in doorbottom)
                {
                    doorVertices[item].y = 0;
                }
            }
        }


        /// <summary>
        /// 构造网格
        /// </summary>
        private void SetDoor()
        {
            // The edited array is assigned back and the bounds recomputed so rendering follows the
            // new shape.
            doorwinbox.GetComponent<MeshFilter>().mesh.vertices = doorVertices;
            doorwinbox.GetComponent<MeshFilter>().mesh.RecalculateBounds();
            
            SetDoorCollider();
            SetDoorPosition();
        }

        private void SetDoorCollider()
        {
            // The collider is centered on the front vertices' x and y extent, e.g. x -0.45 to 0.45
            // and y 0.9 to 2.4 give (0, 1.65); its depth is the thickness plus 0.01.
            Vector2[] size = GetMinMaxXY(doorVertices, doorfront.ToArray());
            float a = size[1].x - size[0].x;
            float b = size[1].y - size[0].y;
            float ofy = (size[0].y) + (b / 2);

            float ofx = size[0].x + (a/2);

            doorwinbox.GetComponent<BoxCollider>().center = new Vector3(ofx, ofy, 0);

            doorwinbox.GetComponent<BoxCollider>().size = new Vector3(doorwidth, doorheight, doorthickness + 0.01f);
        }

        private void SetDoorPosition()
        {
            // Angles strictly between 90 and 180 become 180 minus the angle, e.g. 120 gives yaw
            // 60; any other angle is negated, e.g. 45 gives -45.
            if (angle > 90f && angle < 180f)
            {
                doorwinbox.transform.eulerAngles = new Vector3(0, 180 - angle, 0);
            }
            else
            {
                doorwinbox.transform.eulerAngles = new Vector3(0, -angle, 0);
            }

            doorwinbox.transform.position = doorpos;
        }

        internal void DeleteDoor()
        {
            if (doorwinbox)
            {
                isdeleded = true;
                // A door object under the box is removed through its DoorItem before the box is
                // destroyed at once; isdeleded marks this DoorWay as gone.
                if (doorwinbox.transform.childCount > 0)
                {
                    doorwinbox.GetComponentInChildren<DoorItem>().Remove();
                }
                UnityEngine.Object.DestroyImmediate(doorwinbox);
            }
            if (addslight)
            {
                UnityEngine.Object.Destroy(addslight);
            }
        }

        internal string FindRoomOfDoor()
        {
            // Returns the room name from the decoration plan of the door item inside the box, or
            // an empty string when there is none.
            if (doorwinbox && doorwinbox.GetComponentInChildren<DoorItem>())
            {
                return doorwinbox.GetComponentInChildren<DoorItem>().decitem.decorateplan.room.roomname;
            }

            return string.Empty;
        }

        /// <summary>
        /// Scans only the listed indices and seeds from the first two, so IA needs at least two
        /// entries; [0] holds the minimum x and y, [1] the maximum.
        /// </summary>
        internal Vector2[] GetMinMaxXY(Vector3[] VA, int[] IA)
        {
            Vector2[] minMaxXY = new Vector2[2]; 
            minMaxXY[0] = VA[IA[0]];
            minMaxXY[1] = VA[IA[1]];

            for (int i = 0; i < IA.Length; ++i)
            {
                minMaxXY[0].x = VA[IA[i]].x < minMaxXY[0].x ? VA[IA[i]].x : minMaxXY[0].x;
                minMaxXY[0].y = VA[IA[i]].y < minMaxXY[0].y ? VA[IA[i]].y : minMaxXY[0].y;
                minMaxXY[1].x = VA[IA[i]].x > minMaxXY[1].x ? VA[IA[i]].x : minMaxXY[1].x;
                minMaxXY[1].y = VA[IA[i]].y > minMaxXY[1].y ? VA[IA[i]].y : minMaxXY[1].y;
            }

            return minMaxXY;
        }
    }
}
