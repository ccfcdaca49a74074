/*
 * Drives a minimap camera that alone renders layer 30, on which Awake places the sector,
 * background and top surface. Each frame the sector follows the main camera's x, z and yaw, and
 * the viewport is refitted whenever the screen size changes or Offset is set.
 */
using UnityEngine;

public class NavigationViewBehaviour : MonoBehaviour
    {
        public GameObject sector;
        public GameObject background;
        public GameObject topsurface;

        public Camera navCamera;

        private float screenWidth;
        private float screenHeight;

        #region 常量
        private const float width = 420f;
        private const float height = 605f;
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

        void Awake()
        {
            int layer = 30;
            Camera[] cameras = transform.root.GetComponentsInChildren<Camera>(true);
            navCamera = GetComponent<Camera>();
            foreach (Camera camera in cameras)
            {
                if (camera == navCamera)
                {
                    camera.cullingMask |= 1 << layer;
                }
                else
                {
                    camera.cullingMask &= ~(1 << layer);
                }
            }
            // Only sector and its direct children move to layer 30; deeper descendants keep
            // theirs.
            sector.layer = layer;
            foreach (Transform item in sector.transform)
            {
                item.gameObject.layer = layer;
            }
            background.layer = layer;
            topsurface.layer = layer;
        }

        void Update()
        {
            if (Camera.main)
            {
                Transform transform = Camera.main.transform;
                // Laid flat at height 10, turned by the main camera's yaw.
                sector.transform.position = new Vector3(transform.position.x, 10, transform.position.z);
                sector.transform.eulerAngles = new Vector3(90, transform.eulerAngles.y, transform.eulerAngles.z);

                if (screenWidth != Screen.width || screenHeight != Screen.height)
                {
                    FixCamera();
                }
            }
        }

        private void FixCamera()
        {
            // At 1920x1536 with offset 0: cameraHeight 605, hCameraWidth 420, giving x 1500/1920 ≈
            // 0.781, y 931/1536 ≈ 0.606, width 1, height 420/1536 ≈ 0.273.
            float cameraHeight = height * Screen.height / 1536;
            float hCameraWidth = (width - offset) / height * cameraHeight;
            navCamera.rect = new Rect((Screen.width - hCameraWidth) / Screen.width, (Screen.height - cameraHeight) / Screen.height,
                1, 1 - (Screen.height - width * Screen.height / 1536) / Screen.height);
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
    }
