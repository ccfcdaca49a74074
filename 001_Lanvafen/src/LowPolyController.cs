/*
 * Keeps one editable room shape in step with its LowPoly data. Each parameter setter writes a
 * value into the typed data, rebuilds the geometry through CreatePoly, and passes the result back
 * to the editor. Primitive shapes come from ProBuilder generators and are swapped in by
 * ChangeModel, which destroys the old pb_Object and takes over its local transform, so model
 * becomes a new object on each such rebuild. Lofted walls instead sweep a 2D profile along a track
 * and refill child meshes kept in meshs, leaving model in place. Area lights go along chosen
 * profile edges: UpdateLowPolyLightsValue fills lightIndex, OpenLights builds the lights and
 * CloseLights destroys them.
 */
using Lanvafen.HouseBox.Models;
using ProBuilder2.Common;
using ProBuilder2.MeshOperations;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using Vector4 = UnityEngine.Vector4;

/// <summary>
/// Selectable handle for one shape. poly holds the editable values and model holds the scene object
/// built from them. The two must describe the same shape, since every setter reads poly.Type to
/// pick both the field to write and the builder.
/// </summary>
public class LowPolyController : ISelect
{
    public pb_Object model;
    public LowPoly poly;
    /// <summary>
    /// Flipped by Select; UnSelect and Close only clear it.
    /// </summary>
    bool selected;

    /// <summary>
    /// One mesh per lofted wall, filled on the first lofting call and reused after that. Its length
    /// is fixed on that call.
    /// </summary>
    Mesh[] meshs;
	/// <summary>
	/// Area lights made by AddLights; null means none are open, which is what IsLightOpened
	/// reports.
	/// </summary>
	GameObject[] lights;
	/// <summary>
	/// Set by UpdateLowPolyLightsValue and left null when no edge qualifies, in which case
	/// OpenLights does nothing.
	/// </summary>
	public List<int> lightIndex;//可能要加灯光的边列表
    /// <summary>
    /// Only stores the data and the existing object; no geometry is built until CreatePoly or
    /// LoadLofting runs.
    /// </summary>
    public LowPolyController(LowPoly poly, pb_Object obj, PolygonType type = PolygonType.Prism)
    {  
        model = obj;
        this.poly = poly;
		lightIndex = null;
    }
    /// <summary>
    /// Swaps pb in for the current model. The old name, layer and local transform must be read
    /// before DestroyImmediate, because the old object is gone after it. pb is then parented under
    /// the current model of BuiderModelManager and given those values, so it sits where the old one
    /// sat.
    /// </summary>
    private void ChangeModel(pb_Object pb)
    {
        pb.transform.name = model.name;
        // Two empty children named vertex and edge are placed under each replacement object.
        GameObject go = new GameObject("vertex");
        go.transform.parent = pb.transform;
        go = new GameObject("edge");
        go.transform.parent = pb.transform;

        Vector3 pos = model.gameObject.transform.localPosition;
        Quaternion rota = model.gameObject.transform.localRotation;
        Vector3 scale = model.gameObject.transform.localScale;
        // The new object takes the old one's layer (goods while editing, the surface's once built).
        pb.gameObject.layer = model.gameObject.layer;
        // Destroyed at once rather than at frame end, so the old and new objects are never both
        // under the parent.
        GameObject.DestroyImmediate(model.gameObject);
        pb.transform.parent = Singleton<BuiderModelManager>.Instance.currentModel.model.transform;
        pb.transform.transform.localPosition = pos;
        pb.transform.transform.localRotation = rota;
        pb.transform.transform.localScale = scale;
        model = pb;
        pb.gameObject.AddComponent<MeshCollider>();
    }


    /// <summary>
    /// Works as a toggle: a second call closes the panel. Opening first copies the object's current
    /// local transform into poly, so the panel starts from where the object really is. It then
    /// opens the OperationModel panel with poly cast to its concrete class.
    /// </summary>
    public void Select()
    {
        if (selected == true)
        {
            selected = false;
            ViewHelper.Close();
        }
        else
        {
            selected = true;
            //解决进栈是脏数据。
            poly.Position = model.transform.localPosition;
            poly.Rotation = model.transform.localEulerAngles;
            poly.Scale = model.transform.localScale;
            // Only the shape types listed here open a panel. For lofting types the flag is still
            // set, but no panel opens.
            switch (poly.Type)
            {
                case (int)PolygonType.Custom:
                    ViewHelper.Open(this, "OperationModel", poly);
                    break;
                case (int)PolygonType.Cube:
                    ViewHelper.Open(this, "OperationModel", poly as ProCube);
                    break;
                case (int)PolygonType.Stair:
                    ViewHelper.Open(this, "OperationModel", poly as ProStair);
                    break;
                case (int)PolygonType.Prism:
                    ViewHelper.Open(this, "OperationModel", poly as ProPrism);
                    break;
                case (int)PolygonType.Plylinder:
                    ViewHelper.Open(this, "OperationModel", poly as ProCylinder);
                    break;
                case (int)PolygonType.Pipe:
                    ViewHelper.Open(this, "OperationModel", poly as ProPipe);
                    break;
                case (int)PolygonType.Cone:
                    ViewHelper.Open(this, "OperationModel", poly as ProCone);
                    break;
                case (int)PolygonType.Arch:
                    ViewHelper.Open(this, "OperationModel", poly as ProArch);
                    break;
                case (int)PolygonType.Icosphere:
                    ViewHelper.Open(this, "OperationModel", poly as ProIcosphere);
                    break;
                case (int)PolygonType.Torus:
                    ViewHelper.Open(this, "OperationModel", poly as ProTorus);
                    break;
            }


        }
    }
    /// <summary>
    /// Clears the flag without closing the panel, so the next Select opens the panel rather than
    /// closing it.
    /// </summary>
    public void UnSelect()
    {
        selected = false;
    }

    /// <summary>
    /// Rebuilds a custom shape from the stored PolyMesh. Its vertices, triangles, tangents and UVs
    /// are copied into a new Unity mesh on a temporary object. pb_MeshImporter turns that object
    /// into a pb_Object, and ChangeModel then swaps it in.
    /// </summary>
    public void CreatCustom(LowPoly pro)
    {
        GameObject go = new GameObject("buildObj", typeof(MeshFilter), typeof(MeshRenderer));
        MeshFilter mf = go.GetComponent<MeshFilter>();
        List<Vector3> verList = new List<Vector3>();
        List<int> triangleslist = new List<int>();
        List<Vector4> tangentslist = new List<Vector4>();
        List<Vector2> UVslist = new List<Vector2>();
        foreach (IVector3 v in pro.PolyMesh.Vertices)
        {
            verList.Add(v);
        }
        foreach (int i in pro.PolyMesh.Triangles)
        {
            triangleslist.Add(i);
        }
        foreach (IVector4 iv4 in pro.PolyMesh.Tangents)
        {

            tangentslist.Add(iv4);
        }
        foreach (IVector2 iv2 in pro.PolyMesh.UVs)
        {
            UVslist.Add(iv2);
        }
        mf.mesh = new Mesh();
        // Vertices are assigned before triangles, because Unity checks triangle indices against
        // the current vertex count.
        mf.mesh.vertices = verList.ToArray();
        mf.mesh.triangles = triangleslist.ToArray();
        mf.mesh.tangents = tangentslist.ToArray();
        mf.mesh.uv = UVslist.ToArray();
        pb_Object pb = go.AddComponent<pb_Object>();
        pb_MeshImporter imp = new pb_MeshImporter(pb);
        imp.Import(go);
        // ToMesh and Refresh rebuild the Unity mesh from the imported pb_Object data before the
        // swap.
        pb.ToMesh();
        pb.Refresh(RefreshMask.All);


        ChangeModel(pb);

    }

    /// <summary>
    /// Size is (Length, Height, Width) on x, y and z. The pivot is moved by ObjPivot, then ToMesh
    /// and Refresh rebuild the mesh before the swap.
    /// </summary>
    public void CreatCube(ProCube pro)
    {
        pb_Object pb = pb_ShapeGenerator.CubeGenerator(new Vector3(pro.Length, pro.Height, pro.Width));
        ObjPivot.SetObjPivotOnDownCenter(pb.gameObject);
        pb.ToMesh();
        pb.Refresh(RefreshMask.All);
        ChangeModel(pb);


    }
    /// <summary>
    /// An Angle of exactly 0 builds a straight stair whose size is (Width, Height, Radius). Any
    /// other angle builds a curved stair from the same values passed one by one. Unlike the cube,
    /// there is no pivot change, ToMesh or Refresh before the swap.
    /// </summary>
    public void CreatStair(ProStair pro)
    {
        pb_Object pb;
        if (pro.Angle == 0f)
            pb = pb_ShapeGenerator.StairGenerator(new Vector3(pro.Width, pro.Height, pro.Radius), pro.Steps, pro.BuildSides);
        else
            pb = pb_ShapeGenerator.CurvedStairGenerator(pro.Width, pro.Height, pro.Radius, pro.Angle, pro.Steps, pro.BuildSides);
        ChangeModel(pb);

    }
    public void CreatPrism(ProPrism pro)
    {
        pb_Object pb = pb_ShapeGenerator.PrismGenerator(new Vector3(pro.Length, pro.Height, pro.Width));
        ChangeModel(pb);
    }
    public void CreatCylinder(ProCylinder pro)
    {
        // The generator's last two arguments are fixed at 0 and -1 here, so only Subdiv, Radius
        // and Height come from the data.
        pb_Object pb = pb_ShapeGenerator.CylinderGenerator(pro.Subdiv, pro.Radius, pro.Height, 0, -1);
        ChangeModel(pb);
    }
    public void CreatPipe(ProPipe pro)
    {
        pb_Object pb = pb_ShapeGenerator.PipeGenerator(pro.Radius, pro.Height, pro.Thickness, pro.Subdiv, 0);
        ChangeModel(pb);
    }
    public void CreatCone(ProCone pro)
    {
        pb_Object pb = pb_ShapeGenerator.ConeGenerator(pro.Radius, pro.Height, pro.Subdiv);
        ChangeModel(pb);
    }
    public void CreatArch(ProArch pro)
    {
        // All five boolean options of the arch generator are passed as true.
        pb_Object pb = pb_ShapeGenerator.ArchGenerator(pro.Angle, pro.Radius, pro.Width, pro.Thickness, pro.Subdiv, true, true, true, true, true);
        ChangeModel(pb);
    }
    public void CreatIcosphere(ProIcosphere pro)
    {
        // Subdiv is passed as the generator's subdivision count, and the pivot is moved like the
        // cube's before the swap.
        pb_Object pb = pb_ShapeGenerator.IcosahedronGenerator(pro.Radius, pro.Subdiv);
        ObjPivot.SetObjPivotOnDownCenter(pb.gameObject);
        ChangeModel(pb);
    }
    /// <summary>
    /// Takes all seven torus values from pro. Every torus setter ends here, either directly or
    /// through CreatePoly.
    /// </summary>
    public void CreatTorus(ProTorus pro)
    {
        pb_Object pb = pb_ShapeGenerator.TorusGenerator(pro.InRows, pro.InColumns, pro.Radius, pro.Thickness, pro.InSmooth, pro.InHorizontalCircumference, pro.InVerticalCircumference);
        ObjPivot.SetObjPivotOnDownCenter(pb.gameObject);
        ChangeModel(pb);
    }


    #region 可变参数房间模型
    /// <summary>
    /// Rebuilds from poly.Type. Custom has no case here, so setters for it rely on their own calls
    /// or change nothing visible.
    /// </summary>
    public void CreatePoly()
    {
        switch (poly.Type)
        {
            case (int)PolygonType.Cube:
                CreatCube(poly as ProCube);
                break;
            case (int)PolygonType.Stair:
                CreatStair(poly as ProStair);
                break;
            case (int)PolygonType.Prism:
                CreatPrism(poly as ProPrism);
                break;
            case (int)PolygonType.Plylinder:
                CreatCylinder(poly as ProCylinder);
                break;
            case (int)PolygonType.Pipe:
                CreatPipe(poly as ProPipe);
                break;
            case (int)PolygonType.Cone:
                CreatCone(poly as ProCone);
                break;
            case (int)PolygonType.Arch:
                CreatArch(poly as ProArch);
                break;
            case (int)PolygonType.Icosphere:
                CreatIcosphere(poly as ProIcosphere);
                break;
            case (int)PolygonType.Torus:
                CreatTorus(poly as ProTorus);
                break;
            // Every lofting type goes through UpdateLoft. It refills child meshes and keeps model,
            // so these rebuilds do not replace the object.
            case (int)PolygonType.LoftBase8000:
            case (int)PolygonType.LoftingRect:
            case (int)PolygonType.LoftingTemplet1:
            case (int)PolygonType.LoftingTemplet2:
            case (int)PolygonType.LoftingTemplet3:
            case (int)PolygonType.LoftingTemplet4:
            case (int)PolygonType.LoftingTemplet5:
            case (int)PolygonType.LoftingTempletCuston:
                UpdateLoft();
                break;
            // Any type not listed above falls through and nothing is rebuilt.
            default:
                break;
        }
    }

	/// <summary>
	/// Restores a lofting shape from saved data. Each PolyMesh vertex becomes one 2D track point,
	/// the walls are built, and the colliders on model's direct children are then removed. The
	/// switch fills the Track of the parameter, but UpdateLoft reads the field poly, so the loaded
	/// track only shows when both are the same object.
	/// </summary>
	public void LoadLofting(LowPoly poly){
		switch(poly.Type){
			case (int)PolygonType.LoftBase8000:
				(poly as LoftingBase).Track=new List<IVector2>();
				// The list is rebuilt from scratch on each load. Each IVector3 is cast to
				// IVector2, and that cast decides which coordinates are kept.
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingBase).Track.Add((IVector2)iv);
				}
			break;
			case (int)PolygonType.LoftingRect:
				(poly as LoftingRect).Track=new List<IVector2>();
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingRect).Track.Add((IVector2)iv);
				}
				break;
			case (int)PolygonType.LoftingTemplet1:
				(poly as LoftingTemplet1).Track=new List<IVector2>();
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingTemplet1).Track.Add((IVector2)iv);
				}
				break;
			case (int)PolygonType.LoftingTemplet2:
				(poly as LoftingTemplet2).Track=new List<IVector2>();
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingTemplet2).Track.Add((IVector2)iv);
				}
				break;
			case (int)PolygonType.LoftingTemplet3:
				(poly as LoftingTemplet3).Track=new List<IVector2>();
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingTemplet3).Track.Add((IVector2)iv);
				}
				break;
			case (int)PolygonType.LoftingTemplet4:
				(poly as LoftingTemplet4).Track=new List<IVector2>();
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingTemplet4).Track.Add((IVector2)iv);
				}
				break;
			case (int)PolygonType.LoftingTemplet5:
				(poly as LoftingTemplet5).Track=new List<IVector2>();
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingTemplet5).Track.Add((IVector2)iv);
				}
				break;
			case (int)PolygonType.LoftingTempletCuston:
				(poly as LoftingTempletCuston).Track=new List<IVector2>();
				foreach(IVector3 iv in poly.PolyMesh.Vertices){
					(poly as LoftingTempletCuston).Track.Add((IVector2)iv);
				}
				break;
		}
		// The walls are built before their colliders are stripped, because on first use the wall
		// children and their MeshColliders are created inside this call.
		UpdateLoft();
		// Only direct children are visited, not deeper descendants.
		foreach(Transform trf in model.transform){
			Object.DestroyImmediate(trf.gameObject.GetComponent<MeshCollider>());
		}


	}

    /// <summary>
    /// Shared rebuild step for all lofting types. It fetches the profile and track, shifts every
    /// track point by the current model's position as a 2D vector, and then picks a builder by
    /// type.
    /// </summary>
    internal void UpdateLoft()
    {
        List<Vector2> profile = new List<Vector2>();
        List<IVector2> track = new List<IVector2>();
        List<Vector2> cTrack = new List<Vector2>();
        GetProfile(ref profile, ref track);
        Vector2 modelPos = Helper.Vec3ToVec2(Singleton<BuiderModelManager>.Instance.currentModel.model.transform.position);
        foreach (IVector2 iv2 in track)
        {
            // The stored Track is left unchanged, since the shifted points go into a new list.
            // Example: track point (2, 3) with a 2D model position of (10, 5) becomes (12, 8).
            cTrack.Add(iv2 + modelPos);
        }
        // Relies on every lofting type other than LoftBase8000 having a larger value in
        // PolygonType. Those types sweep a profile, while LoftBase8000 extrudes the track down
        // from FloorHeight by OnceHeight.
        if (poly.Type > (int)PolygonType.LoftBase8000)
            Lofting(profile, cTrack);
        else
            LoftingBase(cTrack, HousePlanHelper.FloorHeight);
    }
    /// <summary>
    /// Fills both out values by type. LoftBase8000 gets an empty profile, since it has no
    /// cross-section. A type not listed leaves both lists as the caller passed them. The track
    /// handed back is the stored Track list itself, not a copy, which is why callers copy it before
    /// changing points.
    /// </summary>
    private void GetProfile(ref List<Vector2> profile, ref List<IVector2> track)
    {
        switch (poly.Type)
        {
            case (int)PolygonType.LoftBase8000:
                profile = new List<Vector2>();
                track = (poly as LoftingBase).Track;
                break;
            case (int)PolygonType.LoftingRect:
                profile = GeometryCreater.CreatRect((LoftingRect)poly);
                track = (poly as LoftingRect).Track;
                break;
            case (int)PolygonType.LoftingTemplet1:
                profile = GeometryCreater.CreatTemplet1((LoftingTemplet1)poly);
                track = (poly as LoftingTemplet1).Track;
                break;
            case (int)PolygonType.LoftingTemplet2:
                profile = GeometryCreater.CreatTemplet2((LoftingTemplet2)poly);
                track = (poly as LoftingTemplet2).Track;
                break;
            case (int)PolygonType.LoftingTemplet3:
                profile = GeometryCreater.CreatTemplet3((LoftingTemplet3)poly);
                track = (poly as LoftingTemplet3).Track;
                break;
            case (int)PolygonType.LoftingTemplet4:
                profile = GeometryCreater.CreatTemplet4((LoftingTemplet4)poly);
                track = (poly as LoftingTemplet4).Track;
                break;
            case (int)PolygonType.LoftingTemplet5:
                profile = GeometryCreater.CreatTemplet5((LoftingTemplet5)poly);
                track = (poly as LoftingTemplet5).Track;
                break;
            case (int)PolygonType.LoftingTempletCuston:
                profile = GeometryCreater.CreateCustonTemplet((LoftingTempletCuston)poly);
                track = (poly as LoftingTempletCuston).Track;
                break;
        }
    }
    /// <summary>
    /// Makes one ring of 3D points per profile point by sweeping that point along the track at
    /// FloorHeight. LoftingMesh then joins each ring to the next, so a profile of n points gives n
    /// walls.
    /// </summary>
    public void Lofting(List<Vector2> profile, List<Vector2> track)
    {
        List<List<Vector3>> verLists = new List<List<Vector3>>();
        foreach (Vector2 v2 in profile)
        {
            verLists.Add(GeometryCreater.LoftingVerTrack(v2, track, HousePlanHelper.FloorHeight));
        }
        LoftingMesh(verLists);
    }

    /// <summary>
    /// Builds a closed band with a bottom cap. The top ring is at floorheight and the bottom ring
    /// is OnceHeight lower, with side quads between them and a triangulated cap on the bottom ring.
    /// The wall child and its mesh are created on the first call only; later calls clear and refill
    /// the same mesh.
    /// </summary>
    public void LoftingBase(List<Vector2> track, float floorheight)
    {

        if (meshs == null)
        {
            meshs = new Mesh[1];
            GameObject go = new GameObject("0", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            go.transform.parent = model.transform;
            Material mat = new Material(Singleton<BuiderModelManager>.Instance.wallMat);
            mat.color = Color.white;
            go.GetComponent<MeshRenderer>().material = mat;
            // MeshFilter.mesh gives an instance owned by this object; it is kept so later calls
            // can refill it.
            meshs[0] = go.GetComponent<MeshFilter>().mesh;
        }
        Mesh mesh = meshs[0];
        // Cleared before new data is set, so old triangles never point past the new vertex count.
        mesh.Clear();
        float height = (poly as LoftingBase).OnceHeight;
        List<Vector3> verList = new List<Vector3>();
        List<Vector3> verList1 = new List<Vector3>();
        foreach (Vector2 v in track)
        {
            verList.Add(new Vector3(v.x, floorheight, v.y));
            verList1.Add(new Vector3(v.x, floorheight - height, v.y));
        }
        // vers holds the top ring at 0 to n-1 and the bottom ring at n to 2n-1, where n is the
        // track length.
        List<Vector3> vers = new List<Vector3>();
        List<int> triangles = new List<int>();
        vers.AddRange(verList);
        vers.AddRange(verList1);
        // Each step builds the quad between top i, top i+1, bottom i+1 and bottom i as two
        // triangles. The wrap test only matters on the last step. With n = 4 and i = 3, (3+4+1) %
        // 8 is 0, so the bottom index wraps to 4, giving (3, 7, 4) and (3, 4, 0).
        for (int i = 0, j = vers.Count / 2; i < j; i++)
        {
            triangles.Add(i);
            triangles.Add(i + j);
            triangles.Add((i + j + 1) % (j * 2) == 0 ? j : (i + j + 1) % (j * 2));
            triangles.Add(i);
            triangles.Add((i + j + 1) % (j * 2) == 0 ? j : (i + j + 1) % (j * 2));
            triangles.Add((i + 1) % j);
        }
        // Reversed in place only after both rings are built, so ring order is unaffected. The list
        // is the copy UpdateLoft made, not the stored Track.
        track.Reverse();
        int[] TrackTriangles = WELDAREX.Extand.MeshTriangles.Instance.AntiTrianglesList(track.ToArray());
        foreach (int x in TrackTriangles)
        {
            // Cap indices count along the track, so n is added to make them address the bottom
            // ring.
            triangles.Add(x + vers.Count / 2);
        }
        // UVs are computed once from the bottom ring. The top ring reuses them shifted by 1 in u
        // and takes the first half of the array, matching the order of vers.
        Vector2[] UVs1 = MyMesh.PloygonUV(verList1.ToArray());
        Vector2[] UVs2 = new Vector2[UVs1.Length * 2];
        for (int i = 0, j = UVs1.Length; i < j; i++)
        {
            UVs2[i] = UVs1[i] + new Vector2(1, 0);
            UVs2[i + j] = UVs1[i];
        }
        mesh.vertices = vers.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = UVs2;
        mesh.RecalculateNormals();
        // Assumes child 0 of model is the wall object made above.
        UpdateCollider(model.transform.GetChild(0));

    }

    /// <summary>
    /// 输出多个带顶底面的墙
    /// </summary>
    /// <param name="verLists">verLists.Count 为墙数</param>
    public void LoftingMesh(List<List<Vector3>> verLists)
    {
        GameObject go;
        Mesh mesh;
        List<Vector3> vers = new List<Vector3>();
        List<int> triangles = new List<int>();
        Vector2[] uvs;
        // Children and meshes are made only while meshs is null, so the array keeps the wall count
        // of that first call. A later call with more lists would index past it.
        if (meshs == null)
        {
            meshs = new Mesh[verLists.Count];
            for (int i = 0, j = verLists.Count; i < j; i++)
            {
                go = new GameObject(i.ToString(), typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));

                go.transform.parent = model.transform;
                Material mat = new Material(Singleton<BuiderModelManager>.Instance.wallMat);
                mat.color = Color.white;
                go.GetComponent<MeshRenderer>().material = mat;
                meshs[i] = go.GetComponent<MeshFilter>().mesh;
            }

        }
        // Wall i joins ring i to ring i+1, and the last wall joins back to ring 0, closing the
        // profile. With a single ring, that ring is joined to itself. The index math assumes both
        // rings have the same point count.
        for (int i = 0, j = verLists.Count; i < j; i++)
        {
            mesh = meshs[i];
            mesh.Clear(true);
            vers.Clear();
            triangles.Clear();
            uvs = new Vector2[(verLists[i].Count + 1) * 2];
            vers.AddRange(verLists[i]);
            // Each ring's first point is added again so the strip closes around the track. Ring A
            // fills 0 to d, and ring B fills d+1 to 2d+1.
            vers.Add(verLists[i][0]);
            vers.AddRange(verLists[(i + 1) % j]);
            vers.Add(verLists[(i + 1) % j][0]);
            // Each step adds the quad between A[c], A[c+1], B[c+1] and B[c]. Example with d = 4: B
            // starts at 5, and c = 3 gives (3, 4, 9) and (3, 9, 8), where 4 and 9 are the repeated
            // first points.
            for (int c = 0, d = verLists[i].Count; c < d; c++)
            {
                triangles.Add(c);
                triangles.Add(c + 1);
                triangles.Add(c + 2 + d);
                triangles.Add(c);
                triangles.Add(c + 2 + d);
                triangles.Add(c + 1 + d);
            }
            // u is 0 on ring A and 1 on ring B. v counts track points, so the texture spans one
            // unit per track segment.
            for (int c = 0, d = verLists[i].Count + 1; c < d; c++)
            {
                uvs[c] = new Vector2(0, c);
                uvs[c + d] = new Vector2(1, c);
            }

            mesh.vertices = vers.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.uv = uvs;
            mesh.RecalculateNormals();
            // Assumes child i of model is the wall created for index i.
            UpdateCollider(model.transform.GetChild(i));
        }

    }
    /// <summary>
    /// Builds one UV per vertex of verLists. Each ring's u value comes from a running sum over the
    /// profile: the change in x + y is added on odd steps and subtracted on even ones. Example:
    /// profile (0,0), (1,0), (1,2) gives 0, then 1, then 1 - 2 = -1.
    /// </summary>
    private List<Vector2> CalculateUV(List<List<Vector3>> verLists, List<Vector2> profile)
    {

        List<float> UVX = new List<float>();
        List<Vector2> newUVs = new List<Vector2>();
        UVX.Add(0);
        float lastX = 0;

        for (int i = 1, j = profile.Count; i < j; i++)
        {
            if (i % 2 == 0)
            {
                lastX -= profile[i].x + profile[i].y - profile[i - 1].x - profile[i - 1].y;
            }
            else
            {
                lastX = profile[i].x + profile[i].y - profile[i - 1].x - profile[i - 1].y + lastX;

            }
            UVX.Add(lastX);
        }

        // Needs at least as many profile points as rings, because UVX is read at the ring index. v
        // is the length of the segment ending at each vertex, with 0 for a ring's first vertex; it
        // is not a running total.
        for (int i = 0, j = verLists.Count; i < j; i++)
        {
            lastX = 0;
            Vector2 lastV2 = Helper.Vec3ToVec2(verLists[i][0]);
            newUVs.Add(new Vector2(UVX[i], lastX));
            for (int a = 1, b = verLists[i].Count; a < b; a++)
            {
                lastX = (Helper.Vec3ToVec2(verLists[i][a]) - lastV2).magnitude;
                lastV2 = Helper.Vec3ToVec2(verLists[i][a]);
                newUVs.Add(new Vector2(UVX[i], lastX));
            }
        }
        return newUVs;
    }
    /// <summary>
    /// Builds a single mesh from all rings stacked in one vertex list and loads it into model
    /// through pb_MeshImporter. This differs from LoftingMesh, which writes separate child meshes.
    /// Every ring must have the same count as the first, and uvs must have one entry per vertex.
    /// </summary>
    public void UpdateLoftingMesh(List<List<Vector3>> verLists, List<Vector2> uvs)
    {
        List<Vector3> vers = new List<Vector3>();
        List<int> triangles = new List<int>();
        int verCount = verLists[0].Count;
        foreach (List<Vector3> vl in verLists)
        {
            vers.AddRange(vl);
        }
        MeshFilter mf = model.gameObject.GetComponent<MeshFilter>();
        // Each vertex i starts a quad toward the next ring, and % j wraps the last ring onto the
        // first. A ring's last vertex joins back to that ring's first. Example with rings of 3 and
        // j = 6: i = 2 gives (2, 0, 3) and (2, 3, 5), and i = 5 gives (5, 3, 0) and (5, 0, 2).
        for (int i = 0, j = vers.Count; i < j; i++)
        {
            if ((i + 1) % verCount == 0)
            {
                triangles.Add(i);
                triangles.Add(i - (verCount - 1));
                triangles.Add((i + 1) % j);
                triangles.Add(i);
                triangles.Add((i + 1) % j);
                triangles.Add((i + verCount) % j);
            }
            else
            {
                triangles.Add(i);
                triangles.Add(i + 1);
                triangles.Add((i + 1 + verCount) % j);
                triangles.Add(i);
                triangles.Add((i + 1 + verCount) % j);
                triangles.Add((i + verCount) % j);
            }


        }
        Mesh mesh = new Mesh();
        mesh.vertices = vers.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = uvs.ToArray();
        mf.mesh = mesh;
        // The new mesh is set on the MeshFilter before the import. The collider is updated last,
        // so it receives the rebuilt mesh.
        pb_MeshImporter imp = new pb_MeshImporter(model);
        imp.Import(model.gameObject);
        model.ToMesh();
        model.Refresh(RefreshMask.All);
        UpdateCollider();
    }

    /// <summary>
    /// 当前轮廓材料相关灯光，生成
    /// </summary>
    /// <param name="index">当前闭合多边形的第n个点</param>
    private void AddLights(int index)
    {
        // Works out the profile and the shifted track the same way UpdateLoft does, so the lights
        // follow the current poly values.
        GameObject Mlight = Resources.Load<GameObject>("LightsWith/AreaLight/AreaLight");
        // index must be a valid profile index and also a valid child of model. The lights for that
        // edge go under that wall child.
        Transform lightParent = model.transform.GetChild(index);
        Vector2 modelPos = Helper.Vec3ToVec2(Singleton<BuiderModelManager>.Instance.currentModel.model.transform.position);
        List<Vector2> profile = new List<Vector2>();
        List<IVector2> track = new List<IVector2>();
        List<Vector2> cTrack = new List<Vector2>();
        GetProfile(ref profile, ref track);
        foreach (IVector2 iv2 in track)
        {
            cTrack.Add(iv2 + modelPos);
        }
        List<List<Vector3>> vertexlists = new List<List<Vector3>>();
        // Two rings are built: one for the edge's own profile point and one for the next point,
        // wrapping to point 0 after the last.
        vertexlists.Add(GeometryCreater.LoftingVerTrack(profile[index], cTrack, HousePlanHelper.FloorHeight));
        vertexlists.Add(GeometryCreater.LoftingVerTrack(profile[(index + 1) % profile.Count], cTrack, HousePlanHelper.FloorHeight));
        // One light is created per track point and parented under the wall child for this profile
        // edge. Each edge's lights are added after those of the edges before it, so every edge
        // keeps its own.
        int first = lights == null ? 0 : lights.Length;
        // Array.Resize also accepts a null array and makes a new one. Example: with 6 lights
        // already made and a 4-point track, the array grows to 10 and this edge fills slots 6 to
        // 9.
        System.Array.Resize(ref lights, first + cTrack.Count);
        for (int i = 0, j = cTrack.Count; i < j; i++)
        {
            // Created at the origin with a -90° turn about x; the real position is set in the next
            // loop.
            lights[first + i] = Object.Instantiate(Mlight, Vector3.zero, Quaternion.Euler(new Vector3(-90, 0, 0))) as GameObject;
            lights[first + i].layer = GlobalValue.layerToGoods;
            lights[first + i].transform.parent = lightParent;
        }

        for (int i = 0, j = cTrack.Count; i < j; i++)
        {
            // Each light spans from ring A point i to ring B point i+1, wrapping to 0 at the end,
            // which is the diagonal of one wall quad. MyMathf.AreaLight turns that line into a
            // size and a position.
            MyVector2<Vector3> profileLine = new MyVector2<Vector3>(vertexlists[0][i], vertexlists[1][(i + 1) % j]);
            Vector3 size = new Vector3();
            Vector3 position = new Vector3();
            MyMathf.AreaLight(profileLine, ref size, ref position);
            AreaLight light = lights[first + i].GetComponent<AreaLight>();
            // Set as a world position after parenting, so the parent's transform does not shift
            // it.
            lights[first + i].transform.position = position;
            light.m_Size = size;
        }


    }

    /// <summary>
    /// Chooses which profile edges get lights. It rebuilds the profile points for the type and
    /// clears lightIndex. It records edge i when the edge runs toward larger x and either end has a
    /// smaller y than its outer neighbour. Types without a case return with lightIndex null.
    /// </summary>
    public void UpdateLowPolyLightsValue()
    {
        List<Vector2> points = null;
        lightIndex = null;
        switch (poly.Type)
        {
            case (int)PolygonType.LoftingRect:
                points = GeometryCreater.CreatRect((LoftingRect)poly);
                break;
            case (int)PolygonType.LoftingTemplet1:
                points = GeometryCreater.CreatTemplet1((LoftingTemplet1)poly);
                break;
            case (int)PolygonType.LoftingTemplet2:
                points = GeometryCreater.CreatTemplet2((LoftingTemplet2)poly);
                break;
            case (int)PolygonType.LoftingTemplet3:
                points = GeometryCreater.CreatTemplet3((LoftingTemplet3)poly);
                break;
            case (int)PolygonType.LoftingTemplet4:
                points = GeometryCreater.CreatTemplet4((LoftingTemplet4)poly);
                break;
            case (int)PolygonType.LoftingTemplet5:
                points = GeometryCreater.CreatTemplet5((LoftingTemplet5)poly);
                break;
            case (int)PolygonType.LoftingTempletCuston:
                // Points come from PolyMesh.Tangents as (X, -Y). A tangent with nonzero W makes
                // the tangent after it be skipped, unless that one also has nonzero W. Example: W
                // set only on entry 3 drops entry 4.
                List<IVector4> Tangents = (poly as LoftingTempletCuston).PolyMesh.Tangents;
                int num = -1;
                points = new List<Vector2>();
                for (int i = 0, j = Tangents.Count; i < j; i++)
                {
                    Vector2 v;
                    v = new Vector2();
                    if (Tangents[i].W != 0)
                    {
                        num = i + 1;
                    }
                    if (i != num)
                    {
                        v.x = Tangents[i].X;
                        v.y = -Tangents[i].Y;
                        points.Add(v);
                    }
                }
                break;
        }
        if (points == null)
        {
            return;
        }
        // Four or fewer points leave lightIndex null. Each test reads points i-1 to i+2, so with 6
        // points only i = 2 and 3 are tested.
        if (points.Count > 4)
        {
            for (int i = 2, j = points.Count; i < j - 2; i++)//去除开头，去除最后一个，从第三个开始。--去除地面
            {
                Vector2 cur = points[i];
                Vector2 next = points[i + 1];
                Vector2 lastOne = points[i - 1];
                Vector2 nextOne = points[i + 2];
                // A negative difference means the edge from i to i+1 heads toward larger x; an
                // edge with equal x is never picked.
                if (cur.x - next.x < 0)
                {
                    if (cur.y < lastOne.y || next.y < nextOne.y)
                    {
                        if (lightIndex == null)
                        {
                            lightIndex = new List<int>();
                        }
                        lightIndex.Add(i);
                    }
                }
            }
            // LoftingTemplet2 always gets edge 0 as well, added after the tested edges, but only
            // when it has more than four points.
            if (poly.Type == (int)PolygonType.LoftingTemplet2)
            {
                if (lightIndex == null)
                {
                    lightIndex = new List<int>();
                }
                lightIndex.Add(0);
            }
        }
    }
    /// <summary>
    /// Adds lights for each stored edge.
    /// </summary>
    public void OpenLights()
    {

        if (lightIndex == null)
        {
            return;
        }

        // AddLights appends, so calling this again without CloseLights adds a second set on top of
        // the first.
        for (int i = 0; i < lightIndex.Count; i++)
        {
            AddLights(lightIndex[i]);
        }
    }


    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, but lights is set to null at once.
    /// IsLightOpened therefore turns false immediately, and the next OpenLights starts a fresh
    /// array.
    /// </summary>
    public void CloseLights()
    {
		if (lights == null) {
			return;
		}
		for (int i = 0, j = lights.Length; i < j; i++) {
			GameObject.Destroy (lights [i]);
		}
		lights = null;
	}
    public bool IsLightOpened
    {
        get
        {
            if (lights == null)
            {
                return false;
            }
            return true;
        }

    }
    #endregion



    /// <summary>
    /// Points model's collider at the mesh from its MeshFilter, which is called after
    /// UpdateLoftingMesh loads a new mesh. MeshFilter.mesh returns the object's own instance.
    /// </summary>
    private void UpdateCollider()
    {
        if (model.gameObject != null)
        {
            Mesh mesh = model.gameObject.GetComponent<MeshFilter>().mesh;
            model.gameObject.GetComponent<MeshCollider>().sharedMesh = mesh;

        }
    }
    /// <summary>
    /// Reads sharedMesh, so no instance is made, and assigns it only when the collider points
    /// elsewhere. A child without a MeshCollider, such as one after LoadLofting, is left as it is.
    /// </summary>
    private void UpdateCollider(Transform trf)
    {
        Mesh mesh = trf.gameObject.GetComponent<MeshFilter>().sharedMesh;
        MeshCollider mc = trf.gameObject.GetComponent<MeshCollider>();
        if (mc != null && mc.sharedMesh != mesh)
        {

            mc.sharedMesh = mesh;
        }
    }

    /// <summary>
    /// Pattern shared by the shape setters: store the value in the typed data, rebuild through
    /// CreatePoly, force the goods layer, and pass model to ModelEditor. That last step is needed
    /// because ChangeModel has replaced model with a new object. A type not in the switch keeps its
    /// data but is still rebuilt.
    /// </summary>
    [ActionName("Length")]
    public void Length(float value)
    {
        switch (poly.Type)
        {
            case (int)PolygonType.Cube:
                (poly as ProCube).Length = value;
                break;
            case (int)PolygonType.Prism:
                (poly as ProPrism).Length = value;
                break;
        }
        CreatePoly();
        // Set after the rebuild, because ChangeModel copies the old object's layer onto the new
        // one.
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("Width")]
    [UIRange(0f, 2f)]
    public void Width(float value)
    {
        // The UIRange attributes give the panel a 0 to 2 range; nothing in this method clamps
        // value.
        switch (poly.Type)
        {
            case (int)PolygonType.Cube:
                (poly as ProCube).Width = value;
                break;
            case (int)PolygonType.Stair:
                (poly as ProStair).Width = value;
                break;
            case (int)PolygonType.Prism:
                (poly as ProPrism).Width = value;
                break;
            case (int)PolygonType.Arch:
                (poly as ProArch).Width = value;
                break;

        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [UIRange(0f, 2f)]
    [ActionName("Height")]
    public void Height(float value)
    {
        // Arch, icosphere and torus have no height case, so they are rebuilt with their data
        // unchanged.
        switch (poly.Type)
        {
            case (int)PolygonType.Cube:
                (poly as ProCube).Height = value;
                break;
            case (int)PolygonType.Stair:
                (poly as ProStair).Height = value;
                break;
            case (int)PolygonType.Prism:
                (poly as ProPrism).Height = value;
                break;
            case (int)PolygonType.Plylinder:
                (poly as ProCylinder).Height = value;
                break;
            case (int)PolygonType.Pipe:
                (poly as ProPipe).Height = value;
                break;
            case (int)PolygonType.Cone:
                (poly as ProCone).Height = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("Angle")]
    public void Angle(float value)
    {

        // For a stair, moving Angle to or away from exactly 0 switches CreatStair between the
        // straight and curved generators.
        switch (poly.Type)
        {
            case (int)PolygonType.Stair:
                (poly as ProStair).Angle = value;
                break;
            case (int)PolygonType.Arch:
                (poly as ProArch).Angle = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("Radius")]
    public void Radius(float value)
    {
        // For a stair, Radius is the third size value of the straight form and the radius of the
        // curved form.
        switch (poly.Type)
        {
            case (int)PolygonType.Stair:
                (poly as ProStair).Radius = value;
                break;
            case (int)PolygonType.Plylinder:
                (poly as ProCylinder).Radius = value;
                break;
            case (int)PolygonType.Pipe:
                (poly as ProPipe).Radius = value;
                break;
            case (int)PolygonType.Cone:
                (poly as ProCone).Radius = value;
                break;
            case (int)PolygonType.Arch:
                (poly as ProArch).Radius = value;
                break;
            case (int)PolygonType.Icosphere:
                (poly as ProIcosphere).Radius = value;
                break;
            case (int)PolygonType.Torus:
                (poly as ProTorus).Radius = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("Thickness")]
    public void Thickness(float value)
    {
        switch (poly.Type)
        {
            case (int)PolygonType.Pipe:
                (poly as ProPipe).Thickness = value;
                break;
            case (int)PolygonType.Arch:
                (poly as ProArch).Thickness = value;
                break;
            case (int)PolygonType.Torus:
                (poly as ProTorus).Thickness = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("Subdiv")]
    public void Subdiv(float value)
    {
        // The float from the panel is truncated toward zero, so 5.9 becomes 5.
        switch (poly.Type)
        {
            case (int)PolygonType.Plylinder:
                (poly as ProCylinder).Subdiv = (int)value;
                break;
            case (int)PolygonType.Pipe:
                (poly as ProPipe).Subdiv = (int)value;
                break;
            case (int)PolygonType.Cone:
                (poly as ProCone).Subdiv = (int)value;
                break;
            case (int)PolygonType.Arch:
                (poly as ProArch).Subdiv = (int)value;
                break;
            case (int)PolygonType.Icosphere:
                (poly as ProIcosphere).Subdiv = (int)value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [UIRange(0f, 360f)]
    [ActionName("InHorizontalCircumference")]
    public void InHorizontalCircumference(float value)
    {
        (poly as ProTorus).InHorizontalCircumference = value;
        // Torus is rebuilt directly.
        CreatTorus(poly as ProTorus);
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [UIRange(0f, 360f)]
    [ActionName("InVerticalCircumference")]
    public void InVerticalCircumference(float value)
    {
        (poly as ProTorus).InVerticalCircumference = value;
        // Only valid when poly is a ProTorus. For any other type the cast gives null and the
        // assignment above throws before any rebuild.
        CreatTorus(poly as ProTorus);
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("Steps")]
    public void Steps(float value)
    {
        (poly as ProStair).Steps = (int)value;
        // Only valid for a ProStair. The count is truncated like Subdiv and passed straight to the
        // straight or curved generator.
        CreatStair(poly as ProStair);
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("InRows")]
    public void InRows(float value)
    {
        (poly as ProTorus).InRows = (int)value;
        // Truncated to int and passed straight to the torus generator; it needs a ProTorus like
        // the other In setters.
        CreatTorus(poly as ProTorus);
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("InColumns")]
    public void InColumns(float value)
    {
        (poly as ProTorus).InColumns = (int)value;
        CreatTorus(poly as ProTorus);
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("BuildSides")]
    public void BuildSides(bool onOff)
    {
        (poly as ProStair).BuildSides = onOff;
        // BuildSides reaches both the straight and the curved stair generator.
        CreatStair(poly as ProStair);
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }
    [ActionName("InSmooth")]
    public void InSmooth(bool onOff)
    {
        (poly as ProTorus).InSmooth = onOff;
        // Has the same torus-only precondition as the other In setters.
        CreatTorus(poly as ProTorus);
        model.gameObject.layer = GlobalValue.layerToGoods;
        GlobalValue._2DParent.GetComponent<ModelEditor>().SelectionPb(model);
    }

    [ActionName("Close")]
    public void Close()
    {
        // Clears the flag only and leaves the panel open; unlike Select, it does not call
        // ViewHelper.Close.
        UnSelect();
    }
    #region 可变参数房间模型按钮
    [UIRange(0f, 2f)]
    [ActionName("OnceHeight")]
    public void OnceHeight(float value)
    {
        // Lofting setters differ from the shape setters: CreatePoly goes through UpdateLoft, which
        // refills the child meshes and keeps model, so no reselection follows.
        // LoftingTempletCuston has no case here, so its OnceHeight is not written. For
        // LoftBase8000 this value is the drop between the two rings.
        switch (poly.Type)
        {
            case (int)PolygonType.LoftBase8000:
                (poly as LoftingBase).OnceHeight = value;
                break;
            case (int)PolygonType.LoftingRect:
                (poly as LoftingRect).OnceHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet1:
                (poly as LoftingTemplet1).OnceHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet2:
                (poly as LoftingTemplet2).OnceHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet3:
                (poly as LoftingTemplet3).OnceHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet4:
                (poly as LoftingTemplet4).OnceHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).OnceHeight = value;
                break;
        }
        // Area lights are not rebuilt here; they keep their old size and place until closed and
        // opened again.
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
    }
    [UIRange(0f, 2f)]
    [ActionName("SecondHeight")]
    public void SecondHeight(float value)
    {

        // Only templates 1 to 5 have a second height. GeometryCreater reads it when the profile is
        // remade during the rebuild.
        switch (poly.Type)
        {
            case (int)PolygonType.LoftingTemplet1:
                (poly as LoftingTemplet1).SecondHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet2:
                (poly as LoftingTemplet2).SecondHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet3:
                (poly as LoftingTemplet3).SecondHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet4:
                (poly as LoftingTemplet4).SecondHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).SecondHeight = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
    }
    [UIRange(0f, 2f)]
    [ActionName("OnceLength")]
    public void OnceLength(float value)
    {

        // LoftBase8000 has no length value; it is rebuilt from its track alone.
        switch (poly.Type)
        {
            case (int)PolygonType.LoftingRect:
                (poly as LoftingRect).OnceLength = value;
                break;
            case (int)PolygonType.LoftingTemplet1:
                (poly as LoftingTemplet1).OnceLength = value;
                break;
            case (int)PolygonType.LoftingTemplet2:
                (poly as LoftingTemplet2).OnceLength = value;
                break;
            case (int)PolygonType.LoftingTemplet3:
                (poly as LoftingTemplet3).OnceLength = value;
                break;
            case (int)PolygonType.LoftingTemplet4:
                (poly as LoftingTemplet4).OnceLength = value;
                break;
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).OnceLength = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
    }
    [UIRange(0f, 2f)]
    [ActionName("SecondLength")]
    public void SecondLength(float value)
    {

        switch (poly.Type)
        {
            case (int)PolygonType.LoftingTemplet1:
                (poly as LoftingTemplet1).SecondLength = value;
                break;
            case (int)PolygonType.LoftingTemplet2:
                (poly as LoftingTemplet2).SecondLength = value;
                break;
            case (int)PolygonType.LoftingTemplet3:
                (poly as LoftingTemplet3).SecondLength = value;
                break;
            case (int)PolygonType.LoftingTemplet4:
                (poly as LoftingTemplet4).SecondLength = value;
                break;
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).SecondLength = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
    }
    [UIRange(0f, 2f)]
    [ActionName("ThirdHeight")]
    public void ThirdHeight(float value)
    {

        // Only templates 3 to 5 carry third values. Other lofting types are rebuilt unchanged.
        switch (poly.Type)
        {
            case (int)PolygonType.LoftingTemplet3:
                (poly as LoftingTemplet3).ThirdHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet4:
                (poly as LoftingTemplet4).ThirdHeight = value;
                break;
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).ThirdHeight = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
    }
    [UIRange(0f, 2f)]
    [ActionName("ThirdLength")]
    public void ThirdLength(float value)
    {

        switch (poly.Type)
        {
            case (int)PolygonType.LoftingTemplet3:
                (poly as LoftingTemplet3).ThirdLength = value;
                break;
            case (int)PolygonType.LoftingTemplet4:
                (poly as LoftingTemplet4).ThirdLength = value;
                break;
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).ThirdLength = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;
    }
    [UIRange(0f, 2f)]
    [ActionName("FourthHeight")]
    public void FourthHeight(float value)
    {
        // Only template 5 has fourth values. Any other lofting type is rebuilt with its walls
        // unchanged.
        switch (poly.Type)
        {
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).FourthHeight = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;

    }
    [UIRange(0f, 2f)]
    [ActionName("FourthLength")]
    public void FourthLength(float value)
    {
        switch (poly.Type)
        {
            case (int)PolygonType.LoftingTemplet5:
                (poly as LoftingTemplet5).FourthLength = value;
                break;
        }
        CreatePoly();
        model.gameObject.layer = GlobalValue.layerToGoods;

    }
    #endregion
}
