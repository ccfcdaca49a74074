/*
 * Shows light icons for a plan view through an orthographic camera and lets the user pan, zoom and
 * select them. Awake gives layer 31 to this camera alone. Update refits the viewport when the
 * screen size changes and rescales icons while zoomed in. LateUpdate pans while the light-manage
 * controller reports IsMove and zooms while it reports IsEnter, keeping the view near the area set
 * by FixPosition. CreateLightIcon places a pooled icon over each light and files it under Id+Node
 * in lightDict, which the show, hide, select and destroy methods all look up by that key.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class LightManageBehaviour :MonoBehaviour
    {
        public bool needDamping;//是否需要阻尼
        public Transform parentTra;

        public Camera myCamera;

        private Vector3 centerPt=Vector3.zero;

        public Transform lightListTra;

        public Transform poolTra;

        public GameObject instanceObj;

        private float screenWidth;
        private float screenHeight;
        /// <summary>
        /// Pool of hidden icons: DequeuePool pushes into it and CreateObj takes from it before
        /// instantiating a new copy of instanceObj.
        /// </summary>
        private Queue<GameObject> objQueue=new Queue<GameObject>();

        private float offset = 420;//当最大化地图的时候需要偏移的量


        #region 常量(平面图默认参数)
        /// <summary>
        /// Reference viewport size: FixCamera scales height by Screen.height/1536 and derives the
        /// width from width minus offset in the same proportion.
        /// </summary>
        private const float width = 710f;
        private const float height = 800f;
        #endregion

        /// <summary>
        /// Unselected tint, partly transparent (alpha 150/255); selectColor is opaque.
        /// </summary>
        private Color norColor = new Color(47/255f, 49/255f, 58/255f, 150 / 255f);
        private Color selectColor = new Color(230/255f, 130/255f, 40/255f);

        private Dictionary<string, GameObject> lightDict = new Dictionary<string, GameObject>();
        public List<string> selectList=new List<string>();

        /// <summary>
        /// Per key, how many icons have been requested: 0 after the first CreateLightIcon call,
        /// then 1, 2 and so on. For a lighting without a Node the key equals its Id, which
        /// GetLightingPos reads to pick the nth Light.
        /// </summary>
        private Dictionary<string, int> useLightDict = new Dictionary<string, int>();

        #region 相机移动相关
        public Vector3 targetPositon;
        private float orthographicSize;
        private Vector2 size;
        /// <summary>
        /// Snaps the camera to the new size and re-anchors the pan target at the current position,
        /// so the next drag starts where the camera is.
        /// </summary>
        public float OrthographicSize
        {
            set
            {
                orthographicSize = value;
                targetPositon = transform.position;
                myCamera.orthographicSize = value;
            }
        }


        /// <summary>
        /// Setting it rebuilds the viewport rect at once instead of waiting for a screen-size
        /// change.
        /// </summary>
        public float Offset
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
                FixCamera();
            }
        }
        #endregion
        // Use this for initialization
        void Awake()
        {
            targetPositon = transform.position;
            // Needs the camera to sit at least two levels below another object.
            parentTra = transform.parent.parent;

            // Layer 31 is set in this camera's culling mask and cleared on every other camera
            // under the same root, inactive ones included.
            int layer = 31;
            Camera[] cameras = transform.root.GetComponentsInChildren<Camera>(true);
            myCamera = GetComponent<Camera>();
            orthographicSize = myCamera.orthographicSize;
            foreach (Camera camera in cameras)
            {
                if (camera == myCamera)
                {
                    camera.cullingMask |= 1 << layer;
                }
                else
                {
                    camera.cullingMask &= ~(1 << layer);
                }
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (Camera.main)
            {
                Transform transform = Camera.main.transform;
                // screenWidth and screenHeight start at 0, so the first frame with a main camera
                // always runs FixCamera; after that it runs only when the resolution changes.
                if (screenWidth != Screen.width || screenHeight != Screen.height)
                {
                    FixCamera();
                }
            }
            // Below a zoom of 3 the icons are rescaled every frame, restarting a 0.2 s tween each
            // time; at 3 or above their scale stays as last set.
            if(orthographicSize<3)
            {
                ChangeItemSize();
            }
        }

        private void ChangeItemSize()
        {
            foreach (GameObject item in lightDict.Values)
            {
                // Scale follows zoom: at orthographicSize 1.5, 0.66666667 * 1.5 gives 1, so icons
                // keep about the same size on screen as the view narrows.
                float scale = 0.66666667f * orthographicSize;
                Vector3 itemv = new Vector3(scale, scale, item.transform.localScale.z);
                item.transform.DOScale(itemv, 0.2f).Play();
            }
        }

        private void LateUpdate()
        {
            if((Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).IsMove)
            {
                if (MJInput.GetMouseButton())
                {
                    Vector2 delta = MJInput.DeltaPosition;


                    if (delta != Vector2.zero)
                    {
                        // World units per screen pixel: the world distance between two screen
                        // points 100 pixels apart at the camera's own depth, divided by 100.
                        float ratio = Vector3.Distance(myCamera.ScreenToWorldPoint(new Vector3(0, 0, myCamera.WorldToScreenPoint(transform.position).z)), myCamera.ScreenToWorldPoint(new Vector3(0, 100, myCamera.WorldToScreenPoint(transform.position).z))) / 100f;

                        targetPositon -= (transform.right * delta.x + transform.up * delta.y) * ratio;
                        // Copying the camera's current size back here cancels any zoom still
                        // easing toward its target once a drag moves.
                        orthographicSize = myCamera.orthographicSize;
                        // The target may pass the area edge by the visible half-view: x stays
                        // within centerPt.x ± (size.x/2 + orthographicSize * aspect), z within
                        // centerPt.z ± (size.y/2 + orthographicSize). E.g. size.x 20, zoom 5,
                        // aspect 2 gives centre ± 20.
                        targetPositon.x = Mathf.Clamp(targetPositon.x, -size.x / 2 - orthographicSize * myCamera.aspect + centerPt.x, size.x / 2 + centerPt.x + orthographicSize * myCamera.aspect);
                        targetPositon.z = Mathf.Clamp(targetPositon.z, -size.y / 2 - orthographicSize + centerPt.z, size.y / 2 + orthographicSize + centerPt.z);
                    }
                    // With damping the camera covers a Time.deltaTime * 15 share of the remaining
                    // distance each frame; without it jumps to the target.
                    transform.position = needDamping ? Vector3.Lerp(transform.position, targetPositon, Time.deltaTime * 15) : targetPositon;
                }
            }
           
            if ((Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).IsEnter)
            {
                // Scroll shifts the zoom target by 0.02 per unit, kept within 1 to 18, and the
                // camera size eases toward it.
                orthographicSize -= MJInput.GetAxisScrollWheel() * 0.02f;
                orthographicSize = Mathf.Clamp(orthographicSize, 1, 18);
                myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, orthographicSize, Time.deltaTime * 15);
            }
        }
        /// <summary>
        /// The location becomes both the camera's x and z and the centre of the clamp bounds; only
        /// size.x and size.y are kept, since the field is a Vector2.
        /// </summary>
        public void FixPosition(Vector3 location, Vector3 size)
        {
            targetPositon = new Vector3(location.x, transform.position.y, location.z);
            centerPt = targetPositon;
            transform.position = targetPositon;
            this.size = size;
        }

        private void FixCamera()
        {
            // Viewport pinned to the top-left. At 1920x1536 with offset 420: cameraHeight 800,
            // hCameraWidth 290, giving x 0, y 736/1536 ≈ 0.479, width 290/1920 ≈ 0.151, height ≈
            // 0.521.
            float cameraHeight = height * Screen.height / 1536;
            float hCameraWidth = (width - offset) / height * cameraHeight;
            myCamera.rect = new Rect(0, (Screen.height - cameraHeight) / Screen.height,
               1 - (Screen.width - hCameraWidth) / Screen.width, 1 - (Screen.height - cameraHeight) / Screen.height);
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }

        /// <summary>
        /// The counter for this key advances before the model lookup, so it moves on even when
        /// false is returned.
        /// </summary>
        public bool CreateLightIcon(Lighting lighting, int type)
        {
            if (!useLightDict.ContainsKey(lighting.Id+lighting.Node))
            {
                useLightDict.Add(lighting.Id+lighting.Node, 0);
            }
            else
            {
                useLightDict[lighting.Id + lighting.Node] = useLightDict[lighting.Id + lighting.Node] + 1;
            }

            GameObject lightObj = DecorateManager.GetItemGameObject(lighting.Id);
            if (lightObj == null)
            {
                return false;
            }
            // GetLightingPos may fill lighting.Node, so the name and dictionary key below use the
            // filled-in path, not the key counted above.
            Vector3 pos = GetLightingPos(lighting, lightObj, useLightDict);
            GameObject temp = CreateObj();
            // Pooled objects keep their last tint and children, so these are reapplied on every
            // creation.
            temp.GetComponent<SpriteRenderer>().color = norColor;
            temp.transform.GetComponent<SpriteRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            temp.transform.position = new Vector3(pos.x, 10, pos.z);
            temp.name = lighting.Id + lighting.Node;
            temp.gameObject.SetActive(true);
            // type picks which child sprite shows; any other value leaves the children as the
            // object last had them.
            switch (type)
            {
                case 0:
                    temp.transform.Find("pointLight").gameObject.SetActive(true);
                    temp.transform.Find("shootLight").gameObject.SetActive(false);
                    temp.transform.Find("areaLight").gameObject.SetActive(false);
                    break;
                case 1:
                    temp.transform.Find("pointLight").gameObject.SetActive(false);
                    temp.transform.Find("shootLight").gameObject.SetActive(true);
                    temp.transform.Find("areaLight").gameObject.SetActive(false);
                    break;
                case 2:
                    temp.transform.Find("pointLight").gameObject.SetActive(false);
                    temp.transform.Find("shootLight").gameObject.SetActive(false);
                    temp.transform.Find("areaLight").gameObject.SetActive(true);
                    break;
            }

            // If the key is already present the earlier icon stays mapped, and this one is shown
            // but not tracked.
            if (!lightDict.ContainsKey(lighting.Id + lighting.Node))
            {
                lightDict.Add(lighting.Id + lighting.Node, temp);
            }

            return true;
        }

        /// <summary>
        /// 获取灯位置，确定灯有没有挂点
        /// </summary>
        public static Vector3 GetLightingPos(Lighting lighting, GameObject lightObj, Dictionary<string, int> lightDict)
        {
            // With a Node, the position comes from the child at New Game Object/Node, or from the
            // child at Node when that is absent.
            if (!string.IsNullOrEmpty(lighting.Node))  //有挂点非null
            {
                Transform lightTransform = lightObj.transform.Find("New Game Object/" + lighting.Node);
                if (lightTransform != null)
                {
                    return lightTransform.gameObject.transform.position;
                }
                else
                {
                    return lightObj.transform.Find(lighting.Node).transform.position;
                }
            }
            else
            {
                // Without a Node, the count for the Id picks which Light to use: 0 takes the
                // first, 1 the second. Its path is written into lighting.Node, so later calls take
                // the Node branch.
                Light[] lights = lightObj.transform.GetComponentsInChildren<Light>();
                int index = lightDict[lighting.Id];

                lighting.Node = UtilityTool.GetNodePath(lightObj, lights[index].gameObject);
                return lights[index].transform.position;
            }
        }

        /// <summary>
        /// 开灯－同步灯光位置
        /// </summary>
        public void UpdateLightsPosition(string id)
        {
            // Every lighting of the model must already have an icon under Id+Node, or the indexer
            // throws KeyNotFoundException.
            GameObject lightObj = DecorateManager.GetItemGameObject(id);
            List<Lighting> lightings = HousePlanHelper.FindLightings(id);

            foreach (var lighting in lightings)
            {
                Vector3 pos = GetLightingPos(lighting, lightObj, useLightDict);
                lightDict[lighting.Id + lighting.Node].transform.position = new Vector3(pos.x, 10, pos.z);
            }
        }

        /// <summary>
        /// 可选择模式下，正常显示可选灯，隐藏其他灯
        /// </summary>
        /// <param name="id"></param>
        public void CanChooseLights(string id)
        {
            var lightInProjectList = Singleton<LightManageModel>.Instance.curRoomLightList;
            List<string> lightIds = new List<string>();
            foreach (var item in lightInProjectList)
            {
                lightIds.Add(item.Id + item.Node);
            }

            // Only with Left Control held are other icons touched: those in the current room's
            // list shown, the rest hidden. The icon for id is shown either way.
            if (UnityEngine.Input.GetKey(KeyCode.LeftControl))
            {
                foreach (var Id in lightDict.Keys)
                {
                    if (!lightIds.Contains(Id))
                    {
                        HideOtherLight(Id, false);
                    }
                    else
                    {
                        HideOtherLight(Id, true);
                    }
                }
            }
            HideOtherLight(id, true);
        }

        /// <summary>
        /// 隐藏其他灯
        /// </summary>
        public void HideOtherLight(string lightId, bool isTrue)
        {
            if (lightDict.ContainsKey(lightId))
            {
                lightDict[lightId].gameObject.SetActive(isTrue);
            }
        }

        /// <summary>
        /// 设置灯光图标的颜色
        /// </summary>
        private void SetIconColor(GameObject obj, Color color)
        {
            // areaLight is not recoloured here.
            obj.transform.Find("pointLight").GetComponent<SpriteRenderer>().color = color;
            obj.transform.Find("shootLight").GetComponent<SpriteRenderer>().color = color;
        }

        /// <summary>
        /// Selecting tints the icon and moves it last among its siblings; deselecting restores the
        /// normal tint. lightID must be a key in lightDict.
        /// </summary>
        public void ChangeOneSelect(string lightID)
        {
            bool isSelect = false;
            isSelect = selectList.Contains(lightID);

            if (!isSelect)//如果不是选中状态
            {
                lightDict[lightID].GetComponent<SpriteRenderer>().color = selectColor;
                selectList.Add(lightID);

                lightDict[lightID].transform.SetAsLastSibling();
            }
            else//有就恢复普通的颜色并且移除
            {
                lightDict[lightID].GetComponent<SpriteRenderer>().color = norColor;
                selectList.Remove(lightID);
            }
        }

        public void ClearAllSelectLight()
        {
            foreach (var name in selectList)
            {
                lightDict[name].GetComponent<SpriteRenderer>().color = norColor;
                (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).ChangeToggleIson(name,false);
            }
            // Cleared only after the loop, since changing the list while enumerating it would
            // throw.
            selectList.Clear();
            ResetAllLight();
        }

        public void ResetAllLight()
        {
            foreach (var light in lightDict.Values)
            {
                light.GetComponent<SpriteRenderer>().color = norColor;
            }
        }

        public void DestroyLight(string Id)
        {
            // The whole selection list is emptied below, though other icons keep their current
            // tint.
            var comp = lightDict[Id];

            //从字典中移除
            lightDict.Remove(Id);
            //放到池子
            DequeuePool(comp);


            //清空所有选中的灯
            selectList.Clear();
        }

        /// <summary>
        /// 删除所有灯
        /// </summary>
        public void DestoryAllLight()
        {
            foreach (var light in lightDict.Values)
            {
                DequeuePool(light);
            }
            lightDict.Clear();

            //清空所有选中的灯
            selectList.Clear();
        }

        /// <summary>
        /// 放入灯池
        /// </summary>
        public void DequeuePool(GameObject obj)
        {
            // Returns an icon to the pool: scale reset to (2, 2, 0), moved under poolTra and
            // hidden.
            objQueue.Enqueue(obj);
            obj.transform.localScale = new Vector3(2, 2, 0);
            obj.transform.parent = poolTra;
            obj.SetActive(false);
        }

        public GameObject CreateObj()
        {
            // A reused icon comes back inactive and unpositioned, so the caller must activate and
            // place it, as CreateLightIcon does.
            GameObject obj;
            if (objQueue.Count > 0)
            {
                obj = objQueue.Dequeue();
                obj.transform.parent = lightListTra;
            }
            else
            {
                obj = GameObject.Instantiate(instanceObj, lightListTra);
            }
            return obj;
        }
    }
