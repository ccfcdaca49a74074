/*
 * Keeps a UI dimension label lined up with a measured segment in the layout view. UpdateInfo
 * stores the segment's world-space midpoint, ends, length and angle. UpdatePos projects these
 * through the layout camera into the UI root, then sizes, turns and labels the RectTransform.
 * Update repeats this on frames where the wheel scrolls or the camera moves or zooms, while
 * showChicun is on and the camera is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using Lanvafen.MelvoVio.Models;
using UObject = UnityEngine.Object;

public class UIChiCun : MonoBehaviour
{
    public bool showChicun;
    Vector3 midVec;
    Vector3 start;
    Vector3 end;
    float angle;
    float length;

    private RectTransform m_Transform;
    private Camera m_Camera;
    private Text label;
    float height;
    public bool update;

    void Awake()
    {
        m_Transform = transform as RectTransform;
        label = GetComponentInChildren<Text>();

        // The height is read once here and reused as the fixed height in UpdatePos.
        height = m_Transform.sizeDelta.y;
        m_Camera = CameraControl.Instance.GetCamera(CameraView.LayoutView);
    }

    public void UpdateInfo(Vector3 mid, Vector3 start, Vector3 end, float length, float angle)
    {
        midVec = mid;
        this.start = start;
        this.end = end;
        this.angle = angle;
        this.length = length;
        UpdatePos();

    }
    void Update()
    {
        // The label is repositioned on frames where the scroll wheel moves or the layout camera
        // has moved or zoomed.
        update = MJInput.GetAxisScrollWheel() != 0;
        // While hidden, lastCamPos and lastCamSize are not refreshed, so a camera change made
        // meanwhile triggers a reposition once the label shows again.
        if (!(showChicun && m_Camera.enabled)) return;
        Vector3 camPos = m_Camera.transform.position;
        // Perspective cameras are tracked by field of view, orthographic ones by size.
        float camSize = m_Camera.orthographic ? m_Camera.orthographicSize : m_Camera.fieldOfView;
        if (camPos != lastCamPos || camSize != lastCamSize)
        {
            update = true;
            lastCamPos = camPos;
            lastCamSize = camSize;
        }
        if (update)
            UpdatePos();
    }
    Vector3 lastCamPos;
    float lastCamSize;
    Vector2 offset;
    void UpdatePos()
    {
        // Runs Awake again to re-cache the camera and components when the camera reference is
        // missing.
        if (!m_Camera)
            Awake();
        Vector2 aa;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot, m_Camera.WorldToScreenPoint(midVec), Singleton<UIManager>.Instance.uiCamera, out aa))
        {
            m_Transform.anchoredPosition = aa;
        }
        // If a conversion fails, the world-space point is kept for the width calculation.
        Vector3 uiStart = start;
        Vector3 uiEnd = end;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot, m_Camera.WorldToScreenPoint(start), Singleton<UIManager>.Instance.uiCamera, out aa))
        {
            uiStart = aa;
        }

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot, m_Camera.WorldToScreenPoint(end), Singleton<UIManager>.Instance.uiCamera, out aa))
        {
            uiEnd = aa;
        }

        float t = Vector3.Distance(uiStart, uiEnd);
        m_Transform.sizeDelta = new Vector2(t, height);
        m_Transform.rotation = Quaternion.Euler(0, 0, angle);
        // Two decimals: a length of 3.14159 shows as 3.14.
        label.text = length.ToString("F2");
    }
}
