/*
 * Describes one face of a wall: its material, centre, size, normal and, when tied to a WALL, that
 * wall's face vertex indices. Init reads the front or back material and vertices from the wall
 * mesh. Init1 uses a separate face object sized from its wall. Init2 uses a standalone face object
 * measured from its own mesh. Wallpaper and material changes go to the face's material, with
 * wallpaper tiling computed by the owning wall.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallFace
{
    //与之关联的物体对象
    public string wallid;
    private Vector3 normal;
    public Vector3 facecenter;
    public Vector3 facesize;
    //墙体对象
    public GameObject faceobj;
    //墙体材质
    public Material facemat;
    //墙体贴图
    public Texture2D wallpaper;
    //类型，前面还是后面
    public WallFaceType facetype;
    //墙体四角坐标
    public List<int> points = new List<int>();
    public WALL ownwall;

    public WallFace() { }

    public Vector3 Normal
    {
        set
        {
            this.normal = value;
        }
        get
        {
            return normal;
        }
    }

    /// <summary>
    /// FR maps to the front vertices and material; every other type maps to the back.
    /// </summary>
    public void Init(WALL _wall, WallFaceType type)
    {
        this.ownwall = _wall;
        this.wallid = _wall.wpm.id;
        this.facetype = type;
        if (type == WallFaceType.FR)
        {
            facemat = _wall.GetMaterial(_wall.wall, "FR (Instance)");
            // Shares the wall's own index list, not a copy.
            points = _wall.front;
        }
        else
        {
            facemat = _wall.GetMaterial(_wall.wall, "BK (Instance)");
            points = _wall.back;
        }
        // Collects the face vertices that are also in the wall's bottom list.
        List<int> topPoints = new List<int>();
        foreach (int index in points)
        {
            if (_wall.bottom.Contains(index))
                topPoints.Add(index);
        }
        // Requires a SimpleWall; the cast gives null for any other WALL type.
        facecenter = (_wall as House.Wall.SimpleWall).GetFaceCenter(topPoints);

    }
    public void Init1(WALL _wall, GameObject _wallface, WallFaceType _type)
    {
        this.ownwall = _wall;
        this.faceobj = _wallface;
        this.facetype = _type;
        this.wallid = _wall.wpm.id;
        this.facemat = _wallface.GetComponent<Renderer>().material;
        // The instance material is switched to the Standard shader.
        this.facemat.shader = Shader.Find("Standard");
        facecenter = GetObjCenter(_wallface, _wallface.GetComponent<MeshFilter>().mesh.vertices);
        facesize = new Vector3(ownwall.walllenth, ownwall.wallheight, 1);
    }

    public void Init2(GameObject _wallface, WallFaceType _type)
    {
        this.faceobj = _wallface;
        this.facetype = _type;
        this.wallid = string.Empty;
        this.facemat = faceobj.GetComponent<Renderer>().material;
        var center = Common.GetCenter(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        facecenter = _wallface.transform.TransformPoint(center);
        facesize = Common.GetSize(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        // Mesh extents give x as width and z as height, so the face is taken to lie in its local
        // xz plane.
        facesize = new Vector3(facesize.x, facesize.z, 1);
        GetNormal(new Vector3());
    }

    public void GetNormal(Vector3 _center)
    {
        // The argument is not used; a zero normal is logged.
        normal = Common.GeMeshNormal(faceobj);
        if (normal == Vector3.zero)
            Debug.Log("Normal Error");
    }
    public Vector3 GetObjCenter(GameObject obj, Vector3[] vertices)
    {
        Vector3 center = Common.GetCenter(vertices);
        return obj.transform.TransformPoint(center);
    }
    /// <summary>
    /// 设置墙纸
    /// </summary>
    public void SetWallpater(Vector3 size, Texture itemtex)
    {
        // Needs ownwall, which Init and Init1 set but Init2 does not.
        ownwall.SetWallpater(size, itemtex, facemat);
    }

    internal void SetMaterial(Vector3 size, Material itemmat)
    {
        // Both the renderer and facemat switch to the new material, so later offsets apply to it.
        faceobj.GetComponent<Renderer>().material = itemmat; facemat = itemmat;
    }

    internal void SetMaterialOffset(Vector2 s)
    {
        facemat.mainTextureOffset = s;
    }
}
