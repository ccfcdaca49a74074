/*
 * Declares serializable containers that group material configs by style, and a controller that
 * lets a selected model be spun and laid down on a chosen face. While isSelect is set, Update
 * turns the object about world Y as the user drags horizontally. OnMouseDown records the rotation
 * and raycasts the Goods layer to find which face was hit. OnMouseUp treats a short drag as a
 * click on that face and a longer one as the end of a spin, snapping yaw to a multiple of 90
 * degrees. A face click picks a rotation and placement rule by the manager's assist plane type and
 * runs them as DOTween tweens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class MaterialDto
{
    public Dictionary<string, MaterialList> Styles;
}

[Serializable]
public class StyleMatList
{
    public string Id;
    public List<Lanvafen.HouseBox.Models.StyleConfig> Materials;
}
[Serializable]
public class MaterialList
{
    public string StyleId = "";
    public string Thumb;
    public string Name = string.Empty;
    public string Explain = string.Empty;
    public string Id;
    public bool Available;
    public string Type;
    public List<int> Attributes;
    public List<Lanvafen.HouseBox.Models.MaterialConfig> Materials;
    public List<string> addFiles;
    public List<Lanvafen.HouseBox.Models.BundleInfo> oldFiles;
    public List<string> delectFiles;
    public Lanvafen.HouseBox.Models.StyleConfig styleConfig;
}

public class MaterialDtoModel
{
    public string key;
    public MaterialList materialList;
}

public class ModelController : MonoBehaviour
{
    /// <summary>
    /// Set by the last mouse-down hit; when a hit matches no face it keeps its value, so a click
    /// acts on the earlier face.
    /// </summary>
    FaceDirection faceDirection = FaceDirection.Left;

    /// <summary>
    /// Gates drag and click handling: Update and both mouse handlers do nothing while it is false.
    /// </summary>
    bool isSelect = false;

    float max;

    /// <summary>
    /// Rotation at mouse-down; the yaw snap keeps its X and Z angles and replaces only Y.
    /// </summary>
    Quaternion initialRotation = new Quaternion();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isSelect)
        {
            // Turn speed scales with the drag offset and frame time. Only the sign of the
            // horizontal delta picks the direction, and a zero delta leaves the object still.
            float offset = MJInput.DragOffset;
            if (MJInput.DeltaPosition.x > 0)
            {
                transform.Rotate(-Vector3.up * offset * Time.deltaTime * 2, Space.World);
            }
            else if (MJInput.DeltaPosition.x < 0)
            {
                transform.Rotate(Vector3.up * offset * Time.deltaTime * 2, Space.World);
            }
        }
    }

    private void OnMouseDown()
    {
        if (!isSelect)
            return;
        initialRotation = transform.rotation;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Casts at most 100 units and only against the Goods layer; a miss leaves faceDirection
        // unchanged. The hit point is converted to the hit collider's local space so it can be
        // compared with size and center.
        if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Goods")))
        {
            Vector3 hitPoint = hit.collider.gameObject.transform.InverseTransformPoint(hit.point);
            DetermineFaceDirection(hitPoint);
        }
    }

    private void OnMouseUp()
    {
        if (!isSelect)
            return;
        // A drag offset under 0.5 counts as a click on the face found at mouse-down.
        if (MJInput.DragOffset < 0.5f)
        {
            OnClickFace(faceDirection);
        }
        else
        {
            // Rounds yaw to the nearest multiple of 90, and a remainder of exactly 45 rounds up:
            // 130 has remainder 40 and becomes 90, while 140 has remainder 50 and becomes 140 - 50
            // + 90 = 180.
            float z = transform.rotation.eulerAngles.y;
            float x = Mathf.Abs(z);
            float y = x % 90;

            if (z < 0)
            {
                x = Mathf.Abs(z);
                y = Mathf.Abs((x % 90));
                if (y >= 45)
                {
                    z = z + y;
                    z = z - 90;
                }
                else
                {
                    z = z + y;
                }
            }
            else
            {
                x = Mathf.Abs(z);
                y = Mathf.Abs((x % 90));
                if (y >= 45)
                {
                    z = z - y;
                    z = z + 90;
                }
                else
                {
                    z = z - y;
                }
            }
            transform.rotation = Quaternion.Euler(initialRotation.eulerAngles.x, z, initialRotation.eulerAngles.z);
        }
    }

    void DetermineFaceDirection(Vector3 hitPoint)
    {
        // A face matches when the local hit coordinate lies within 0.005 of half the collider
        // size, offset by the manager's Center on that axis: +Z is Left, -Z Right, +Y Up, -Y Down,
        // -X Forward, +X Back. The checks run in that order without else, so at an edge or corner
        // the later match wins.
        float p = 0.005f;
        Vector3 size = gameObject.GetComponent<BoxCollider>().size;
        Vector3 center = Singleton<UploadModelManager>.Instance.Center;

        if (hitPoint.z > size.z / 2.0f + center.z - p && hitPoint.z < size.z / 2.0f + center.z + p)
        {
            faceDirection = FaceDirection.Left;
        }
        if (hitPoint.z > -size.z / 2.0f + center.z - p && hitPoint.z < -size.z / 2.0f + center.z + p)
        {
            faceDirection = FaceDirection.Right;
        }
        if (hitPoint.y > size.y / 2.0f + center.y - p && hitPoint.y < size.y / 2.0f + center.y + p)
        {
            faceDirection = FaceDirection.Up;
        }
        if (hitPoint.y > -size.y / 2.0f + center.y - p && hitPoint.y < -size.y / 2.0f + center.y + p)
        {
            faceDirection = FaceDirection.Down;
        }
        if (hitPoint.x > -size.x / 2.0f + center.x - p && hitPoint.x < -size.x / 2.0f + center.x + p)
        {
            faceDirection = FaceDirection.Forward;
        }
        if (hitPoint.x > size.x / 2.0f + center.x - p && hitPoint.x < size.x / 2.0f + center.x + p)
        {
            faceDirection = FaceDirection.Back;
        }

    }

    void OnClickFace(FaceDirection faceDir)
    {
        Vector3 size = gameObject.GetComponent<BoxCollider>().size;
        Vector3 center = Singleton<UploadModelManager>.Instance.Center;
        // Each plane type has its own rotation for each face and a target position on one world
        // axis. The size and center passed in are taken along the clicked face's own local axis.
        if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Celling))
        {
            // The ceiling target Y is -center + 2.9 - half size, so half size 1 and center 0 give
            // 1.9.
            float delta = 2.9f;
            switch (faceDir)
            {
                case FaceDirection.Left:
                    RotateAndMoveY(Quaternion.Euler(-90, 0, 0), -size.z / 2 + delta, center.z);
                    break;
                case FaceDirection.Right:
                    RotateAndMoveY(Quaternion.Euler(90, 0, 0), -size.z / 2 + delta, center.z);
                    break;
                case FaceDirection.Up:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 0), -size.y / 2 + delta, center.y);
                    break;
                case FaceDirection.Forward:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -90), -size.x / 2 + delta, center.x);
                    break;
                case FaceDirection.Down:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -180), -size.y / 2 + delta, center.y);
                    break;
                case FaceDirection.Back:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 90), -size.x / 2 + delta, center.x);
                    break;
                default:
                    break;
            }
        }
        else if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Wall))
        {
            // The wall case moves along Z instead, to -5 + center + half size, so half size 1 and
            // center 0 give -4.
            switch (faceDir)
            {
                case FaceDirection.Left:
                    RotateAndMoveZ(Quaternion.Euler(0, 180, 0), size.z / 2, Singleton<UploadModelManager>.Instance.Center.z);
                    break;
                case FaceDirection.Right:
                    RotateAndMoveZ(Quaternion.Euler(0, 0, 0), size.z / 2, Singleton<UploadModelManager>.Instance.Center.z);
                    break;
                case FaceDirection.Up:
                    RotateAndMoveZ(Quaternion.Euler(-90, 0, 0), size.y / 2, Singleton<UploadModelManager>.Instance.Center.y);
                    break;
                case FaceDirection.Forward:
                    RotateAndMoveZ(Quaternion.Euler(0, -90, 0), size.x / 2, Singleton<UploadModelManager>.Instance.Center.x);
                    break;
                case FaceDirection.Down:
                    RotateAndMoveZ(Quaternion.Euler(90, 0, 0), size.y / 2, Singleton<UploadModelManager>.Instance.Center.y);
                    break;
                case FaceDirection.Back:
                    RotateAndMoveZ(Quaternion.Euler(0, 90, 0), size.x / 2, Singleton<UploadModelManager>.Instance.Center.x);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Any other plane type sets a local rotation that points the clicked face down and
            // moves Y to -center + half size. For Down with size.y 2 and center.y 0.5, the target
            // is 0.5, which at identity rotation and unit scale puts the collider's bottom (local
            // -0.5) at world Y 0.
            switch (faceDir)
            {
                case FaceDirection.Left:
                    RotateAndMoveY(Quaternion.Euler(90, 0, 0), size.z / 2, center.z);
                    break;
                case FaceDirection.Right:
                    RotateAndMoveY(Quaternion.Euler(-90, 0, 0), size.z / 2, center.z);
                    break;
                case FaceDirection.Up:
                    RotateAndMoveY(Quaternion.Euler(180, 0, 0), size.y / 2, center.y);
                    break;
                case FaceDirection.Forward:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 90), size.x / 2, center.x);
                    break;
                case FaceDirection.Down:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 0), size.y / 2, center.y);
                    break;
                case FaceDirection.Back:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -90), size.x / 2, center.x);
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Tweens the local rotation over one second, and only once it completes tweens world Y to
    /// offset - center over another second, so the height is set after the final orientation.
    /// </summary>
    void RotateAndMoveY(Quaternion rotation, float offset, float center)
    {
        transform.DOLocalRotateQuaternion(rotation, 1).Play().OnComplete(() =>
        {
            float startOffset = -center;
            float start = (startOffset + offset);
            transform.DOMoveY(start, 1).Play().OnComplete(() =>
              {
              });
        });
    }

    /// <summary>
    /// Runs the same sequence on the Z axis, with target -5 + center + offset.
    /// </summary>
    void RotateAndMoveZ(Quaternion rotation, float offset, float center)
    {
        transform.DOLocalRotateQuaternion(rotation, 1).Play().OnComplete(() =>
        {
            float startOffset = -5 + center;
            float start = (startOffset + offset);
            transform.DOMoveZ(start, 1).Play().OnComplete(() =>
              {
              });
        });
    }

    void DisableCamera()
    {
        CameraControl.Instance.EnableBehaviour = false;
    }

    void EnableCamera()
    {
        CameraControl.Instance.EnableBehaviour = true;
    }
}
