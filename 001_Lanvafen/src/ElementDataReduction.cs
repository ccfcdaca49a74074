/*
 * Builds and switches interactive elements on a model: lights, video screens and prefab effects.
 * They come from the InteractionElements list of a StyleConfig, which AssetHelper looks up by
 * style id. DataReduction and DataReduction2 walk that list and create an object for each entry,
 * DataReduction inline and DataReduction2 through CreateLightElemntObj, CreateTvElementObj and
 * CreateOtherElement, placing it under the model from the entry's Scale, Position and Rotion. The
 * SwitchElement methods later turn those objects on or off, finding them by name through the
 * recursive GetElemetObj. Element kinds are matched by comparing each entry's Type string with
 * ElementType member names.
 */
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class ElementDataReduction
{
    /// <summary>
    /// Only the member names matter here, since they are compared with InteractionElement.Type
    /// through ToString(). "TV" and "Lighting" must be spelled exactly as in the config, and in
    /// this class any other type falls to the default branch.
    /// </summary>
    public enum ElementType
    {
        None = 0,
        TV = 1,
        Lighting = 2,
        Other = 3,
    }

    /// <summary>
    /// Returns false for an empty style id or an unknown style. Otherwise it returns true only when
    /// the style has at least one interaction element.
    /// </summary>
    public static bool GetIsElement(DecoData data)
    {
        if (string.IsNullOrEmpty(data.styleid))
        {
            return false;
        }
        StyleConfig config = AssetHelper.GetAssetStyleConfig(data.styleid);
        if (config != null)
        {
            return ElementJudge(config);
        }
        return false;
    }

    /// <summary>
    /// Unlike GetIsElement, this does not check styleid first; it does nothing when no config is
    /// found.
    /// </summary>
    public static void SwitchElement(DecoData data, GameObject model)
    {
        StyleConfig config = AssetHelper.GetAssetStyleConfig(data.styleid);
        if (config != null)
        {
            SwitchElement(config, model);
        }
    }

    /// <summary>
    /// Gives the same answer as GetIsElement but checks the element list inline instead of through
    /// ElementJudge.
    /// </summary>
    public static bool SwitchElement1(DecoData data, GameObject model)
    {
        if (string.IsNullOrEmpty(data.styleid))
        {
            return false;
        }
        StyleConfig config = AssetHelper.GetAssetStyleConfig(data.styleid);
        if (config != null && config.InteractionElements != null && config.InteractionElements.Count != 0)
        {
            return true;
        }
        return false;
    }

    private static bool ElementJudge(StyleConfig config)
    {
        if (config.InteractionElements == null || config.InteractionElements.Count == 0)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Depth-first search that returns the first match, or null when nothing matches.
    /// Transform.Find checks the direct children first, then each child is searched in order. For
    /// model &gt; A &gt; B &gt; TvX, Find fails on model and on A, and B's Find returns TvX. Find
    /// treats '/' in name as a path separator.
    /// </summary>
    public static GameObject GetElemetObj(Transform model, string name)
    {
        GameObject target = null;
        Transform childTran = model.Find(name);
        if (childTran != null)
        {
            return childTran.gameObject;
        }
        else
        {
            for (int i = 0, length = model.transform.childCount; i < length; i++)
            {
                target = GetElemetObj(model.GetChild(i), name);
                if (target != null)
                {
                    return target;
                }
            }
        }
        return target;
    }

    private static void SwitchElement(StyleConfig modelConfig, GameObject model)
    {
        if (modelConfig.InteractionElements == null || modelConfig.InteractionElements.Count == 0)
        {
            return;
        }
        for (int i = 0; i < modelConfig.InteractionElements.Count; i++)
        {
            InteractionElement element = modelConfig.InteractionElements[i];
            //name相同是不带Tv1的电视
            if (element.Type.Equals(ElementType.TV.ToString()) && !element.Name.Contains("Tv1"))
            {
                // "(Clone)" is the name Object.Instantiate gives the copies made by the cloning TV
                // branches of DataReduction and CreateTvElementObj, which keep that name.
                GameObject tv = GetElemetObj(model.transform, element.Name + "(Clone)");
                if (tv != null)
                {
                    // The clone and its original swap states. If the clone is active and the
                    // original hidden, the clone is hidden and the original shown; the next call
                    // reverses this.
                    bool isActive = tv.gameObject.activeInHierarchy;
                    tv.SetActive(!isActive);
                    GameObject original = GetElemetObj(model.transform, element.Name);
                    // original is not null-checked; it must exist whenever its clone does.
                    original.SetActive(isActive);
                }
            }
            else
            {
                GameObject go = GetElemetObj(model.transform, element.Name);
                if (go != null)
                {
                    // For an object with a VideoPlayer that passes the name test, only the player
                    // is enabled or disabled, and continue skips the active-state flip below.
                    if (go.GetComponent<UnityEngine.Video.VideoPlayer>())
                    {
                        if (!(go.name.Contains("Tv1")) || !go.Equals("AssistPlane"))
                        {
                            UnityEngine.Video.VideoPlayer video = go.GetComponent<UnityEngine.Video.VideoPlayer>();
                            bool isActive = video.enabled;
                            video.enabled = !isActive;
                            continue;
                        }
                    }

                    // Other objects are shown or hidden. Because activeInHierarchy is read, a
                    // child under an inactive parent reads as false and is set active.
                    bool isActive2 = go.gameObject.activeInHierarchy;
                    go.SetActive(!isActive2);
                }
            }
        }
    }

    /// <summary>
    /// Switches elements the same way as the private SwitchElement, but it uses the config and its
    /// element list without null checks, so an unknown style id or a null list throws.
    /// </summary>
    public static void SwitchElement1(string styleid, GameObject model)
    {
        StyleConfig modelConfig = AssetHelper.GetAssetStyleConfig(styleid);
        for (int i = 0; i < modelConfig.InteractionElements.Count; i++)
        {
            InteractionElement element = modelConfig.InteractionElements[i];
            //name相同是不带Tv1的电视
            if (element.Type.Equals(ElementType.TV.ToString()) && !element.Name.Contains("Tv1"))
            {
                GameObject tv = GetElemetObj(model.transform, element.Name + "(Clone)");
                if (tv != null)
                {
                    bool isActive = tv.gameObject.activeInHierarchy;
                    tv.SetActive(!isActive);
                    GameObject original = GetElemetObj(model.transform, element.Name);
                    original.SetActive(isActive);
                }
            }
            else
            {
                GameObject go = GetElemetObj(model.transform, element.Name);
                if (go != null)
                {
                    if (go.GetComponent<UnityEngine.Video.VideoPlayer>())
                    {
                        if (!(go.name.Contains("Tv1")) || !go.Equals("AssistPlane"))
                        {
                            UnityEngine.Video.VideoPlayer video = go.GetComponent<UnityEngine.Video.VideoPlayer>();
                            bool isActive = video.enabled;
                            video.enabled = !isActive;
                            continue;
                        }
                    }

                    bool isActive2 = go.gameObject.activeInHierarchy;
                    go.SetActive(!isActive2);
                }
            }
        }
    }

    /// <summary>
    /// Returns null, not an empty list, when the style has no elements. The returned list holds new
    /// lights, the Tv1 and AssistPlane screens and the other prefabs. Cloned TV screens and lights
    /// updated in place stay in the model but are not listed.
    /// </summary>
    public static List<GameObject> DataReduction2(StyleConfig modelConfig, GameObject model)
    {
        if (modelConfig.InteractionElements == null || modelConfig.InteractionElements.Count == 0)
        {
            return null;
        }

        Transform rigTr = null;
        Vector3 tmpPos = model.transform.position;
        // The model is moved to the origin while elements are added and its position is put back
        // before returning.
        model.transform.position = Vector3.zero;
        rigTr = model.transform;

        List<GameObject> useList = new List<GameObject>();
        for (int i = 0; i < modelConfig.InteractionElements.Count; i++)
        {
            if (modelConfig.InteractionElements[i].Type.Equals(ElementType.Lighting.ToString()))
            {
                // A Node containing "(Clone)" names a light already under the model. It is found
                // by that path and its settings and local position are refreshed, but nothing is
                // created or listed. Find must succeed, or GetComponent throws.
                if (modelConfig.InteractionElements[i].Node.Contains("(Clone)"))
                {
                    UnityEngine.Light light = model.transform.Find(modelConfig.InteractionElements[i].Node).GetComponent<UnityEngine.Light>();
                    light.range = modelConfig.InteractionElements[i].Light.Range;
                    light.intensity = modelConfig.InteractionElements[i].Light.Intensity;
                    light.color = modelConfig.InteractionElements[i].Light.Color;
                    light.transform.localPosition = modelConfig.InteractionElements[i].Position;
                }
                else
                {
                    // CreateLightElemntObj has already applied the light settings; they are set
                    // again below on whichever component the object has.
                    GameObject go = CreateLightElemntObj(model.transform, modelConfig.InteractionElements[i], i, modelConfig.InteractionElements.Count);
                    UnityEngine.Light light = go.GetComponent<UnityEngine.Light>();
                    // A missing Light means the AreaLightSurf prefab was used, so the AreaLight
                    // fields are set instead and range is not applied.
                    if (light == null)
                    {
                        AreaLight areaLight = go.GetComponent<AreaLight>();
                        areaLight.m_Angle = modelConfig.InteractionElements[i].Light.Angle;
                        areaLight.m_Intensity = modelConfig.InteractionElements[i].Light.Intensity;
                        areaLight.m_Color = modelConfig.InteractionElements[i].Light.Color;
                    }
                    else
                    {
                        light.range = modelConfig.InteractionElements[i].Light.Range;
                        light.intensity = modelConfig.InteractionElements[i].Light.Intensity;
                        light.color = modelConfig.InteractionElements[i].Light.Color;
                    }

                    useList.Add(go);
                }
            }
            else if (modelConfig.InteractionElements[i].Type.Equals(ElementType.TV.ToString()))
            {
                GameObject Tv = null;
                // When a screen is cloned from the model, Tv receives the original child.
                GameObject go = CreateTvElementObj(model, model.transform, modelConfig.InteractionElements[i], ref Tv);

                // The name up to the first '(' decides listing: "Tv1(2)" becomes "Tv1" and its
                // plane is added, while a screen cloned from the model is not.
                string name = modelConfig.InteractionElements[i].Name.Split('(')[0];
                if (name.Contains("Tv1") || name.Equals("AssistPlane"))
                {
                    useList.Add(go);
                }
            }
            else
            {
                GameObject go = CreateOtherElement(model.transform, modelConfig.InteractionElements[i]);

                useList.Add(go);
            }
        }
        model.transform.position = tmpPos;
        return useList;
    }

    /// <summary>
    /// Returns null when there are no elements. Otherwise it builds each entry inline and adds it
    /// to the list in config order, cloned TV screens included; the model sits at the origin while
    /// this runs.
    /// </summary>
    public static List<GameObject> DataReduction(StyleConfig modelConfig, GameObject model)
    {
        //检查是否含有元素
        if (modelConfig.InteractionElements == null || modelConfig.InteractionElements.Count == 0)
        {
            return null;
        }
        Transform rigTr = null;
        Vector3 tmpPos = model.transform.position;
        model.transform.position = Vector3.zero;
        rigTr = model.transform;

        List<GameObject> useList = new List<GameObject>();
        for (int i = 0; i < modelConfig.InteractionElements.Count; i++)
        {
            //初始化标记
            bool isChild = false;
            InteractionElement element = modelConfig.InteractionElements[i];
            GameObject go = null;
            // The text before the first '(' picks the light type or the prefab: "Spot(1)" gives
            // "Spot".
            string name = element.Name.Split('(')[0];
            #region 灯光
            if (element.Type.Equals(ElementType.Lighting.ToString()))
            {
                go = Object.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/lightpoint"));
                UnityEngine.Light light = go.GetComponent<UnityEngine.Light>();
                // The count covers all elements, not only lights. With one element the name is
                // "lightpoint"; otherwise the index is appended, so a light at index 2 of three
                // entries becomes "lightpoint2".
                if (modelConfig.InteractionElements.Count.Equals(1))
                {
                    go.name = "lightpoint";
                }
                else
                {
                    go.name = "lightpoint" + i.ToString();
                }
                // Names other than Spot and Point keep the prefab's light type, and only Spot sets
                // spotAngle.
                if (name.Equals(LightType.Spot.ToString()))
                {
                    light.type = LightType.Spot;
                    light.spotAngle = element.Light.Angle;
                }
                else if (name.Equals(LightType.Point.ToString()))
                {
                    light.type = LightType.Point;
                }
                // The cookie texture is loaded from Resources by its configured name; an empty
                // name keeps the prefab's cookie.
                if (!string.IsNullOrEmpty(element.Light.Cookie))
                {
                    light.cookie = Resources.Load<Texture2D>("EditModel/LightTextures/Prbs/" + element.Light.Cookie);
                }
                light.range = element.Light.Range;
                light.intensity = element.Light.Intensity;
                light.color = element.Light.Color;
            }
            #endregion
            #region TV
            else if(element.Type.Equals(ElementType.TV.ToString()))
            {
                if (name.Contains("Tv1") || name.Equals("AssistPlane"))
                {
                    go = Object.Instantiate(Resources.Load<GameObject>("EditModel/AssistPlane"));
                    go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
                    go.name = name;
                }
                else
                {
                    Debug.Log(name);
                    // GetComponentsInChildren includes the model itself and skips inactive objects
                    // by default, so an original hidden by an earlier run is not matched again.
                    // The model must contain an active object with this exact name, or go stays
                    // null and AddComponent below throws.
                    foreach (var childTr in model.GetComponentsInChildren<Transform>())
                    {
                        Debug.Log(childTr.name);
                        if (childTr.name.Equals(name))
                        {
                            // The copy becomes a sibling with the same local transform and a new
                            // Standard material, and the original is hidden so SwitchElement can
                            // later swap the two.
                            go = Object.Instantiate(childTr.gameObject);
                            go.transform.parent = childTr.parent;
                            go.transform.localPosition = childTr.localPosition;
                            go.transform.localScale = childTr.localScale;
                            go.transform.localEulerAngles = childTr.localEulerAngles;                            
                            go.GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));
                            childTr.gameObject.SetActive(false);
                            isChild = true;
                            break;
                        }
                    }
                }
                
                // Each screen plays ElementConstant.TV_ONE in a loop and draws it onto its
                // material. Its sound is routed to a new AudioSource on the same object.
                VideoPlayer video = go.AddComponent<VideoPlayer>();
                video.source = VideoSource.Url;
                video.isLooping = true;
                video.renderMode = VideoRenderMode.MaterialOverride;
                video.url = ElementConstant.TV_ONE;
                video.audioOutputMode = VideoAudioOutputMode.AudioSource;
                video.SetTargetAudioSource(video.audioTrackCount, go.AddComponent<AudioSource>());
                
            }
            #endregion
            #region 其他
            else
            {
                // The prefab named by the element name up to '(' must exist under this Resources
                // path, or Instantiate gets null and throws.
                go = Object.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/" + name));
            }
            #endregion

            if (!isChild)
            {
                // Created objects go under the model, taking the entry's scale, position and
                // rotation as local values.
                go.transform.SetParent(rigTr);
                go.transform.localScale = element.Scale;
                go.transform.localPosition = element.Position;
                go.transform.localEulerAngles = element.Rotion;
            }

            useList.Add(go);
        }
        model.transform.position = tmpPos;
        return useList;
    }

    /// <summary>
    /// Builds one light under parentTra. name is the element name up to '(' with "light" removed,
    /// case-sensitively: "Spotlight(2)" gives "Spot" and a spot light, and "Pointlight" gives
    /// "Point". The object is named after the entry's Node. A type other than Lighting leaves go
    /// null and the parenting below throws, so callers pass only lighting entries.
    /// </summary>
    public static GameObject CreateLightElemntObj(Transform parentTra, InteractionElement interaction, int index, int allCount)
    {
        Vector3 tmpPos = parentTra.position;
        parentTra.position = Vector3.zero;
        GameObject go = null;
        string name = interaction.Name.Split('(')[0];
        name = name.Replace("light", string.Empty);

        if (interaction.Type.Equals(ElementType.Lighting.ToString()))
        {
            // AreaLightSurf is matched on the full Name, before the '(' split, and it uses an
            // AreaLight component instead of a Light.
            if (interaction.Name.Equals("AreaLightSurf"))
            {
                //添加面光
                go = Object.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/AreaLightSurf"));
                AreaLight areaLight = go.GetComponent<AreaLight>();
                go.name = interaction.Node;
                areaLight.m_Angle = interaction.Light.Angle;
                areaLight.m_Intensity = interaction.Light.Intensity;
                areaLight.m_Color = interaction.Light.Color;
            }
            else
            {
                //添加点光和聚光
                go = Object.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/lightpoint"));
                UnityEngine.Light light = go.GetComponent<UnityEngine.Light>();

                go.name = interaction.Node;
                if (name.Equals(LightType.Spot.ToString()))
                {
                    light.type = LightType.Spot;
                    light.spotAngle = interaction.Light.Angle;
                }
                else if (name.Equals(LightType.Point.ToString()))
                {
                    light.type = LightType.Point;
                }
                if (!string.IsNullOrEmpty(interaction.Light.Cookie))
                {
                    light.cookie = Resources.Load<Texture2D>("EditModel/LightTextures/Prbs/" + interaction.Light.Cookie);
                }
                light.range = interaction.Light.Range;
                light.intensity = interaction.Light.Intensity;
                light.color = interaction.Light.Color;
            }
        }
        go.transform.SetParent(parentTra);
        go.transform.localScale = interaction.Scale;
        go.transform.localPosition = interaction.Position;
        go.transform.localEulerAngles = interaction.Rotion;
        // parentTra was moved to the origin at the start and is put back here, so the caller gets
        // it at its old position.
        parentTra.position = tmpPos;
        return go;
    }

    /// <summary>
    /// Builds one TV screen. For Tv1 or AssistPlane names it makes a new AssistPlane placed from
    /// the entry; otherwise it copies the model child of that name at the child's local transform,
    /// hides the child and passes it back through Tv. Unlike the light and other helpers it does
    /// not move parentTra to the origin. Tv is left unchanged for planes.
    /// </summary>
    public static GameObject CreateTvElementObj(GameObject model, Transform parentTra, InteractionElement interaction, ref GameObject Tv)
    {
        GameObject go = null;
        string name = interaction.Name.Split('(')[0];
        if (name.Contains("Tv1") || name.Equals("AssistPlane"))
        {
            go = Object.Instantiate(Resources.Load<GameObject>("EditModel/AssistPlane"));
            go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            go.name = name;
            go.transform.SetParent(parentTra);
            go.transform.localScale = interaction.Scale;
            go.transform.localPosition = interaction.Position;
            go.transform.localEulerAngles = interaction.Rotion; 
        }
        else
        {
            foreach (var childTr in model.GetComponentsInChildren<Transform>())
            {
                if (childTr.name.Equals(name))
                {
                    Tv = childTr.gameObject;
                    go = Object.Instantiate(childTr.gameObject);
                    go.transform.parent = childTr.parent;
                    go.transform.localPosition = childTr.localPosition;
                    go.transform.localScale = childTr.localScale;
                    go.transform.localEulerAngles = childTr.localEulerAngles;
                    go.GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));
                    childTr.gameObject.SetActive(false);
                    break;
                }
            }
        }

        // Applies the same looping URL video and AudioSource setup as the TV branch of
        // DataReduction.
        VideoPlayer video = go.AddComponent<VideoPlayer>();
        video.source = VideoSource.Url;
        video.isLooping = true;
        video.renderMode = VideoRenderMode.MaterialOverride;
        video.url = ElementConstant.TV_ONE;
        video.audioOutputMode = VideoAudioOutputMode.AudioSource;
        video.SetTargetAudioSource(video.audioTrackCount, go.AddComponent<AudioSource>());

        return go;
    }

    /// <summary>
    /// Instantiates the particle prefab named by the element name up to '(', renames it to the
    /// entry's Node and places it under parentTra from the entry. The parent's position is zeroed
    /// meanwhile and restored before returning.
    /// </summary>
    public static GameObject CreateOtherElement(Transform parentTra, InteractionElement interaction)
    {
        Vector3 tmpPos = parentTra.position;
        parentTra.position = Vector3.zero;
        GameObject go = null;
        string name = interaction.Name.Split('(')[0];
        go = Object.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/" + name));
        go.name = interaction.Node;        
        go.transform.SetParent(parentTra);
        go.transform.localScale = interaction.Scale;
        go.transform.localPosition = interaction.Position;
        go.transform.localEulerAngles = interaction.Rotion;
        parentTra.position = tmpPos;
        return go;
    }
}
