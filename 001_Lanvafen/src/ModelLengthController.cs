using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Length fields of the shape selected in the model editor: one field each for its length (x),
/// height (y) and width (z), in millimetres, shown on the builder canvas next to the shape's
/// bound box. Typing a length scales the shape along that axis and reports the new scale.
/// </summary>
public class ModelLengthController : Singleton<ModelLengthController>
{
    private GameObject model;
    private Transform canvas;
    private Camera camera;
    private Action<string, Vector3> onScaleChanged;
    private readonly InputField[] fields = new InputField[3];
    private bool active;

    /// <summary>
    /// Size of the shape along its own axes, in metres (mesh size times scale).
    /// </summary>
    public Vector3 ModelSize
    {
        get
        {
            if (model == null)
            {
                return Vector3.zero;
            }
            var filter = model.GetComponent<MeshFilter>();
            Vector3 scale = model.transform.lossyScale;
            if (filter != null && filter.sharedMesh != null)
            {
                Vector3 size = filter.sharedMesh.bounds.size;
                return new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z));
            }
            return CombineMeshes.GetBounds(model).size;
        }
    }

    /// <summary>
    /// Binds the fields to a shape; changeScale gets the shape's name and new local scale.
    /// </summary>
    public void Init(GameObject target, Transform uiCanvas, Camera viewCamera, Action<string, Vector3> changeScale)
    {
        DestroyController();
        model = target;
        canvas = uiCanvas;
        camera = viewCamera;
        onScaleChanged = changeScale;
        string[] names = { "LengthX", "LengthY", "LengthZ" };
        for (int i = 0; i < 3; i++)
        {
            int axis = i;
            fields[i] = Draw2DUI.CreateInputField(names[i], canvas, new Color(0.2f, 0.45f, 0.9f, 0.9f));
            fields[i].onEndEdit.AddListener(text => EndEdit(axis, text));
        }
        active = true;
    }

    /// <summary>
    /// Shows or hides the fields.
    /// </summary>
    public bool SetActiveController
    {
        set
        {
            active = value;
            foreach (var input in fields)
            {
                if (input != null)
                {
                    input.gameObject.SetActive(value);
                }
            }
        }
    }

    /// <summary>
    /// The shape changed: the fields show its lengths again, where it now is.
    /// </summary>
    public void DrawUpdate()
    {
        InitUILengthValue();
        UpdateUIPosition();
    }

    /// <summary>
    /// Each field goes to the screen position of the middle of its edge of the shape's bounds
    /// (x along the bottom front, y up the front left, z along the bottom left).
    /// </summary>
    public void UpdateUIPosition()
    {
        if (model == null || canvas == null || camera == null)
        {
            return;
        }
        Bounds b = CombineMeshes.GetBounds(model);
        Vector3[] anchors =
        {
            new Vector3(b.center.x, b.min.y, b.min.z),
            new Vector3(b.min.x, b.center.y, b.min.z),
            new Vector3(b.min.x, b.min.y, b.center.z),
        };
        var rect = canvas as RectTransform;
        var uiCanvas = canvas.GetComponent<Canvas>();
        Camera uiCamera = uiCanvas != null ? uiCanvas.worldCamera : null;
        for (int i = 0; i < 3; i++)
        {
            if (fields[i] == null)
            {
                continue;
            }
            Vector3 screen = camera.WorldToScreenPoint(anchors[i]);
            Vector2 local = screen;
            if (rect != null)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screen, uiCamera, out local);
            }
            fields[i].GetComponent<RectTransform>().anchoredPosition = local;
            // Behind the camera nothing is shown.
            fields[i].gameObject.SetActive(active && screen.z > 0);
        }
    }

    /// <summary>
    /// The fields show the shape's current lengths.
    /// </summary>
    public void InitUILengthValue()
    {
        Vector3 size = ModelSize;
        for (int i = 0; i < 3; i++)
        {
            if (fields[i] != null)
            {
                fields[i].text = Draw2DUI.FormatLength(size[i]);
            }
        }
    }

    private void EndEdit(int axis, string text)
    {
        float metres;
        Vector3 size = ModelSize;
        if (model == null || !Draw2DUI.TryParseLength(text, out metres) || size[axis] <= 0)
        {
            InitUILengthValue();
            return;
        }
        Vector3 scale = model.transform.localScale;
        scale[axis] = scale[axis] * metres / size[axis];
        model.transform.localScale = scale;
        if (onScaleChanged != null)
        {
            onScaleChanged(model.name, scale);
        }
        DrawUpdate();
    }

    /// <summary>
    /// Removes the fields.
    /// </summary>
    public void DestroyController()
    {
        for (int i = 0; i < 3; i++)
        {
            if (fields[i] != null)
            {
                Object.Destroy(fields[i].gameObject);
                fields[i] = null;
            }
        }
        model = null;
        active = false;
    }
}
