/*
 * Runs one entry of a scrolling UI list that stands for a scene element (a light, a TV or another
 * prefab) placed under the UploadModelManager's model. Awake wires the entry's own click and close
 * button, and then one of three Fill methods builds or wraps the scene object. FillInfo rebuilds
 * it from a saved InteractionElement, FillNullInfo creates a new one at a point, from a copy or
 * over an existing TV, and FillModelExitsInfo adopts a light that came with the model. Clicks and
 * closing are passed to the caller's callbacks, and StructureElementInfo reads the scene object
 * back into a new InteractionElement. Drag events go on to the parent ScrollRect.
 */
using Lanvafen.HouseBox.Models;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;

public class ElementItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Found by each Fill method. The three drag handlers at the end forward to it, so a Fill call
    /// must come before any drag.
    /// </summary>
    private ScrollRect scrollRect;

    private InteractionElement interaction; //交互元素

    public string nodePath = string.Empty;    //元素路径
    public string elementType; //元素类型
    public string elementName; //元素名字

    public GameObject elementModel;//元素在场景上生成的物体

    private Image itemImage;           //当前物体的图片
    private Button closeBtn;     //关闭按钮

    public GameObject seleceImage;  //被选中

    /// <summary>
    /// The original TV that a copied TV replaces. The copy hides it, and CloseBtnClick and
    /// ShowTVPrefab show it again. In FillInfo the TV helper fills it through a ref argument.
    /// </summary>
    private GameObject TVPrefab;  //用于交互里再次选择tv,影藏上一个已存在的

    private CanvasGroup canvasGroup;  //当前脚本身上的属性组件

    public Action<ElementItem, GameObject> ItemClickAction;   //执行按钮点击事件,回调函数
    public Action<ElementItem, GameObject> CloseClickAction;  //关闭按钮回调

    private void Awake()
    {
        itemImage = transform.GetComponent<Image>();
        // Find with a plain name searches direct children only, so the prefab needs direct
        // children named exactly "closeBtn" and "seleceImage".
        closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        seleceImage = transform.Find("seleceImage").gameObject;
        closeBtn.onClick.AddListener(CloseBtnClick);

        UIClickListener.Get(transform.gameObject).ClickHandler = ItemClick;
         
        canvasGroup = transform.GetComponent<CanvasGroup>();
    }

    private void ItemClick(GameObject obj)
    {
        // Hands the owner this item and its scene object. The callback is only assigned by a Fill
        // method, so clicks before a Fill call have no handler.
        ItemClickAction(this, elementModel);
    }

    /// <summary>
    /// 关闭按钮的点击事件
    /// </summary>
    public void CloseBtnClick()
    {
        // Shows the hidden original TV again before the copy that replaced it is destroyed.
        if (TVPrefab != null)
        {
          TVPrefab.gameObject.SetActive(true);

        }
        GameObject.DestroyImmediate(elementModel.gameObject);
        // The scene object is already destroyed at this point, so the callback gets a reference
        // that Unity treats as destroyed.
        CloseClickAction(this, elementModel);
    }

    /// <summary>
    ///元素填充的数据信息
    /// </summary>
    /// <param name="interaction"></param>
    public void FillInfo(InteractionElement interaction, int index, int allCount, Action<ElementItem, GameObject> ItemClickAction, Action<ElementItem, GameObject> CloseClickAction)
    {
        scrollRect = transform.GetComponentInParent<ScrollRect>();
        this.elementType = interaction.Type;
        this.CloseClickAction = CloseClickAction;
        this.ItemClickAction = ItemClickAction;
        // Must be stored before CreateElementObj, which reads the field rather than the parameter.
        this.interaction = interaction;
        // Keeps the text before the first '(': "Spot(1)" becomes "Spot", and a name without '('
        // stays whole.
        elementName = interaction.Name.Split('(')[0];
        //设置图片 设置灯光的物体
        CreateImage(elementName);
        CreateElementObj(elementName, elementType, index,allCount);
        // Fires the click listener that Awake pointed at ItemClick, right after the item is set
        // up.
        UIClickListener.Get(transform.gameObject).OnClick();
    }

    /// <summary>
    ///完全元素填充的数据信息
    /// </summary>
    public void FillNullInfo(Vector3 point,string elementName, ElementType elementType,GameObject tv,GameObject copyObj, Action<ElementItem, GameObject> ItemClickAction, Action<ElementItem, GameObject> CloseClickAction)
    {
        scrollRect = transform.GetComponentInParent<ScrollRect>();
        // Only a TV keeps the passed object, so that closing or ShowTVPrefab can show the original
        // again.
        if (elementType == ElementType.TV)
        {
            TVPrefab = tv;
        }
        // Stored as the enum name. The rest of the class compares it against ElementType values
        // converted with ToString.
        this.elementType = elementType.ToString();
        this.CloseClickAction = CloseClickAction;
        this.ItemClickAction = ItemClickAction;
        this.elementName = elementName;
        //设置图片 设置灯光的物体
        CreateImage(elementName);
        CreateFullElementObj(elementName, elementType,point,tv, copyObj);
        UIClickListener.Get(transform.gameObject).OnClick();
    }

    /// <summary>
    /// 灯光引入场景的
    /// </summary>
    public void FillModelExitsInfo(InteractionElement interaction, string elementName, GameObject lightObj, Action<ElementItem, GameObject> ItemClickAction, Action<ElementItem, GameObject> CloseClickAction)
    {
        scrollRect = transform.GetComponentInParent<ScrollRect>();
        // Marks a light that came with the model. Its close button is hidden below, so this item
        // can't destroy it.
        broughtModelLight = true;
        elementType = ElementType.Lighting.ToString();
        this.CloseClickAction = CloseClickAction;
        this.ItemClickAction = ItemClickAction;
        elementModel = lightObj;
        //设置图片 设置灯光的物体
        CreateImage(elementName);
        closeBtn.gameObject.SetActive(false);

        // Here names are compared against LightType enum names ("Spot", "Point"), which are the
        // names StructureElementInfo saves. Any other name gets no icon.
        if (elementName.Equals(LightType.Spot.ToString()))
        {
            CreateLightIcon("lightSpot");
        }
        else if (elementName.Equals(LightType.Point.ToString()))
        {
            CreateLightIcon("lightPoint");
        }

        // With no interaction the light is only adopted and given an icon, and its settings stay
        // as found.
        if (interaction != null)
        {

            Light light = lightObj.GetComponent<Light>();
            // A 0.2-unit cube collider, the size every light element in this class gets.
            BoxCollider lightCollider = light.gameObject.AddComponent<BoxCollider>();
            lightCollider.size = Vector3.one * 0.2f;

            if (elementName.Equals(LightType.Spot.ToString()))
            {
                light.type = LightType.Spot;
                // Only a spot light takes an angle. A point light keeps just its type.
                light.spotAngle = interaction.Light.Angle;
            }
            else if (elementName.Equals(LightType.Point.ToString()))
            {
                light.type = LightType.Point;
            }

            if (!string.IsNullOrEmpty(interaction.Light.Cookie))
            {
                // Loads the cookie texture by the saved name. If no such resource exists,
                // Resources.Load returns null and the light gets no cookie.
                light.cookie = Resources.Load<Texture2D>("EditModel/LightTextures/Prbs/" + interaction.Light.Cookie);
            }
            light.range = (interaction.Light.Range);
            light.intensity = (interaction.Light.Intensity);
            light.color = interaction.Light.Color;
            (light.transform).localPosition = interaction.Position;
            light.gameObject.layer = LayerMask.NameToLayer("Light");
        }
    }
    public bool broughtModelLight;

    /// <summary>
    /// 创建节点路径
    /// </summary>
    /// <param name="parentObj"></param>
    /// <param name="targetObj"></param>
    private void Nodepath(GameObject parentObj, GameObject targetObj)
    {
        // Cleared first because GetTargetObj builds the path by prepending to it.
        nodePath = string.Empty;
        GetTargetObj(parentObj, targetObj);
    }
    /// <summary>
    /// Walks up from targetObj one parent at a time until it reaches obj, prepending "/name" at
    /// each step, then trims the leading slash. For model M with child A and grandchild B, B gives
    /// "/B", A gives "/A/B", and reaching M gives "A/B". If the target is obj itself, the result is
    /// empty. obj must be an ancestor of targetObj.
    /// </summary>
    public void GetTargetObj(GameObject obj, GameObject targetObj)
    {
        if (targetObj != obj)
        {
            nodePath = "/" + targetObj.name + nodePath;
            targetObj = targetObj.transform.parent.gameObject;
            GetTargetObj(obj, targetObj);
        }
        else
        {
            nodePath = nodePath.TrimStart('/');
        }

    }

    /// <summary>
    /// 设置物体在场景中的坐标
    /// </summary>
    /// <param name="point"></param>
    private void SetParsetn(Vector3 point)
    {
        // A non-zero point is taken as a world position with a 0.01 z offset, and parenting keeps
        // that world position. For example, (1,2,3) gives (1,2,3.01). A zero point puts the object
        // at the model's local origin.
        if (point != Vector3.zero)
        {
            elementModel.transform.position = point + new Vector3(0, 0, 0.01f);
            elementModel.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
        }
        else
        {
            elementModel.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
            elementModel.transform.localPosition = point;
        }
    }
    /// <summary>
    /// 设置图片
    /// </summary>
    /// <param name="name"></param>
    private void CreateImage(string name)
    {
        // Removes every case-sensitive "light", so "lightSpot" looks up the sprite "Spot".
        name = name.Replace("light", string.Empty);
        Sprite sprite = Resources.Load<Sprite>("EditModel/element/" + name);

        if(sprite == null)
        {
            // Falls back to the "Tv1" sprite when no sprite matches the name.
            sprite = Resources.Load<Sprite>("EditModel/element/" + "Tv1");

        }
        itemImage.sprite = sprite;
    }
    /// <summary>
    /// 元素初始化数据
    /// </summary>
    /// <param name="elementName"></param>
    /// <param name="typeName"></param>
    private void CreateElementObj(string elementName, string typeName, int index, int allCount)
    {
        if (typeName == ElementType.Lighting.ToString())
        {
            // Lights are created by the helper under the model root with their index and total
            // count. They then get the standard small collider.
            elementModel = ElementDataReduction.CreateLightElemntObj(Singleton<UploadModelManager>.Instance.model.transform, interaction, index, allCount); 
            BoxCollider lightCollider = elementModel.AddComponent<BoxCollider>();
            lightCollider.size = Vector3.one * 0.2f;

            if (elementName.Equals(LightType.Spot.ToString()))
            {
                CreateLightIcon("lightSpot");
            }
            else if (elementName.Equals(LightType.Point.ToString()))
            {
                CreateLightIcon("lightPoint");
            }
            else
            {
                // Any light name other than Spot or Point gets the area light icon.
                CreateLightIcon("AreaLightSurf");
            }
        }
        else if (typeName == ElementType.TV.ToString())
        {
            elementModel = ElementDataReduction.CreateTvElementObj(Singleton<UploadModelManager>.Instance.model,
                Singleton<UploadModelManager>.Instance.model.transform, interaction,ref TVPrefab);
        }
        else
        {
            elementModel = ElementDataReduction.CreateOtherElement(Singleton<UploadModelManager>.Instance.model.transform, interaction);
            // Other element prefabs must carry a BoxCollider. It is switched on here.
            BoxCollider boxCollider = elementModel.GetComponent<BoxCollider>();
            boxCollider.enabled = true;//给其他元素开启碰撞器
        }
        // Puts every object in the hierarchy on the "Light" layer, including the root and any icon
        // added above.
        foreach (var item in elementModel.GetComponentsInChildren<Transform>())
        {
            item.gameObject.layer = LayerMask.NameToLayer("Light");
        }
    }

    /// <summary>
    /// 为所有属性填充新的值
    /// </summary>
    private void CreateFullElementObj(string elementsName, ElementType elementType, Vector3 point,GameObject tv,GameObject copyElement)
    {
        if (elementType == ElementType.TV)
        {
            // A new TV with no existing screen is either a fresh plane or a copy of copyElement,
            // placed by SetParsetn and named by a new GUID.
            if (tv == null)
            {
                if (copyElement == null)
                {
                    elementModel = GameObject.Instantiate(Resources.Load<GameObject>("EditModel/AssistPlane"));
                    // A 0.16 by 0.09 scale gives a 16:9 screen, tilted 90 degrees about x.
                    elementModel.transform.localScale = new Vector3(0.16f, 0.09f, 0.1f);
                    elementModel.transform.eulerAngles = new Vector3(90, 0, 0);  //卡顿问题
                }
                else
                {
                    elementModel = GameObject.Instantiate(copyElement);
                    elementModel.transform.localScale = copyElement.transform.localScale;
                }
                SetParsetn(point);
                elementModel.name = GUIDUtility.GUID;
            }
            else
            {
                // Over an existing TV, the new object takes the TV's parent, local position and
                // rotation. Its scale comes from the copy when one is given.
                if (copyElement == null)
                {
                    elementModel = GameObject.Instantiate(tv);
                    elementModel.transform.parent = tv.transform.parent;
                    elementModel.transform.localPosition = tv.transform.localPosition;
                    elementModel.transform.localScale = tv.transform.localScale;
                    elementModel.transform.localEulerAngles = tv.transform.localEulerAngles;
                }
                else
                {
                    elementModel = GameObject.Instantiate(copyElement);
                    elementModel.transform.parent = tv.transform.parent;
                    elementModel.transform.localPosition = tv.transform.localPosition;
                    elementModel.transform.localScale = copyElement.transform.localScale;
                    elementModel.transform.localEulerAngles = tv.transform.localEulerAngles;
                }
                // Gives the new screen its own Standard material, which the VideoPlayer below
                // overrides.
                elementModel.GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));
                // Takes the original TV's name, so StructureElementInfo, which uses the object
                // name as Node for TVs, saves the original's name.
                elementModel.name = tv.name;
                elementName = tv.name;
                // Hides the original so only the new screen shows until CloseBtnClick or
                // ShowTVPrefab shows it again.
                tv.SetActive(false);
            }
            elementModel.layer = LayerMask.NameToLayer("Light");
            // Every TV element gets a looping VideoPlayer that draws onto its material and starts
            // on the default video URL.
            VideoPlayer tvVideo = elementModel.AddComponent<VideoPlayer>();

            tvVideo.source = VideoSource.Url; //设置来源类型
            tvVideo.isLooping = true;
            tvVideo.renderMode = VideoRenderMode.MaterialOverride; //设置播放模式
            tvVideo.url = ElementConstant.TV_ONE; ;  //选择默认视频
            tvVideo.audioOutputMode = VideoAudioOutputMode.AudioSource; //音频输出
            // Sends the video's sound to a new AudioSource on the same object.
            tvVideo.SetTargetAudioSource(tvVideo.audioTrackCount, elementModel.AddComponent<AudioSource>());  //附带音频

        }
        else if (elementType == ElementType.Lighting)
        {
            // Reads the field, which FillNullInfo sets from the same argument before this call.
            if (elementName.Equals("AreaLightSurf"))
            {
                if (copyElement == null)
                {
                    elementModel = GameObject.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/AreaLightSurf"));
                }
                else
                {
                    elementModel = GameObject.Instantiate(copyElement);
                    elementModel.transform.localScale = copyElement.transform.localScale;
                }
                BoxCollider lightCollider = elementModel.AddComponent<BoxCollider>();
                lightCollider.size = Vector3.one * 0.2f;
                elementModel.layer = LayerMask.NameToLayer("Light");
                SetParsetn(point);
                elementModel.transform.parent = Singleton<UploadModelManager>.Instance.model.transform;
                elementModel.name = GUIDUtility.GUID;
                // The node path for area lights is computed at once. StructureElementInfo computes
                // it again before saving.
                Nodepath(Singleton<UploadModelManager>.Instance.model.gameObject, elementModel.gameObject);
                CreateLightIcon("AreaLightSurf");
            }
            else
            {
                Light lightTpe = null;
                if (copyElement == null)
                {
                    elementModel = GameObject.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/lightpoint"));
                   lightTpe = elementModel.GetComponent<Light>();
                    // New lights use the names "Spotlight" and "Pointlight", which differ from the
                    // LightType names used in FillModelExitsInfo. A spot light gets range 100 and
                    // a 90-degree tilt about x.
                    if (elementName.Equals("Spotlight"))
                    {
                        lightTpe.type = LightType.Spot;
                        lightTpe.range = 100f;
                        elementModel.transform.eulerAngles = new Vector3(90, 0, 0);
                        CreateLightIcon("lightSpot");
                    }
                    else if (elementName.Equals("Pointlight"))
                    {
                        lightTpe.type = LightType.Point;
                        CreateLightIcon("lightPoint");
                    }
                    // The same fixed colour is applied to both new spot and point lights.
                    lightTpe.color = new Color(1f, 0.7921569f, 0.5647059f);
                }
                else
                {
                    // A copied light keeps the copied light's settings, and only an icon is added.
                    elementModel = GameObject.Instantiate(copyElement);
                    lightTpe = elementModel.GetComponent<Light>();
                    if (elementName.Equals("Spotlight"))
                    {
                        CreateLightIcon("lightSpot");
                    }
                    else if (elementName.Equals("Pointlight"))
                    {
                        CreateLightIcon("lightPoint");
                    }
                }
                BoxCollider lightCollider = elementModel.AddComponent<BoxCollider>();
                lightCollider.size = Vector3.one * 0.2f;
                elementModel.layer = LayerMask.NameToLayer("Light");
                SetParsetn(point);
                elementModel.transform.parent = Singleton<UploadModelManager>.Instance.model.transform;
                // The Light sits on elementModel itself, so this renames elementModel with a GUID
                // and computes its path.
                lightTpe.name = GUIDUtility.GUID;
                Nodepath(Singleton<UploadModelManager>.Instance.model.gameObject, lightTpe.gameObject);
            }
        }
        else
        {
            if (copyElement == null)
            {
                elementModel = GameObject.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/" + elementName));
            }
            else
            {
                elementModel = GameObject.Instantiate(copyElement);
            }
            elementModel.name = elementModel.name.Replace("(Clone)", string.Empty);
            // Other prefabs must carry a BoxCollider, which is enabled here.
            BoxCollider lightCollider = elementModel.GetComponent<BoxCollider>();
            lightCollider.enabled = true;
            foreach (var item in elementModel.GetComponentsInChildren<Transform>())
            {
                item.gameObject.layer = LayerMask.NameToLayer("Light");
            }
            elementModel.name = GUIDUtility.GUID;
            SetParsetn(point);
            elementModel.transform.parent = Singleton<UploadModelManager>.Instance.model.transform;
        }
    }

    /// <summary>
    /// 为灯光生成灯光的icon
    /// </summary>
    /// <param name="lightType"></param>
    private void CreateLightIcon(string lightType)
    {
        // Adds an icon child at the element's local origin, with a sprite loaded from
        // "EditModel/Textures/" by the given name. Only the icon root is set to the "Light" layer.
        GameObject lightObj = Resources.Load<GameObject>("EditModel/LightItem");
        GameObject lightIcon = Instantiate(lightObj, elementModel.transform, false);
        lightIcon.transform.localPosition = Vector3.zero;
        SpriteRenderer iconType = lightIcon.GetComponent<SpriteRenderer>();
        iconType.sprite = Resources.Load<Sprite>("EditModel/Textures/" + lightType);
        lightIcon.layer = LayerMask.NameToLayer("Light");

    }

    /// <summary>
    /// 当前点击,取消 - - - - - 被选中
    /// </summary>
    public void NoSelectImage()
    {
        // Same effect as CancelSelect: hides the highlight.
        seleceImage.gameObject.SetActive(false);
    }
    public void SelectImage()
    {
        seleceImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// 获取物体类型
    /// </summary>
    public string GetElementType
    {
        get
        {
            return elementType;
        }
    }

    /// <summary>
    /// 获取灯光的类型
    /// </summary>
    public string GetLightType
    {
        get
        {
            // Returns the Light's type name, for example "Spot", when a Light component exists.
            // Otherwise it returns the stored element name, as for area lights and non-light
            // elements.
            if (elementModel.GetComponent<Light>() != null)
            {
                return elementModel.GetComponent<Light>().type.ToString();
            }
            return elementName;
        }
    }

    /// <summary>
    ///显示元素物体
    /// </summary>
    /// <param name="isTrue"></param>
    public void ShowElementObj(bool isTrue)
    {
        // Guarded because elementModel is destroyed when the close button is used.
        if (elementModel != null)
        {
            elementModel.gameObject.SetActive(isTrue);
        }
    }
    /// <summary>
    /// 设置灯光的开关
    /// </summary>
    /// <param name="isOpen"></param>
    public void SetLightingEnable(bool isOpen)
    {
        Light tran = elementModel.GetComponent<Light>();
        if (tran == null)
        {
            // An element with no Light component is taken to have an AreaLight.
            AreaLight light = elementModel.GetComponent<AreaLight>();
            light.enabled = isOpen;
        }
        else
        {
            tran.enabled = isOpen;
        }
    }

    /// <summary>
    /// 设置灯光阴影的开关
    /// </summary>
    /// <param name="isOpen"></param>
    public void SetLightingShadow(bool isOpen)
    {
        Light light = elementModel.GetComponent<Light>();
        // On means soft shadows, off means none. The element needs a Light component.
        if (isOpen)
        {
            light.shadows = LightShadows.Soft;
        }
        else
        {
            light.shadows = LightShadows.None;
        }
    }

    /// <summary>
    /// 显示TVPrefab
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowTVPrefab(bool isShow)
    {
        if (TVPrefab != null)
        {
            TVPrefab.gameObject.SetActive(isShow);
        }
    }
    /// <summary>
    /// 交互预览获取物体类型所对应的属性
    /// </summary>
    /// <returns></returns>
    public InteractionElement StructureElementInfo()
    {

        // Recomputes the path first, since the object may have moved in the hierarchy since it was
        // created.
        Nodepath(Singleton<UploadModelManager>.Instance.model.gameObject, elementModel.gameObject);
        InteractionElement interaction = new InteractionElement();
        interaction.Type = elementType;
        interaction.Name = elementName;
        interaction.Position = elementModel.transform.localPosition;
        interaction.Scale = elementModel.transform.localScale;
        interaction.Rotion = elementModel.transform.localEulerAngles;
        if (elementType == ElementType.TV.ToString())
        {
            // TVs are saved by object name, which is the original TV's name for copies and a GUID
            // for new screens. Other elements are saved by path.
            interaction.Node = elementModel.name;
        }
        else
        {
            interaction.Node = nodePath;
        }
        if (elementType.Equals(ElementType.Lighting.ToString()))
        {
            Light light = elementModel.GetComponent<Light>();
            if (light == null)
            {
                AreaLight areaLight = elementModel.GetComponent<AreaLight>();
                // Area lights are saved under a fixed name with range 0, taking intensity, colour
                // and angle from the AreaLight fields.
                interaction.Name = "AreaLightSurf";
                interaction.Light = new LightElement();
                interaction.Light.Range = 0;
                interaction.Light.Intensity = areaLight.m_Intensity;
                interaction.Light.Color = areaLight.m_Color;
                interaction.Light.Angle = areaLight.m_Angle;
            }
            else
            {
                // Saves the LightType name ("Spot", "Point"), the form FillModelExitsInfo compares
                // against when the light is loaded again.
                interaction.Name = light.type.ToString();
                interaction.Light = new LightElement();
                interaction.Light.Range = light.range;
                interaction.Light.Intensity = light.intensity;
                interaction.Light.Color = light.color;
                if (light.cookie != null)
                {
                    interaction.Light.Cookie = light.cookie.ToString();
                }
                // For any light that isn't a point light, the cookie is saved by texture name,
                // replacing the value written just above. That is the name FillModelExitsInfo
                // loads from the Resources folder.
                if (!light.type.Equals(LightType.Point) && (light.cookie != null))
                {
                    interaction.Light.Cookie = light.cookie.name;
                }
                if (light.type.Equals(LightType.Spot))
                {
                    interaction.Light.Angle = light.spotAngle;
                }
            }
        }
        else if (elementType.Equals(ElementType.TV.ToString()))
        {
            interaction.Video = ElementConstant.TV_ONE;
        }
        // Logs the node and name at error level each time an element is saved.
        Debug.LogError(interaction.Node+"    保存的名字是：  "+interaction.Name);
        return interaction;
    }

    /// <summary>
    /// 取消选中状态
    /// </summary>
    public void CancelSelect()
    {
        seleceImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 不是同类型的元素被选中，当前元素不让点击
    /// </summary>
    /// <param name="type"></param>
    public void IsSameTypeElement(string type)
    {
        // Dims an item of another type to 0.1 alpha and turns off raycasts on its image so it
        // can't be clicked. Nothing in this class undoes this.
        if (!type.Equals(elementType))
        {
            canvasGroup.alpha = 0.1f;
            itemImage.raycastTarget = false;
        }
    }

    /// <summary>
    /// Drag events land on this item because it implements the drag handlers. Forwarding them lets
    /// the list still scroll when a drag starts on an item.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }
}
