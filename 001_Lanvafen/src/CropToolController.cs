using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Picture crop tool (图片裁剪工具). It is shown with the picture, whether the frame keeps the
/// output's proportions, and the output size; Confirm cuts the part under the frame, scales it to
/// the output size and hands it to OnCompleted.
/// </summary>
public class CropToolController : UIController
{
    /// <summary>
    /// Receives the cropped picture; set by the caller right after showing the tool.
    /// </summary>
    public Action<Texture2D> OnCompleted;

    private Texture2D source;
    private bool keepRatio;
    private Vector2 outputSize;

    public CropToolController() : base(UIType.CropToolView, UILayer.Top, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as CropToolView).confirm.onClick.AddListener(Confirm);
            (view as CropToolView).cancel.onClick.AddListener(Cancel);
            UIDragListener.Get((view as CropToolView).frame.gameObject).DragHandler = DragFrame;
            base.SetView();
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as CropToolView).confirm.onClick.RemoveListener(Confirm);
            (view as CropToolView).cancel.onClick.RemoveListener(Cancel);
        }
        base.DestroyView(callback);
    }

    /// <summary>
    /// args: the picture (Texture2D), true to keep the output's proportions (bool), the output
    /// size (Vector2).
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args == null || args.Length < 3)
        {
            return;
        }
        source = (Texture2D)args[0];
        keepRatio = (bool)args[1];
        outputSize = (Vector2)args[2];
        CropToolView cropView = view as CropToolView;
        cropView.picture.texture = source;
        Rect area = cropView.picture.rectTransform.rect;
        // The frame starts as large as fits in the picture: the whole picture, or with a kept
        // ratio the largest centred rectangle of the output's proportions.
        Vector2 frame = area.size;
        if (keepRatio && outputSize.x > 0 && outputSize.y > 0)
        {
            float ratio = outputSize.x / outputSize.y;
            frame = area.width / area.height > ratio ? new Vector2(area.height * ratio, area.height) : new Vector2(area.width, area.width / ratio);
        }
        cropView.frame.sizeDelta = frame;
        cropView.frame.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Moves the frame with the pointer, kept inside the picture.
    /// </summary>
    private void DragFrame(PointerEventData data)
    {
        CropToolView cropView = view as CropToolView;
        Rect area = cropView.picture.rectTransform.rect;
        Vector2 half = cropView.frame.rect.size * 0.5f;
        Vector2 position = cropView.frame.anchoredPosition + data.delta;
        position.x = Mathf.Clamp(position.x, area.xMin + half.x, Mathf.Max(area.xMin + half.x, area.xMax - half.x));
        position.y = Mathf.Clamp(position.y, area.yMin + half.y, Mathf.Max(area.yMin + half.y, area.yMax - half.y));
        cropView.frame.anchoredPosition = position;
    }

    /// <summary>
    /// Cuts the part of source inside normalized (0..1 of width and height, from the lower left)
    /// and scales it to width x height.
    /// </summary>
    public static Texture2D Crop(Texture2D source, Rect normalized, int width, int height)
    {
        int x = Mathf.Clamp(Mathf.RoundToInt(normalized.xMin * source.width), 0, source.width - 1);
        int y = Mathf.Clamp(Mathf.RoundToInt(normalized.yMin * source.height), 0, source.height - 1);
        int w = Mathf.Clamp(Mathf.RoundToInt(normalized.width * source.width), 1, source.width - x);
        int h = Mathf.Clamp(Mathf.RoundToInt(normalized.height * source.height), 1, source.height - y);
        Texture2D part = new Texture2D(w, h);
        part.SetPixels(source.GetPixels(x, y, w, h));
        part.Apply();
        if (w == width && h == height)
        {
            return part;
        }
        Texture2D scaled = TextureHelper.ScaleTextureBilinear(part, width, height);
        UnityEngine.Object.Destroy(part);
        return scaled;
    }

    /// <summary>
    /// The frame's place inside the picture, as parts of the picture's width and height.
    /// </summary>
    private Rect FrameInPicture()
    {
        CropToolView cropView = view as CropToolView;
        Rect area = cropView.picture.rectTransform.rect;
        Vector3 local = cropView.picture.rectTransform.InverseTransformPoint(cropView.frame.position);
        Rect frame = cropView.frame.rect;
        float xMin = (local.x + frame.xMin - area.xMin) / area.width;
        float yMin = (local.y + frame.yMin - area.yMin) / area.height;
        return Rect.MinMaxRect(Mathf.Clamp01(xMin), Mathf.Clamp01(yMin),
            Mathf.Clamp01(xMin + frame.width / area.width), Mathf.Clamp01(yMin + frame.height / area.height));
    }

    private void Confirm()
    {
        if (source == null)
        {
            return;
        }
        int width = outputSize.x > 0 ? (int)outputSize.x : source.width;
        int height = outputSize.y > 0 ? (int)outputSize.y : source.height;
        Texture2D result = Crop(source, FrameInPicture(), width, height);
        Action<Texture2D> completed = OnCompleted;
        Singleton<UIManager>.Instance.DestroyUI(UIType.CropToolView);
        if (completed != null)
        {
            completed(result);
        }
    }

    private void Cancel()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.CropToolView);
    }
}
