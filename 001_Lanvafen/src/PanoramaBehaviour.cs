/*
 * Holds the camera, pan target and area bounds for a panorama view. FixPosition centres the camera
 * on a location and records the area size, and OrthographicSize sets the camera size while
 * re-anchoring the pan target.
 */
using UnityEngine;

public class PanoramaBehaviour :MonoBehaviour
    {
        public bool needDamping;//是否需要阻尼

        public Transform parentTra;

        public Camera myCamera;

        private Vector3 centerPt = Vector3.zero;

        private float screenWidth;
        private float screenHeight;

        #region 常量(平面图默认参数)
        private const float width = 2000f;
        private const float height = 1230f;
        #endregion

        private float offset;


        #region 相机移动相关
        public Vector3 targetPositon;
        private float orthographicSize;
        private Vector2 size;
        /// <summary>
        /// Applies the size to the camera at once and resets the target to the current position.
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

        public float Offset
        {
            get
            {
                return offset;
            }

            set
            {
            }
        }
        #endregion
        // Use this for initialization
        void Awake()
        {
            targetPositon = transform.position;
            // Needs the camera to sit at least two levels below another object.
            parentTra = transform.parent.parent;

            Camera[] cameras = transform.root.GetComponentsInChildren<Camera>(true);
            myCamera = GetComponent<Camera>();
            orthographicSize = myCamera.orthographicSize;
        }
        // Update is called once per frame
        void Update()
        {
            if (Camera.main)
            {
                Transform transform = Camera.main.transform;
                if (screenWidth != Screen.width || screenHeight != Screen.height)
                {
                }
            }
        }

        private void LateUpdate()
        {

        }
        /// <summary>
        /// Keeps the camera's height, takes x and z from location, and stores only size.x and
        /// size.y.
        /// </summary>
        public void FixPosition(Vector3 location, Vector3 size)
        {
            targetPositon = new Vector3(location.x, transform.position.y, location.z);
            centerPt = targetPositon;
            transform.position = targetPositon;
            this.size = size;
        }
    }
