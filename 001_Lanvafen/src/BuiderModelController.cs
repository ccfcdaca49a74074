/*
 * Saves the child shapes of one root GameObject as a polygon decor asset and rebuilds them from
 * saved data. Each child is held as a LowPolyController in polys, keyed by its GameObject name,
 * which is also its LowPoly Id. On save, SetParam turns each controller into a LowPoly: type 0
 * keeps raw mesh data, types below 100 keep their shape sizes in Details, lofting types keep sizes
 * plus a 2D track stored as mesh vertices, and 999 keeps only the track. LoadModel does the
 * reverse in two passes: it registers every controller first, then builds meshes, then applies
 * light state from the style config.
 */
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;
using ProBuilder2.Common;
public class BuiderModelController
{
    /// <summary>
    /// Root object for all shapes. Its localPosition becomes the saved Center, and LoadModel
    /// parents every rebuilt child to its transform.
    /// </summary>
    public GameObject model;
    /// <summary>
    /// Keyed by child GameObject name, which LoadModel sets to LowPoly.Id. RestoreModel and the
    /// light loop look controllers up by Id, so names and ids must stay equal.
    /// </summary>
    public Dictionary<string, LowPolyController> polys;
    public Dictionary<string, BuiderAreaController> areas;
    /// <summary>
    /// Passed unchanged as the second argument of SubmitDecorAsset by both save methods. It is null
    /// when the constructor's default is used.
    /// </summary>
    public string attachId;
    /// <summary>
    /// Both dictionaries start empty and nothing is read from obj. Controllers exist only after
    /// LoadModel or outside code adds them.
    /// </summary>
    public BuiderModelController(GameObject obj,string Id=null)
    {
        model = obj;
        polys = new Dictionary<string, LowPolyController>();
        areas = new Dictionary<string, BuiderAreaController>();
        attachId = Id;
    }
    /// <summary>
    /// Submits on the DM layer without a StyleConfig, so no light state is stored by this path.
    /// </summary>
    public void Save()
    {
        // Center reads model.transform below, so a missing root ends the save before anything is
        // submitted.
        if (model == null)
            return;
        // SetParam writes into each controller's own LowPoly, so the controllers hold the saved
        // values after this loop too.
        List<LowPoly> polyList = new List<LowPoly>();
        foreach (LowPolyController poly in polys.Values)
        {
            polyList.Add(SetParam(poly));
        }
        PolygonConfig polygon = new PolygonConfig
        {
            LowPolys = polyList,
            Center = model.transform.localPosition
        };
        HousePlanHelper.SubmitDecorAsset(model.name, attachId, Vector3.one, polygon, AssetType.Polygon, AttachLayer.DM);
    }
    /// <summary>
    /// Same mesh data as Save, plus one lighting element per lit shape, submitted on the DD layer.
    /// Unlike Save it does not check model for null, so model must be set before calling it.
    /// </summary>
    public void SaveLofting()
    {
        List<LowPoly> polyList = new List<LowPoly>();
        List<InteractionElement> element = new List<InteractionElement>();
        InteractionElement i;
        foreach (LowPolyController poly in polys.Values)
        {
            polyList.Add(SetParam(poly));
            // Only controllers with a lightIndex give an element. Node carries the poly Id, which
            // LoadModel matches against the keys of polys.
            if (poly.lightIndex != null)
            {
                i = new InteractionElement
                {
                    Node = poly.poly.Id,
                    Name = "areaLight",
                    Type = ElementType.Lighting.ToString(),
                    Light = new LightElement()
                };
                // If no AreaLight is found in the children, the element is still added, with its
                // LightElement left as constructed.
                AreaLight al = poly.model.GetComponentInChildren<AreaLight>();
                if (al)
                {
                    // Convert.ToInt32 maps true to 1 and false to 0, so Cookie holds "1" or "0";
                    // LoadModel treats a parsed 1 as open.
                    i.Light.Cookie = System.Convert.ToInt32(poly.IsLightOpened).ToString();
                    i.Light.Intensity = al.m_Intensity;
                    i.Light.Color = al.m_Color;
                }
                element.Add(i);
            }
        }
        StyleConfig styleConfig = new StyleConfig
        {
            InteractionElements = element
        };
        PolygonConfig polygon = new PolygonConfig
        {
            LowPolys = polyList,
            Center = model.transform.localPosition,
            StyleConfig = styleConfig
        };
        HousePlanHelper.SubmitDecorAsset(model.name, attachId, Vector3.one, polygon, AssetType.Polygon, AttachLayer.DD);
    }
    /// <summary>
    /// Rebuilds all shapes under model. Pass one creates children, restores typed data and
    /// registers controllers. Pass two builds meshes. Then light states are applied. layer is given
    /// to each new child and later to every transform under a lit node.
    /// </summary>
    public void LoadModel(List<LowPoly> lowPolys, StyleConfig styleConfig, int layer)
    {
        GameObject child;
        pb_Object childpb;
        LowPoly pb;
        List<LowPoly> refMeshList = new List<LowPoly>();
        foreach (LowPoly poly in lowPolys)
        {
            // The child is named with the poly Id, and that name is the dictionary key, so a
            // duplicate Id makes Dictionary.Add throw.
            child = new GameObject(poly.Id);
            child.transform.parent = model.transform;
            child.layer = layer;
            child.transform.localPosition = poly.Position;
            child.transform.localEulerAngles = poly.Rotation;
            child.transform.localScale = poly.Scale;
            // Restore returns a fresh object of the subclass for poly.Type, with the transform
            // values copied over. The controller receives that object, not the saved one.
            pb = Restore(poly);
            refMeshList.Add(pb);
            childpb = child.AddComponent<pb_Object>();
            // Type 0 (raw mesh) counts as Builder here, while 999 and the 100–601 codes count as
            // Lofting.
            if (poly.Type < 100)
            {
                polys.Add(child.name, new LowPolyController(pb, childpb, PolygonType.Builder));
            }
            else
            {
                polys.Add(child.name, new LowPolyController(pb, childpb, PolygonType.Lofting));
            }
        }
        // RestoreModel reads polys[poly.Id], so it must run only after the first loop has
        // registered every controller.
        foreach (LowPoly poly in refMeshList)
        {
            RestoreModel(poly);
        }
        // 打开灯光暂时使用此方式
        if (styleConfig!=null&& styleConfig.InteractionElements != null)
        {
            foreach (InteractionElement item in styleConfig.InteractionElements)
            {
                // Elements whose Node is not a loaded shape are skipped.
                if (polys.ContainsKey(item.Node))
                {
                    float igval;
                    // A Cookie that does not parse as a float returns from LoadModel at once.
                    // Elements after it are not processed, but the meshes are already built by
                    // then.
                    if (!float.TryParse(item.Light.Cookie, out igval))
                        return;
                    // "1" parses to 1 and opens the lights. "0" leaves them as built.
                    if(igval==1)
                    {
                        // The light values are updated before the lights are opened.
                        polys[item.Node].UpdateLowPolyLightsValue();
                        polys[item.Node].OpenLights();
                    }
                    // GetComponentsInChildren includes the node itself. Every object under the
                    // node, including any added by the calls above, ends up on the requested
                    // layer.
                    foreach (Transform t in polys[item.Node].model.GetComponentsInChildren<Transform>())
                    {
                        t.gameObject.layer = layer;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Writes the controller's current state into its own LowPoly and returns that same object. The
    /// order in which Details are written here must match the indices Restore reads. Position,
    /// rotation and scale are taken from the model transform for every type.
    /// </summary>
    LowPoly SetParam(LowPolyController lowPoly)
    {
        LowPoly poly = lowPoly.poly;
        // 无参创建物体
        if (lowPoly.poly.Type == 0)
        {
            // Type 0: vertices, triangles, tangents and UVs are copied element by element from the
            // MeshFilter's mesh into new lists. Restore passes this PolyMesh on, and CreatCustom
            // rebuilds the shape from it.
            Mesh mesh = lowPoly.model.gameObject.GetComponent<MeshFilter>().mesh;
            poly.PolyMesh = new PolyMesh
            {
                Vertices = new List<IVector3>(),
                Triangles = new List<int>(),
                Tangents = new List<IVector4>(),
                UVs = new List<IVector2>()
            };
            foreach (Vector3 item in mesh.vertices)
            {
                poly.PolyMesh.Vertices.Add(item);
            }
            foreach (int item in mesh.triangles)
            {
                poly.PolyMesh.Triangles.Add(item);
            }
            foreach (Vector4 item in mesh.tangents)
            {
                poly.PolyMesh.Tangents.Add(item);
            }
            foreach (Vector2 item in mesh.uv)
            {
                poly.PolyMesh.UVs.Add(item);
            }
        }
        // 非预设 没有轨迹节点
        else if (lowPoly.poly.Type == 999)
        {
            // Type 999 reuses the existing PolyMesh and replaces only its Vertices with the track
            // points, so PolyMesh must already be set. Restore reads X and Y back, so a track
            // point (2,3) comes back as (2,3).
            poly.PolyMesh.Vertices = new List<IVector3>();
            foreach (IVector2 item in (lowPoly.poly as LoftingTempletCuston).Track)
            {
                poly.PolyMesh.Vertices.Add(item);
            }
        }
        // 创建普通物体
        else if (lowPoly.poly.Type < 100)
        {
            // Details is rebuilt from scratch. Example: a Cube is stored as [Length, Width,
            // Height], and Restore reads indices 0, 1 and 2 in that order. A type below 100 that
            // matches no case is saved with an empty Details list.
            poly.Details = new List<float>();
            switch (lowPoly.poly.Type)
            {
                case (int)PolygonType.Cube:
                    poly.Details.Add((lowPoly.poly as ProCube).Length);
                    poly.Details.Add((lowPoly.poly as ProCube).Width);
                    poly.Details.Add((lowPoly.poly as ProCube).Height);
                    break;
                case (int)PolygonType.Stair:
                    poly.Details.Add((lowPoly.poly as ProStair).Steps);
                    poly.Details.Add((lowPoly.poly as ProStair).Height);
                    poly.Details.Add((lowPoly.poly as ProStair).Width);
                    poly.Details.Add((lowPoly.poly as ProStair).Radius);
                    poly.Details.Add((lowPoly.poly as ProStair).Angle);
                    // Bools are stored inverted, true as 0 and false as 1. Restore decodes them
                    // with the float overload, so BuildSides true becomes 0 and then true again.
                    poly.Details.Add(BoolParam((lowPoly.poly as ProStair).BuildSides));
                    break;
                case (int)PolygonType.Prism:
                    poly.Details.Add((lowPoly.poly as ProPrism).Length);
                    poly.Details.Add((lowPoly.poly as ProPrism).Width);
                    poly.Details.Add((lowPoly.poly as ProPrism).Height);
                    break;
                case (int)PolygonType.Cylinder:
                    poly.Details.Add((lowPoly.poly as ProCylinder).Radius);
                    poly.Details.Add((lowPoly.poly as ProCylinder).Height);
                    // Integer counts such as Subdiv are stored as floats. Restore casts them back
                    // with (int), which drops any fraction.
                    poly.Details.Add((lowPoly.poly as ProCylinder).Subdiv);
                    break;
                case (int)PolygonType.Pipe:
                    poly.Details.Add((lowPoly.poly as ProPipe).Radius);
                    poly.Details.Add((lowPoly.poly as ProPipe).Height);
                    poly.Details.Add((lowPoly.poly as ProPipe).Thickness);
                    poly.Details.Add((lowPoly.poly as ProPipe).Subdiv);
                    break;
                case (int)PolygonType.Cone:
                    poly.Details.Add((lowPoly.poly as ProCone).Radius);
                    poly.Details.Add((lowPoly.poly as ProCone).Height);
                    poly.Details.Add((lowPoly.poly as ProCone).Subdiv);
                    break;
                case (int)PolygonType.Arch:
                    poly.Details.Add((lowPoly.poly as ProArch).Radius);
                    poly.Details.Add((lowPoly.poly as ProArch).Width);
                    poly.Details.Add((lowPoly.poly as ProArch).Thickness);
                    poly.Details.Add((lowPoly.poly as ProArch).Angle);
                    poly.Details.Add((lowPoly.poly as ProArch).Subdiv);
                    break;
                case (int)PolygonType.Sphere:
                    poly.Details.Add((lowPoly.poly as ProIcosphere).Radius);
                    poly.Details.Add((lowPoly.poly as ProIcosphere).Subdiv);
                    break;
                case (int)PolygonType.Torus:
                    poly.Details.Add((lowPoly.poly as ProTorus).InRows);
                    poly.Details.Add((lowPoly.poly as ProTorus).InColumns);
                    poly.Details.Add((lowPoly.poly as ProTorus).Radius);
                    poly.Details.Add((lowPoly.poly as ProTorus).Thickness);
                    poly.Details.Add((lowPoly.poly as ProTorus).InHorizontalCircumference);
                    poly.Details.Add((lowPoly.poly as ProTorus).InVerticalCircumference);
                    poly.Details.Add(BoolParam((lowPoly.poly as ProTorus).InSmooth));
                    break;
            }
        }
        // 创建放样物体
        else
        {
            // Lofting types get a fresh PolyMesh that holds only Vertices, which replaces any
            // earlier mesh data. Each 2D track point becomes one vertex.
            poly.Details = new List<float>();
            poly.PolyMesh = new PolyMesh
            {
                Vertices = new List<IVector3>()
            };
            switch (lowPoly.poly.Type)
            {
                case 100:
                    poly.Details.Add((lowPoly.poly as LoftingBase).OnceHeight);
                    foreach (IVector2 item in (lowPoly.poly as LoftingBase).Track)
                    {
                        poly.PolyMesh.Vertices.Add(item);
                    }
                    break;
                case 101:
                    poly.Details.Add((lowPoly.poly as LoftingRect).OnceLength);
                    poly.Details.Add((lowPoly.poly as LoftingRect).OnceHeight);
                    foreach (IVector2 item in (lowPoly.poly as LoftingRect).Track)
                    {
                        poly.PolyMesh.Vertices.Add(item);
                    }
                    break;
                case 201:
                    poly.Details.Add((lowPoly.poly as LoftingTemplet1).OnceLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet1).SecondLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet1).OnceHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet1).SecondHeight);
                    foreach (IVector2 item in (lowPoly.poly as LoftingTemplet1).Track)
                    {
                        poly.PolyMesh.Vertices.Add(item);
                    }
                    break;
                case 301:
                    poly.Details.Add((lowPoly.poly as LoftingTemplet2).OnceLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet2).SecondLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet2).OnceHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet2).SecondHeight);
                    foreach (IVector2 item in (lowPoly.poly as LoftingTemplet2).Track)
                    {
                        poly.PolyMesh.Vertices.Add(item);
                    }
                    break;
                case 401:
                    poly.Details.Add((lowPoly.poly as LoftingTemplet3).OnceLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet3).SecondLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet3).ThirdLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet3).OnceHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet3).SecondHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet3).ThirdHeight);
                    foreach (IVector2 item in (lowPoly.poly as LoftingTemplet3).Track)
                    {
                        poly.PolyMesh.Vertices.Add(item);
                    }
                    break;
                case 501:
                    poly.Details.Add((lowPoly.poly as LoftingTemplet4).OnceLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet4).SecondLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet4).ThirdLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet4).OnceHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet4).SecondHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet4).ThirdHeight);
                    foreach (IVector2 item in (lowPoly.poly as LoftingTemplet4).Track)
                    {
                        poly.PolyMesh.Vertices.Add(item);
                    }
                    break;
                case 601:
                    // Type 601 stores eight values: four lengths, then four heights. Restore
                    // therefore reads OnceHeight from index 4.
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).OnceLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).SecondLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).ThirdLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).FourthLength);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).OnceHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).SecondHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).ThirdHeight);
                    poly.Details.Add((lowPoly.poly as LoftingTemplet5).FourthHeight);
                    foreach (IVector2 item in (lowPoly.poly as LoftingTemplet5).Track)
                    {
                        poly.PolyMesh.Vertices.Add(item);
                    }
                    break;
                // An unknown lofting code is saved with an empty Details list and no vertices.
                default:
                    break;
            }
        }
        poly.Position = lowPoly.model.transform.localPosition;
        // eulerAngles converts the quaternion back to degrees, each between 0 and 360. That value
        // is what LoadModel later puts into localEulerAngles.
        poly.Rotation = lowPoly.model.transform.localRotation.eulerAngles;
        poly.Scale = lowPoly.model.transform.localScale;
        return poly;
    }
    // 在加载之前准备所有物体 确保所有物体在创建前都已加载完毕
    LowPoly Restore(LowPoly poly)
    {
        // Picks the subclass by poly.Type and fills it from Details using the indices SetParam
        // wrote. A Details list that is too short throws ArgumentOutOfRangeException. A type with
        // no case leaves lowPoly null, so setting Id below throws.
        LowPoly lowPoly = null;
        // 预设
        switch (poly.Type)
        {
            // Type 0 keeps only the PolyMesh, and CreatCustom builds from it.
            case 0:
                lowPoly = new LowPoly
                {
                    PolyMesh = poly.PolyMesh,
                };
                break;
            case (int)PolygonType.Cube:
                lowPoly = new ProCube
                {
                    Length = poly.Details[0],
                    Width = poly.Details[1],
                    Height = poly.Details[2]
                };
                break;
            case (int)PolygonType.Stair:
                lowPoly = new ProStair
                {
                    Steps = (int)poly.Details[0],
                    Height = poly.Details[1],
                    Width = poly.Details[2],
                    Radius = poly.Details[3],
                    Angle = poly.Details[4],
                    BuildSides = BoolParam(poly.Details[5])
                };
                break;
            case (int)PolygonType.Prism:
                lowPoly = new ProPrism
                {
                    Length = poly.Details[0],
                    Width = poly.Details[1],
                    Height = poly.Details[2]
                };
                break;
            case (int)PolygonType.Cylinder:
                lowPoly = new ProCylinder
                {
                    Radius = poly.Details[0],
                    Height = poly.Details[1],
                    Subdiv = (int)poly.Details[2]
                };
                break;
            case (int)PolygonType.Pipe:
                lowPoly = new ProPipe
                {
                    Radius = poly.Details[0],
                    Height = poly.Details[1],
                    Thickness = poly.Details[2],
                    Subdiv = (int)poly.Details[3]
                };
                break;
            case (int)PolygonType.Cone:
                lowPoly = new ProCone
                {
                    Radius = poly.Details[0],
                    Height = poly.Details[1],
                    Subdiv = (int)poly.Details[2]
                };
                break;
            case (int)PolygonType.Arch:
                lowPoly = new ProArch
                {
                    Radius = poly.Details[0],
                    Width = poly.Details[1],
                    Thickness = poly.Details[2],
                    Angle = poly.Details[3],
                    Subdiv = (int)poly.Details[4]
                };
                break;
            case (int)PolygonType.Sphere:
                lowPoly = new ProIcosphere
                {
                    Radius = poly.Details[0],
                    Subdiv = (int)poly.Details[1]
                };
                break;
            case (int)PolygonType.Torus:
                lowPoly = new ProTorus
                {
                    InRows = (int)poly.Details[0],
                    InColumns = (int)poly.Details[1],
                    Radius = poly.Details[2],
                    Thickness = poly.Details[3],
                    InHorizontalCircumference = poly.Details[4],
                    InVerticalCircumference = poly.Details[5],
                    InSmooth = BoolParam(poly.Details[6])
                };
                break;
            // Lofting templates pass the saved PolyMesh through and take only their sizes from
            // Details.
            case 100:
                lowPoly = new LoftingBase
                {
                    PolyMesh = poly.PolyMesh,
                    OnceHeight = poly.Details[0]
                };
                break;
            case 101:
                lowPoly = new LoftingRect
                {
                    PolyMesh = poly.PolyMesh,
                    OnceLength = poly.Details[0],
                    OnceHeight = poly.Details[1]
                };
                break;
            case 201:
                lowPoly = new LoftingTemplet1
                {
                    PolyMesh = poly.PolyMesh,
                    OnceLength = poly.Details[0],
                    SecondLength = poly.Details[1],
                    OnceHeight = poly.Details[2],
                    SecondHeight = poly.Details[3]
                };
                break;
            case 301:
                lowPoly = new LoftingTemplet2
                {
                    PolyMesh = poly.PolyMesh,
                    OnceLength = poly.Details[0],
                    SecondLength = poly.Details[1],
                    OnceHeight = poly.Details[2],
                    SecondHeight = poly.Details[3]
                };
                break;
            case 401:
                lowPoly = new LoftingTemplet3
                {
                    PolyMesh = poly.PolyMesh,
                    OnceLength = poly.Details[0],
                    SecondLength = poly.Details[1],
                    ThirdLength= poly.Details[2],
                    OnceHeight = poly.Details[3],
                    SecondHeight = poly.Details[4],
                    ThirdHeight= poly.Details[5],
                };
                break;
            case 501:
                lowPoly = new LoftingTemplet4
                {
                    PolyMesh = poly.PolyMesh,
                    OnceLength = poly.Details[0],
                    SecondLength = poly.Details[1],
                    ThirdLength = poly.Details[2],
                    OnceHeight = poly.Details[3],
                    SecondHeight = poly.Details[4],
                    ThirdHeight = poly.Details[5],
                };
                break;
            case 601:
                lowPoly = new LoftingTemplet5
                {
                    PolyMesh = poly.PolyMesh,
                    OnceLength = poly.Details[0],
                    SecondLength = poly.Details[1],
                    ThirdLength = poly.Details[2],
                    FourthLength = poly.Details[3],
                    OnceHeight = poly.Details[4],
                    SecondHeight = poly.Details[5],
                    ThirdHeight = poly.Details[6],
                    FourthHeight = poly.Details[7],
                };
                break;
            // Rebuilds the track from the vertex X and Y values and drops Z. For example, the
            // vertex (2,3,0) becomes the point (2,3).
            case 999:
                List<IVector2> vector = new List<IVector2>();
                foreach (IVector3 item in poly.PolyMesh.Vertices)
                {
                    vector.Add(new Vector2(item.X, item.Y));
                }
                lowPoly = new LoftingTempletCuston
                {
                    PolyMesh = poly.PolyMesh,
                    Track=vector
                };
                break;
            default:
                break;
        }
        // Identity and transform values are copied to every restored object, so the Id still
        // matches the child name used as key.
        lowPoly.Id = poly.Id;
        lowPoly.Type = poly.Type;
        lowPoly.Position = poly.Position;
        lowPoly.Rotation = poly.Rotation;
        lowPoly.Scale = poly.Scale;
        return lowPoly;
    }
    // 根据不同的种类创建该物体
    void RestoreModel(LowPoly poly)
    {
        switch (poly.Type)
        {
            case 0:
                polys[poly.Id].CreatCustom(poly);
                break;
            case (int)PolygonType.Cube:
                polys[poly.Id].CreatCube(poly as ProCube);
                break;
            case (int)PolygonType.Stair:
                polys[poly.Id].CreatStair(poly as ProStair);
                break;
            case (int)PolygonType.Prism:
                polys[poly.Id].CreatPrism(poly as ProPrism);
                break;
            case (int)PolygonType.Cylinder:
                polys[poly.Id].CreatCylinder(poly as ProCylinder);
                break;
            case (int)PolygonType.Pipe:
                polys[poly.Id].CreatPipe(poly as ProPipe);
                break;
            case (int)PolygonType.Cone:
                polys[poly.Id].CreatCone(poly as ProCone);
                break;
            case (int)PolygonType.Arch:
                polys[poly.Id].CreatArch(poly as ProArch);
                break;
            case (int)PolygonType.Sphere:
                polys[poly.Id].CreatIcosphere(poly as ProIcosphere);
                break;
            case (int)PolygonType.Torus:
                polys[poly.Id].CreatTorus(poly as ProTorus);
                break;
            case 100:
            case 101:
            case 201:
            case 301:
            case 401:
            case 501:
            case 601:
            case 999:
                polys[poly.Id].LoadLofting(poly);
                break;
        }
    }
    /// <summary>
    /// Encodes true as 0 and false as 1. This must stay the inverse of the float overload below, or
    /// saved flags would come back flipped.
    /// </summary>
    float BoolParam(bool bl)
    {
        if (bl)
            return 0;
        return 1;
    }
    /// <summary>
    /// Only exactly 0 decodes as true. Any other value, such as 1 or 0.5, decodes as false.
    /// </summary>
    bool BoolParam(float bl)
    {
        if (bl == 0)
            return true;
        return false;
    }
}
