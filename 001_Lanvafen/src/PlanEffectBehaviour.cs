/*
 * Pans and zooms an orthographic plan camera that alone renders layer 31. LateUpdate moves a
 * target by mouse drag, clamps it around the area set by FixPosition and zooms by scroll wheel,
 * easing the camera when needDamping is set. Update refits the viewport when the screen size
 * changes, and setting Offset refits it at once.
 */
using UnityEngine;

public class PlanEffectBehaviour : MonoBehaviour
    {
        public bool needDamping;//是否需要阻尼
        public Transform parentTra;

        public Camera myCamera;

        private Vector3 centerPt=Vector3.zero;

        private float screenWidth;
        private float screenHeight;

        #region 常量(平面图默认参数)
        private const float width = 732f;
        private const float height = 650f;
        #endregion


        #region 相机移动相关
        public Vector3 targetPositon;
        private float orthographicSize;
        private Vector2 size;
        public float OrthographicSize
        {
            set
            {
                orthographicSize = value;
                targetPositon = transform.position;
                myCamera.orthographicSize = value;
            }
        }
        #endregion


        private float offset = 420;//当最大化地图的时候需要偏移的量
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
        // Use this for initialization
        void Awake()
        {
            targetPositon = transform.position;
            parentTra = transform.parent.parent;

            // Layer 31 is set in this camera's culling mask and cleared on every other camera
            // under the root, inactive ones included.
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

                if (screenWidth != Screen.width || screenHeight != Screen.height)
                {
                    FixCamera();
                }
            }
        }

        private void LateUpdate()
        {
            // Panning needs only the pointer held; unlike the light view, no controller flag gates
            // it.
            if (MJInput.GetMouseButton())
            {
                    Vector2 delta = MJInput.DeltaPosition;
                    if (delta != Vector2.zero)
                    {
                        // World units per pixel, measured over 100 screen pixels at the camera's
                        // depth.
                        float ratio = Vector3.Distance(myCamera.ScreenToWorldPoint(new Vector3(0, 0, myCamera.WorldToScreenPoint(transform.position).z)), myCamera.ScreenToWorldPoint(new Vector3(0, 100, myCamera.WorldToScreenPoint(transform.position).z))) / 100f;

                        targetPositon -= (transform.right * delta.x + transform.up * delta.y) * ratio;
                        // Copying the current size back cancels any zoom still easing once a drag
                        // moves.
                        orthographicSize = myCamera.orthographicSize;
                        // x stays within centerPt.x ± (size.x/2 + orthographicSize * aspect), z
                        // within centerPt.z ± (size.y/2 + orthographicSize).
                        targetPositon.x = Mathf.Clamp(targetPositon.x, -size.x / 2 - orthographicSize * myCamera.aspect + centerPt.x, size.x / 2 + centerPt.x + orthographicSize * myCamera.aspect);
                        targetPositon.z = Mathf.Clamp(targetPositon.z, -size.y / 2 - orthographicSize + centerPt.z, size.y / 2 + orthographicSize + centerPt.z);
                    }
                    transform.position = needDamping ? Vector3.Lerp(transform.position, targetPositon, Time.deltaTime * 15) : targetPositon;
                }

                // Zoom runs every frame, button or not: target moves 0.02 per scroll unit, clamped
                // to 1 to 18, and the camera eases toward it.
                orthographicSize -= MJInput.GetAxisScrollWheel() * 0.02f;
                orthographicSize = Mathf.Clamp(orthographicSize, 1, 18);
                myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, orthographicSize, Time.deltaTime * 15);
            
        }
        public void FixPosition(Vector3 location, Vector3 size)
        {
            targetPositon = new Vector3(location.x, transform.position.y, location.z);
            centerPt = targetPositon;
            transform.position = targetPositon;
            this.size = size;
        }

        private void FixCamera()
        {
            // At 1920x1536 with offset 420: cameraHeight 650, hCameraWidth 312, giving x 0, y
            // 886/1536 ≈ 0.577, width 312/1920 ≈ 0.163, height 426/1536 ≈ 0.277.
            float cameraHeight = height * Screen.height / 1536;
            float hCameraWidth = (width - offset) / height * cameraHeight;
            myCamera.rect = new Rect(0, (Screen.height - cameraHeight) / Screen.height, 
               1 - (Screen.width - hCameraWidth) / Screen.width, 1 - (Screen.height - 426 * Screen.height / 1536) / Screen.height);
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
    }
