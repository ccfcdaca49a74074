/*
 * Switches between several camera views, each a child named after a CameraView value with a Camera
 * and CameraBehaviour below it. Only the current view's behaviour reacts to input, and only while
 * input is enabled and the current press did not start over UI. Double-clicking inside another
 * view's viewport makes that view the large one, stacks the rest in a right-hand column and raises
 * OnSwitchCamera. Awake stores the static Instance.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MutliCameraControl : MonoBehaviour
    {
        public static event SwitchCameraView OnSwitchCamera;

        /// <summary>
        /// Names the child transform holding the active camera; Awake and SwitchCameraView look it
        /// up by this name.
        /// </summary>
        public CameraView CurrentView;
        public Transform target;

        private CameraBehaviour cameraBehaviour;
        private bool alreadyHitUI;
        private static MutliCameraControl instance;
        private bool enableBehaviour=true;
        private CameraBehaviour[] allBehaviours;

        /// <summary>
        /// 替换摄像机是否使能(
        /// <para> 设置为true，摄像机能响应输入操作。</para>
        /// <para>设置为false，摄像机不会相应输入操作。）</para>
        /// </summary>
        public bool EnableBehaviour
        {
            set
            {
                enableBehaviour = value;
                if (cameraBehaviour)
                {
                    // Both setters apply one rule: the behaviour runs only if input is enabled and
                    // the press did not start over UI.
                    cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
                }
            }
        }

        /// <summary>
        /// 是否已经点击了UI（标识是否需要响应输入操作）
        /// </summary>
        private bool AlreadyHitUI
        {
            set
            {
                alreadyHitUI = value;
                if (cameraBehaviour)
                {
                    cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
                }
            }
        }


        public static MutliCameraControl Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 修正摄像机
        /// </summary>
        public void CorrectCamera(Vector3 center, Vector2 size)
        {
            foreach (var item in allBehaviours)
            {
                item.CorrectPosition(center, size);
            }
        }

        void Awake()
        {
            instance = this;

            allBehaviours = transform.GetComponentsInChildren<CameraBehaviour>(true);

            // Requires a child named exactly CurrentView.ToString() with a CameraBehaviour below
            // it.
            cameraBehaviour = transform.Find(CurrentView.ToString()).GetComponentInChildren<CameraBehaviour>();
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.mouseScrollDelta != Vector2.zero)
            {
                // Checked only on press or scroll: the mouse, or the first touch, over a UI
                // element blocks camera input until release.
                AlreadyHitUI = EventSystem.current && (EventSystem.current.IsPointerOverGameObject() || Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId));
            }

            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2) || (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)))
            {
                AlreadyHitUI = false;
            }

            if (MJInput.DoubleClick)
            {
                foreach (CameraBehaviour item in allBehaviours)
                {
                    if (item.GetComponent<Camera>().pixelRect.Contains(Input.mousePosition) && item != cameraBehaviour)
                    {
                        // Parent names must match CameraView members, or Enum.Parse throws.
                        CameraView lastView = (CameraView)Enum.Parse(typeof(CameraView), item.transform.parent.name);
                        SwitchCameraView(CurrentView, lastView);
                        break;
                    }
                }
            }
        }

        private void SwitchCameraView(CameraView lastView,CameraView currentView)
        {
            //如果想改变相机的层级，只需改变子对象下标即可
            Transform currentViewTra = transform.Find(currentView.ToString());
            int index = currentViewTra.GetSiblingIndex();

            int count = 0;//记录第几个子Item
            // Children are walked last to first; the chosen one fills the left 79.9% of the screen
            // and the rest stack up the right fifth. With four children and index 1 chosen,
            // children 3, 2 and 0 get y 0, 0.25 and 0.5.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Camera camera = transform.GetChild(i).GetComponentInChildren<Camera>();
                if (index == i)
                {
                    camera.rect = new Rect(0f, 0f, 0.799f, 1);
                    camera.GetComponent<CameraBehaviour>().enabled = !alreadyHitUI && enableBehaviour;
                    cameraBehaviour = camera.GetComponent<CameraBehaviour>();
                }
                else
                {
                    camera.rect = new Rect(0.8f, 0.25f * count++, 0.2f, 0.248f);
                    camera.GetComponent<CameraBehaviour>().enabled = false;

                }
            }
            CurrentView = currentView;
            if (OnSwitchCamera != null)
            {
                // Listeners get the old view, then the new one.
                OnSwitchCamera(lastView, currentView);
            }
        }
    }
