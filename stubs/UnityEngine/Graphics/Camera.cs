// Stand-in for the Unity engine (UnityEngine.Camera, CameraClearFlags, RenderingPath): projection settings kept; screen/viewport/world conversions computed from the transform, the projection and the screen size; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3,
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4,
    }

    public enum OpaqueSortMode
    {
        Default = 0,
        FrontToBack = 1,
        NoDistanceSort = 2,
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        private float m_FieldOfView = 60f;
        private float m_OrthographicSize = 5f;
        private bool m_Orthographic;
        /// <summary>
        /// Near and far planes stay at 0.3 and 1000 here except through CopyFrom, since nothing
        /// else sets them. Unity lets nearClipPlane and farClipPlane be set directly. Every
        /// projection and conversion in this stub uses these fixed values.
        /// </summary>
        private float m_Near = 0.3f;
        private float m_Far = 1000f;
        private float? m_Aspect;
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        private Matrix4x4? m_CustomProjection;
        private Matrix4x4? m_CustomWorldToCamera;

        /// <summary>
        /// This stub registers a camera when it is constructed. In Unity a Camera is made only
        /// through AddComponent, and constructing one with new does not give a working camera.
        /// </summary>
        public Camera()
        {
            s_Cameras.Add(this);
        }

        private static IEnumerable<Camera> Live()
        {
            s_Cameras.RemoveAll(c => !IsAlive(c));
            return s_Cameras;
        }

        private static bool IsRendering(Camera c) => c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;

        /// <summary>The first enabled camera (in creation order) on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in Live())
                    if (IsRendering(c) && c.gameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        /// <summary>The camera rendering right now (only set inside Render).</summary>
        public static Camera current { get; private set; }

        // ------------------------------------------------------------ settings

        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f);
        }

        public bool orthographic
        {
            get => m_Orthographic;
            set => m_Orthographic = value;
        }

        public float orthographicSize
        {
            get => m_OrthographicSize;
            set => m_OrthographicSize = value;
        }

        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        public OpaqueSortMode opaqueSortMode { get; set; }
        public int targetDisplay { get; set; }

        /// <summary>The viewport rectangle in normalized screen coordinates (0..1).</summary>
        public Rect rect
        {
            get => m_Rect;
            set
            {
                float x = Mathf.Clamp01(value.x), y = Mathf.Clamp01(value.y);
                float xMax = Mathf.Clamp01(value.x + value.width), yMax = Mathf.Clamp01(value.y + value.height);
                m_Rect = new Rect(x, y, Math.Max(0f, xMax - x), Math.Max(0f, yMax - y));
            }
        }

        private float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        private float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>The viewport rectangle in pixels of the screen (or of the target texture).</summary>
        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth, h = TargetHeight;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
            set
            {
                float w = TargetWidth, h = TargetHeight;
                rect = new Rect(w > 0 ? value.x / w : 0f, h > 0 ? value.y / h : 0f, w > 0 ? value.width / w : 0f, h > 0 ? value.height / h : 0f);
            }
        }

        /// <summary>Width over height of the viewport, unless set explicitly (ResetAspect goes back).</summary>
        public float aspect
        {
            get
            {
                if (m_Aspect.HasValue) return m_Aspect.Value;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set => m_Aspect = value;
        }

        public void ResetAspect() => m_Aspect = null;

        // ------------------------------------------------------------ matrices

        /// <summary>The projection: set explicitly, or built from fieldOfView/orthographicSize, aspect and the clip planes.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection.HasValue) return m_CustomProjection.Value;
                if (m_Orthographic)
                {
                    float h = m_OrthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, m_Near, m_Far);
                }
                return Matrix4x4.Perspective(m_FieldOfView, aspect, m_Near, m_Far);
            }
            set => m_CustomProjection = value;
        }

        /// <summary>World to camera space (camera space looks down -z, as in OpenGL).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (m_CustomWorldToCamera.HasValue) return m_CustomWorldToCamera.Value;
                Transform t = transform;
                Matrix4x4 camToWorld = Matrix4x4.TRS(t.position, t.rotation, Vector3.one);
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * camToWorld.inverse;
            }
            set => m_CustomWorldToCamera = value;
        }

        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;


        // ------------------------------------------------------------ conversions

        /// <summary>World point to viewport (0..1 over the camera's rectangle), z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector4 view = worldToCameraMatrix * new Vector4(position.x, position.y, position.z, 1f);
            Vector4 clip = projectionMatrix * view;
            float w = clip.w;
            if (w == 0f) w = 1e-7f;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return ViewportToScreenPoint(v);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        /// <summary>Viewport point (z = distance in front of the camera) to the world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            ViewportLine(position.x, position.y, out Vector3 nearView, out Vector3 farView);
            // Along the line through the pixel, the point whose camera-space depth is position.z.
            float dz = farView.z - nearView.z;
            float t = Math.Abs(dz) < 1e-12f ? 0f : (-position.z - nearView.z) / dz;
            Vector3 view = nearView + (farView - nearView) * t;
            return cameraToWorldMatrix.MultiplyPoint(view);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>The ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            ViewportLine(position.x, position.y, out Vector3 nearView, out Vector3 farView);
            Matrix4x4 c2w = cameraToWorldMatrix;
            Vector3 a = c2w.MultiplyPoint(nearView), b = c2w.MultiplyPoint(farView);
            return new Ray(a, (b - a).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        public Ray ScreenPointToRay(Vector2 position) => ScreenPointToRay(new Vector3(position.x, position.y, 0f));

        /// <summary>The camera-space points on the near and far planes seen at a viewport point.</summary>
        private void ViewportLine(float vx, float vy, out Vector3 nearView, out Vector3 farView)
        {
            Matrix4x4 inv = projectionMatrix.inverse;
            float nx = vx * 2f - 1f, ny = vy * 2f - 1f;
            nearView = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
            farView = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
        }

        // ------------------------------------------------------------ rendering (nothing is drawn)

        /// <summary>Renders nothing; Camera.current is this camera for the duration.</summary>
        public void Render()
        {
            // Nothing is drawn, and current is put back at once, so no code ever sees this camera
            // as current. Unity renders the camera's view into its target and sets current during
            // that render.
            Camera previous = current;
            current = this;
            current = previous;
        }

        /// <summary>Copies every setting of the other camera (not its transform).</summary>
        public void CopyFrom(Camera other)
        {
            // Only settings are copied here. Unity's CopyFrom also moves this camera's transform
            // to match the other camera and takes its layer.
            if (other == null) throw new NullReferenceException("Camera.CopyFrom: other is null");
            m_FieldOfView = other.m_FieldOfView;
            m_OrthographicSize = other.m_OrthographicSize;
            m_Orthographic = other.m_Orthographic;
            m_Near = other.m_Near;
            m_Far = other.m_Far;
            m_Aspect = other.m_Aspect;
            m_Rect = other.m_Rect;
            m_CustomProjection = other.m_CustomProjection;
            m_CustomWorldToCamera = other.m_CustomWorldToCamera;
            depth = other.depth;
            cullingMask = other.cullingMask;
            eventMask = other.eventMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture;
            renderingPath = other.renderingPath;
            depthTextureMode = other.depthTextureMode;
            allowHDR = other.allowHDR;
            allowMSAA = other.allowMSAA;
            useOcclusionCulling = other.useOcclusionCulling;
            layerCullDistances = (float[])other.layerCullDistances.Clone();
            layerCullSpherical = other.layerCullSpherical;
            opaqueSortMode = other.opaqueSortMode;
            targetDisplay = other.targetDisplay;
        }
    }
}
