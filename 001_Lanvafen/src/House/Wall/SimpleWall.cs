/*
 * Wraps one wall from the plan data. It copies the side's parameters, finds or creates a
 * GameObject named after the wall id under the house's Walls root, moves it to the matching
 * wallface object and links it to this instance through a WallItem. CreateWall then builds the
 * front and back WallFace objects from that wallface's fr and bk children, handing each face the
 * other's center to derive its normal. IsRoomFace casts rays down just outside each face to find
 * which one borders a given room's floor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace House.Wall
{

    public class SimpleWall : WALL
    {
        private string roomid;
        /// <summary>
        /// Ids of linked walls, replaced as a whole by CloseWall.
        /// </summary>
        public List<string> closewallids = new List<string>();
        public WallFace f_face;
        public WallFace b_face;
        private GameObject wall1;

        public SimpleWall()
        {

        }

        public SimpleWall(Map_Side ms)
        {
            InitWallParm(ms);
            InstantiateWall();
        }

        /// <summary>
        /// Setting the room id also writes it to the WallItem, so InstantiateWall must have run
        /// first.
        /// </summary>
        public string Roomid
        {
            get => roomid;
            set
            {
                roomid = value;
                wall.GetComponent<WallItem>().roomid = roomid;
            }
        }

        /// <summary>
        /// 初始化从墙的参数
        /// </summary>
        /// <param name="ms"></param>
        public void InitWallParm(Map_Side ms)
        {
            mside = ms;
            wpm = ms.wpm;
            wpm.type = ms.wpm.type;
            angle = ms.wpm.angle;
            wallposition = ms.wpm.position;
            walllenth = ms.wpm.length;
            wallwidth = ms.wpm.width;
            wallheight = ms.wpm.height;
            f_face = new WallFace();
            b_face = new WallFace();
        }

        /// <summary>
        /// 实例化墙
        /// </summary>
        public void InstantiateWall()
        {
            // An existing child of Walls with this id is reused, so rebuilding a wall keeps its
            // GameObject instead of adding a second one.
            if (!GameObject.Find(HouseType.House + "/Walls").transform.Find(wpm.id))
            {
                wall = new GameObject(wpm.id);
            }
            else
            {
                wall = GameObject.Find(HouseType.House + "/Walls").transform.Find(wpm.id).gameObject;
            }

            wall.transform.parent = GameObject.Find(HouseType.House + "/Walls").transform;

            //wallpaper
            wall1 = DataManager.FindWallface(wpm.id).gameObject;

            // The wall object only takes its position from the wallface object; the fr and bk
            // faces are later looked up on the wallface, not on wall.
            wall.transform.position = wall1.transform.position;

            // 挂载 Wall 组件
            if (wall.GetComponent<WallItem>())
            {
                // A reused object keeps its WallItem, which is pointed at this instance.
                wall.GetComponent<WallItem>().wall = this;
            }
            else
            {
                wall.AddComponent<WallItem>().wall = this;
            }

            // The wall (QM) layer is the mask WinDoorWall.GetOppositeDistance casts against.
            wall.layer = GlobalValue.layerToQM;
        }

        private void AddCollider()
        {
            BoxCollider bc = wall1.AddComponent<BoxCollider>();
            Vector3 center = bc.center;
            Vector3 size = bc.size;
            center.y = (this.wallheight) * 0.5f;
            size.y = wallheight;

            if (size.x < 0.5f)
            {
                size.x -= 0.04f;
            }
            else if (size.z < 0.5f)
            {
                size.z -= 0.04f;
            }

            bc.center = center;
            bc.size = size;
        }

        /// <summary>
        /// 创建墙体
        /// </summary>
        public override void CreateWall()
        {
            InitWall();
        }

        /// <summary>
        /// 初始化墙体
        /// </summary>
        private void InitWall()
        {
            SetWall(); //设置顶点
        }

        private void SetWall()
        {
            SetWallFace();
        }

        /// <summary>
        /// 设置墙 两个墙面的 一些属性
        /// </summary>
        public void SetWallFace()
        {
            f_face.Init1(this, wall1.transform.Find("fr").gameObject, WallFaceType.FR);
            b_face.Init1(this, wall1.transform.Find("bk").gameObject, WallFaceType.BK);

            // Each face needs the other's center, so both Init1 calls must finish before either
            // GetNormal call.
            f_face.GetNormal(b_face.facecenter);
            b_face.GetNormal(f_face.facecenter);
        }

        public WallFace GetWallFace(string name)
        {
            // Names match the wallface child names; any other name yields null.
            if (name == "fr")
            {
                return f_face;
            }
            else if (name == "bk")
            {
                return b_face;
            }
            return null;
        }

        /// <summary>
        /// 链接墙
        /// </summary>
        /// <param name="_sides"></param>
        public void CloseWall(List<Map_Side> _sides)
        {
            // Cleared first, so the list holds only the latest sides passed in, duplicates
            // included.
            closewallids.Clear();

            foreach (Map_Side ms in _sides)
            {
                closewallids.Add(ms.wpm.id);
            }
        }

        public Vector3 GetFaceCenter(List<int> b)
        {
            // Averages two mesh vertices picked by index, e.g. (0,0,0) and (2,0,0) give (1,0,0),
            // then converts the result to world space.
            Vector3 face_center = (vertices[b[0]] + vertices[b[1]]) / 2;

            return wall.transform.TransformPoint(face_center);
        }

        public WallFace IsRoomFace(string roomid)
        {
            // The ray starts 1 unit above the front face center and 0.1 out along its normal, then
            // goes down; hitting the object named floor_ plus the room id marks that face as the
            // room's.
            Vector3 start = f_face.facecenter + new Vector3(0, 1, 0) + f_face.Normal * 0.1f;  //起始点
            Transform hitsth = PickerManager.RayHit(1 << GlobalValue.layerToDM, start, Vector3.down);

            if (hitsth != null && hitsth.name == "floor_" + roomid)
            {
                return f_face;
            }

            // The back face is tried only when the front ray misses the room's floor; null means
            // neither side matched.
            start = b_face.facecenter + new Vector3(0, 1, 0) + b_face.Normal * 0.1f;  //起始点
            hitsth = PickerManager.RayHit(1 << 10, start, Vector3.down);

            if (hitsth != null && hitsth.name == "floor_" + roomid)
            {
                return b_face;
            }

            return null;
        }
    }
}
