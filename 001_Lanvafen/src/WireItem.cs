/*
 * Drives one placed pipe or wire segment. SetPos lays it out from two points and an asset: it
 * picks the material by asset type, adds a collider, and sets rotation, axis and scale for
 * straight pieces. ResetScale moves one or both ends, keeping straight pieces on their axis, while
 * ResetPos shifts the stored ends sideways. Both first save the previous ends in LastStartVertex
 * and LastEndVertex and reapply selection through ChangeMaterial, which swaps between the cached
 * selected material and the type material. The renderer is found lazily from the clone's name.
 */
using UnityEngine;

/// <summary>
/// 电线对象
/// </summary>
public class WireItem : MonoBehaviour {
    private Vector3 startVertex;
    private Vector3 endVertex;
    private HydropowerAssetType type;               //对象类型
    bool isHorizontal = true;
    private MeshRenderer meshRenderer;
    public bool isSelected;
    Material selectedMaterial;              //线被选中的材质
    /// <summary>
    /// SetPos sets this true when a straight piece lies within 3 degrees of 0 or 180 from the x
    /// axis and false within 87 to 93 degrees. Any other angle leaves it as it was.
    /// </summary>
    public bool IsXAxis;                //支管x轴还是z轴
    public string modleId;          //该管线对应的base的Id
    public bool isStraight;
    public int WireId;


    private Material SelectedMaterial
    {
        get
        {
            // Loaded from Resources on first use and cached; a failed load leaves it null, so the
            // load is retried on the next read.
            if (selectedMaterial == null) {
                selectedMaterial = Resources.Load<Material>("WaterAndElectricityConnection/Materials/" + "Selected");
            }
            return selectedMaterial;
        }
    }


    Material ItemMaterial { get; set; }

    public Vector3 StartVertex {
        get { return startVertex; }
    }

    public Vector3 EndVertex {
        get { return endVertex; }
    }

    public MeshRenderer MeshRenderer {
        get {
            if (meshRenderer == null) {
                // The renderer path depends on which object this instance was cloned from. For any
                // other name it stays null and the lookup repeats on each access.
                if (gameObject.name == "Pipe_Straight(Clone)") {
                    meshRenderer = transform.Find("WL/WL 1/WL 2").GetComponent<MeshRenderer>();
                } else if (gameObject.name == "Pipe_Bend(Clone)") {
                    meshRenderer = transform.Find("LS").GetComponent<MeshRenderer>();
                } else if (gameObject.name == "Pipe_TShaped(Clone)") {
                    meshRenderer = GetComponent<MeshRenderer>();
                }
            }
            return meshRenderer;
        }
    }

    /// <summary>
    /// 上一帧线的起始位置
    /// </summary>
    public Vector3 LastStartVertex { get; internal set; }

    /// <summary>
    /// 上一帧线的终止位置
    /// </summary>
    public Vector3 LastEndVertex { get; internal set; }

    /// <summary>
    /// 改变选中状态
    /// </summary>
    /// <param name="Selected"></param>
    public void ChangeMaterial(bool Selected)
    {
        isSelected = Selected;
        if (isSelected)
        {
            this.MeshRenderer.material = SelectedMaterial;
        }
        else {
            // ItemMaterial stays null until SetMateriral has assigned one.
            this.MeshRenderer.material = ItemMaterial;
        }
    }
    public void ResetScale(Vector3 start, Vector3 end, int isOnStartOrEnd,bool isSelect)
    {
        isSelected = isSelect;
        ChangeMaterial(isSelected);
        LastEndVertex = EndVertex;
        LastStartVertex = StartVertex;
        // isOnStartOrEnd picks what moves: 0 moves both ends, 1 the start and 2 the end. Any other
        // value only updates selection and the Last* ends.
        if (isOnStartOrEnd == 0) {
            if (isStraight)
            {
                transform.position = (start + end) * 0.5f;
                transform.localScale = new Vector3(Vector3.Distance(start, end) * GetScaleX(start, end), 0.5f, 0.5f);
                startVertex = start;
                endVertex = end;
            }
            else
            {
                transform.position = start;
                startVertex = start;
                endVertex = end;
            }
            
        }else if(isOnStartOrEnd == 1)
        {
            if (isStraight)
            {
                // Only the coordinate along the piece's axis is taken from start, so a straight
                // piece stays on its line. The transform is then recentred and rescaled from the
                // stored ends.
                if (IsXAxis)
                {
                    startVertex.x = start.x;
                }
                else
                {
                    startVertex.z = start.z;
                }
                transform.position = (startVertex + endVertex) * 0.5f;
                transform.localScale = new Vector3(Vector3.Distance(startVertex, endVertex) * GetScaleX(startVertex, endVertex), 0.5f, 0.5f);
            }
            else
            {
                // Non-straight pieces are moved to the point, and both stored ends collapse onto
                // it.
                transform.position = start;
                startVertex = start;
                endVertex = start;
            }
            
        }else if(isOnStartOrEnd == 2)
        {
            if (isStraight)
            {
                // Example: an x-axis piece from (0,0,0) to (4,0,0) given end (6,1,2) gets
                // endVertex (6,0,0). It is centred at (3,0,0) with x scale 6 × 0.999 = 5.994.
                if (IsXAxis)
                {
                    endVertex.x = end.x;
                }
                else
                {
                    endVertex.z = end.z;
                }
                transform.position = (startVertex + endVertex) * 0.5f;
                transform.localScale = new Vector3(Vector3.Distance(startVertex, endVertex) * GetScaleX(startVertex, endVertex), 0.5f, 0.5f);

            }
            else
            {
                transform.position = end;
                startVertex = end;
                endVertex = end;
            }
            
        }
    }
    /// <summary>
    /// 拖动线改变位置
    /// </summary>
    /// <param name="pos"></param>
    public void ResetPos(Vector3 pos, bool isSelect) {
        isSelected = isSelect;
        ChangeMaterial(isSelected);
        // A piece not on the x axis has its x moved to pos.x, and an x-axis piece has its z moved
        // to pos.z, so the piece slides sideways. Only the stored ends change here, not the
        // transform.
        if (!IsXAxis)
        {
            LastStartVertex = startVertex;
            LastEndVertex = endVertex;
            startVertex.x = pos.x ;
            endVertex.x = pos.x ;
        }
        else
        {
            LastStartVertex = startVertex;
            LastEndVertex = endVertex;
            startVertex.z = pos.z;
            endVertex.z = pos.z;
        }
    }


    /// <summary>
    /// 设置起始点和缩放
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public void SetPos(Vector3 start, Vector3 end,bool horizontal, HydropowerAsset model,bool isStraight,bool isWire=false)
    {
        this.isStraight = isStraight;
        modleId = model.Id;
        this.startVertex = LastStartVertex = start;
        this.endVertex = LastEndVertex = end;
        this.isHorizontal = horizontal;
        this.isSelected = false;
        SetMateriral(model.Type);
        // Each call adds another BoxCollider sized from the renderer's bounds, so MeshRenderer
        // must resolve for this clone.
        BoxCollider boxCollider=transform.gameObject.AddComponent<BoxCollider>();
        boxCollider.size = MeshRenderer.bounds.size;
        if (isStraight)
        {
            transform.position = (start + end) * 0.5f;
            // Vector3.Angle is unsigned, from 0 to 180; values within one degree of either end are
            // snapped to it.
            float angle = Vector3.Angle(start - end, Vector3.right);
            if (angle < 1&&angle>0)
            {
                angle = 0;
            }else if (angle > 179 && angle < 180)
            {
                angle = 180;
            }
            if (horizontal)
            {
                // For horizontal pieces the sign comes from the z direction. Start (0,0,0) and end
                // (0,0,-2) give angle 90 and zdAngle 0, so the y rotation is -90.
                float zdAngle = Vector3.Angle(start - end, Vector3.forward);
                if (zdAngle >=90)
                {
                    transform.localEulerAngles = new Vector3(0, angle, 0);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0, -angle, 0);
                }               
            }
            else
            {
                // Non-horizontal pieces rotate about z by the unsigned angle.
                transform.localEulerAngles = new Vector3(0, 0, angle);
            }
            if ((angle <= 3&&angle>=0)|| (angle <= 180 && angle >= 177))
            {
                IsXAxis = true;
            }else if((angle <= 93 && angle >= 87))
            {
                IsXAxis = false;
            }
        }
        // Wires get thickness 0.5, and non-straight wires get a uniform 0.5. Straight non-wires
        // keep thickness 1, and non-straight non-wires keep their current scale.
        if (isWire)
        {
            if (isStraight)
            {
                transform.localScale = new Vector3(Vector3.Distance(start, end) * GetScaleX(start,end), 0.5f, 0.5f);
            }
            else
            {
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
        }
        else
        {
            if (isStraight)
            {
                transform.localScale = new Vector3(Vector3.Distance(start, end) * GetScaleX(start, end), 1, 1);
            }
        }    
    }

    float GetScaleX(Vector3 start,Vector3 end)
    {
        // The length is measured on the 2D projection from Helper.Vec3ToVec2 and mapped to a
        // factor just under 1. For example, 5 units gives 0.999, so a 5-unit piece scales to
        // 4.995; anything over 6 gives 0.9999.
        float distance = Vector2.Distance(Helper.Vec3ToVec2(start), Helper.Vec3ToVec2(end));
        if (distance<=2)
        {
            return 0.99f;
        }else if (distance <= 6)
        {
            return 0.999f;
        }
        else
        {
            return 0.9999f;
        }
    }

    /// <summary>
    /// 设置模型材质
    /// </summary>
    /// <param name="e_Type"></param>
    private void SetMateriral(HydropowerAssetType e_Type)
    {
        type = e_Type;
        switch (type)
        {
            case HydropowerAssetType.WeakElectricSocket:
                //弱电插座
                this.ItemMaterial = Resources.Load<Material>("WaterAndElectricityConnection/Materials/Wire_Weak");
                break;
            case HydropowerAssetType.SmallPowerSocket:      //普通交流电插座
            case HydropowerAssetType.WeakElectricBox:       //弱电箱
            case HydropowerAssetType.SwitchPanel:           //开关面板
                //普通强电
                this.ItemMaterial = Resources.Load<Material>("WaterAndElectricityConnection/Materials/Wire_Strong_Small");
                break;
            case HydropowerAssetType.HighPowerSocket:
                this.ItemMaterial = Resources.Load<Material>("WaterAndElectricityConnection/Materials/Wire_Strong_Big");
                break;
            case HydropowerAssetType.ColdWaterPort:
                //冷水接口
                this.ItemMaterial = Resources.Load<Material>("WaterAndElectricityConnection/Materials/Pipe-Green_Cold");
                break;
            case HydropowerAssetType.HotWaterPort:
                //热水接口
                this.ItemMaterial = Resources.Load<Material>("WaterAndElectricityConnection/Materials/Pipe-Red_Hot");
                break;
            case HydropowerAssetType.Lamp:      //灯
                this.ItemMaterial = Resources.Load<Material>("WaterAndElectricityConnection/Materials/Lamp-Pink");
                break;
            default:
                break;
        }
        this.MeshRenderer.material = this.ItemMaterial;
    }
}
