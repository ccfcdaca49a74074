/*
 * Builds each room's ceiling and floor objects from an outline of vertices and lets callers
 * retexture them. Ceiling reuses its mesh object on a rebuild, keeps the old material, and stacks
 * one duplicate child slightly above itself. Floor destroys and recreates its object each time,
 * then hides its renderer and keeps it as a room-tagged collider on the floor layer. Both store
 * the room size passed to their three-argument texture setter, so the one-argument overload can
 * rescale the tiling later.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using WELDAREX.Extand;

public class Ceiling
{
    /// <summary>
    /// Shared parent for every room's ceiling; each constructor call with vertices looks it up
    /// again under the house.
    /// </summary>
    public static GameObject ceiling;
    public GameObject mceiling;
    private Vector3 roomsize;

    public Ceiling()
    {
    }

    public Ceiling(Vector3[] vectors, string roomid)
    {
        ceiling = GameObject.Find(HouseType.House).transform.Find("Ceiling").gameObject;

        CeilingInit(vectors, roomid);
    }

    public void CeilingInit(Vector3[] vectors, string roomid)
    {
        Material material = null;

        // On a rebuild the current material is kept so SetMaterial can put it back after the fresh
        // Standard material below replaces it.
        if (mceiling)
        {
            material = mceiling.GetComponent<Renderer>().material;
        }
        else
        {
            mceiling = new GameObject("ceiling_" + roomid);
            mceiling.AddComponent<MeshFilter>();
            mceiling.AddComponent<MeshRenderer>();
        }

        mceiling.GetComponent<MeshFilter>().mesh = new VertexToMesh(vectors).ManualCreadMesh("ceiling_" + roomid, false);
        mceiling.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        mceiling.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;

        // The first build adds one copy of the ceiling as a child raised 0.05 above it; later
        // builds only hand that child the new mesh.
        if (mceiling.transform.childCount == 0)
        {
            Transform d = UnityEngine.Object.Instantiate(mceiling).transform;

            d.parent = mceiling.transform;
            d.localPosition = new Vector3(0, 0.05f, 0);
        }
        else
        {
            mceiling.transform.GetChild(0).GetComponent<MeshFilter>().mesh = mceiling.GetComponent<MeshFilter>().mesh;
        }

        mceiling.ExRenewComponent<MeshCollider>();

        mceiling.transform.position = new Vector3(0, HouseType.Height, 0);
        mceiling.transform.parent = ceiling.transform;
        mceiling.layer = GlobalValue.layerToDD;
        SetMaterial(material);

        // Only the first build adds a FrameItem, so a rebuild with another room id does not
        // relabel it.
        if (mceiling.GetComponent<FrameItem>() == null)
        {
            mceiling.AddComponent<FrameItem>().roomid = roomid;
        }
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(mceiling);
        mceiling = null;
    }

    public void SetMaterial(Material ma)
    {
        // A null material means no earlier one was kept: the Standard material stays and every
        // color channel, alpha included, is scaled by 0.9, e.g. white becomes 0.9 grey.
        if (ma == null)
        {
            mceiling.GetComponent<Renderer>().material.shader = Shader.Find("Standard");
            mceiling.GetComponent<Renderer>().material.color *= 0.9f;
        }
        else
        {
            mceiling.GetComponent<Renderer>().material = ma;
        }
    }

    public void SetFloorTexture(Texture te, Vector3 size, Vector3 _roomsize)
    {
        roomsize = _roomsize;
        // Tiling is room size over tile size times 100, with size.z used for depth when size.y is
        // 1; e.g. room 4 by 3 and tile (200, 150) give (4/200, 3/150) * 100 = (2, 2).
        mceiling.transform.GetComponent<Renderer>().material.mainTextureScale = new Vector2(roomsize.x / size.x, roomsize.z / (size.y == 1 ? size.z : size.y)) * 100;

        if (te != null)
        {
            mceiling.GetComponent<Renderer>().material.SetTexture("_MainTex", te);
        }
    }

    /// <summary>
    /// Uses the room size stored by the three-argument overload; before that has run, roomsize is
    /// zero and so is the tiling.
    /// </summary>
    public void SetFloorTexture(Vector3 size)
    {
        mceiling.transform.GetComponent<Renderer>().material.mainTextureScale = new Vector2(roomsize.x / size.x, roomsize.z / (size.y == 1 ? size.z : size.y)) * 100;
    }
}

public class Floor
{
    public GameObject mfloor;
    public string roomid;
    private Vector3 areasize;

    public Floor()
    {
    }

    public Floor(GameObject floor)
    {
        this.mfloor = floor;
    }

    public Floor(Vector3[] vectors, string _roomid)
    {
        FloorInit(vectors, _roomid);
    }

    public void FloorInit(Vector3[] vectors, string _roomid)
    {
        // A rebuild destroys the previous floor object instead of reusing it.
        if (mfloor)
        {
            Destroy();
        }

        roomid = _roomid;
        mfloor = new VertexToMesh(vectors).ManualCreadGameObject("floor_" + roomid, true);

        FloorInit();
    }

    /// <summary>
    /// Parents the floor at the Floor root's origin, puts it on the layer that IsRoomFace rays
    /// test, adds a collider and a room-tagged FrameItem, then disables the renderer so rays can
    /// hit it while it is not drawn.
    /// </summary>
    public void FloorInit()
    {
        if (mfloor)
        {
            GameObject floors = GameObject.Find(HouseType.House).transform.Find("Floor").gameObject;

            mfloor.transform.parent = floors.transform;
            mfloor.transform.localPosition = Vector3.zero;
            mfloor.layer = GlobalValue.layerToDM;
            mfloor.EXCreateComponent<MeshCollider>();
            mfloor.AddComponent<FrameItem>().roomid = roomid;
            mfloor.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    internal void Destroy()
    {
        UnityEngine.Object.Destroy(mfloor);
        mfloor = null;
    }

    public void SetMaterial(Material ma)
    {
        mfloor.GetComponent<Renderer>().material = ma;
    }

    public void SetFloorTexture(Texture te, Vector3 size, Vector3 _roomsize)
    {
        areasize = _roomsize;
        // Unlike Ceiling, size.z replaces size.x when size.y is 1, and depth always divides by
        // size.y; e.g. room 4 by 3 with size (200, 150, 0) gives (2, 2).
        mfloor.transform.GetComponent<Renderer>().material.mainTextureScale = new Vector2(_roomsize.x / (size.y == 1 ? size.z : size.x), _roomsize.z / (size.y)) * 100;

        if (te != null)
        {
            mfloor.GetComponent<Renderer>().material.SetTexture("_MainTex", te);
        }
    }

    /// <summary>
    /// Uses the area size saved by the three-argument overload.
    /// </summary>
    public void SetFloorTexture(Vector3 size)
    {
        mfloor.transform.GetComponent<Renderer>().material.mainTextureScale = new Vector2(areasize.x / (size.y == 1 ? size.z : size.x), areasize.z / (size.y)) * 100;
    }
}
