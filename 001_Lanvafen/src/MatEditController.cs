using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

#if Script
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
#endif

public class MatEditController : UIController
{
    List<GameObject> renderingTypes;

    GameObject operatingBtn;

    MatEditView matEditView;

    Dictionary<GameObject, ModelEditModel.ColorBtnInfo> dicColorBtnInfo = new Dictionary<GameObject, ModelEditModel.ColorBtnInfo>();

    Dictionary<GameObject, ModelEditModel.UploadTextureInfo> dicUploadBtnInfo = new Dictionary<GameObject, ModelEditModel.UploadTextureInfo>();

    public MatEditController() : base(UIType.MatEditView, UILayer.Middle, UIDepth.Forward)
    {

    }

    public override void PassValue(object[] args)
    {
        base.PassValue(args);
    }

    protected override void SetView()
    {
        matEditView = view as MatEditView;

        Singleton<ModelEditModel>.Instance.listTex = Singleton<UploadModelManager>.Instance.Tex;
        Singleton<ModelEditModel>.Instance.listNorTex = Singleton<UploadModelManager>.Instance.norTex;

        SetRenderType();

        UIClickListener.Get(matEditView.baseColorBtn.gameObject).ClickHandler = BaseColorBtnClick;
        UIClickListener.Get(matEditView.selfLuminusColorBtn.gameObject).ClickHandler = OnEmissionColorImageClick;
        UIClickListener.Get(matEditView.specularColorBtn.gameObject).ClickHandler = OnSpecularColorImageClick;

        AddListender();

        //---Shader-----
        UIClickListener.Get(matEditView.metalCheck).ClickHandler = OnSpecularCheckClick;
        UIClickListener.Get(matEditView.specularCheck).ClickHandler = OnSpecularCheckClick;

        UIClickListener.Get(matEditView.uploadBaseTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             OpenTexturePanel(go, TextureType.MainTex);
         };
        UIClickListener.Get(matEditView.uploadAOTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             OpenTexturePanel(go, TextureType.OcclusionMap);
         };
        UIClickListener.Get(matEditView.uploadHeightTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             OpenTexturePanel(go, TextureType.ParallaxMap);
         };
        UIClickListener.Get(matEditView.uploadSelfLuminusTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             OpenTexturePanel(go, TextureType.EmissionMap);
         };
        UIClickListener.Get(matEditView.uploadSecondaryBaseTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             OpenTexturePanel(go, TextureType.DetailAlbedoMap);
         };
        UIClickListener.Get(matEditView.uploadSecondaryNormalTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             OpenTexturePanel(go, TextureType.DetailNormalMap);
         };
        UIClickListener.Get(matEditView.uploadNormalTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             OpenTexturePanel(go, TextureType.BumpMap);
         };
        UIClickListener.Get(matEditView.uploadRoughnessTexture.gameObject).ClickHandler = (GameObject go) =>
        {
            OpenTexturePanel(go, TextureType.SpecGlossMap);
        };
        UIClickListener.Get(matEditView.uploadSpecularOrMetallicityTexture.gameObject).ClickHandler = (GameObject go) =>
         {
             if (ModelEditHelper.IsSpecular(Singleton<ModelEditModel>.Instance.selected))
             {
                 OpenTexturePanel(go, TextureType.SpecGlossMap);
             }
             else
             {
                 OpenTexturePanel(go, TextureType.MetallicGlossMap);
             }
         };

        ShowMatInfo(Singleton<ModelEditModel>.Instance.selected);

        matEditView.baseColorInput.onEndEdit.AddListener(BaseColorInputEdit);
        matEditView.specularColorInput.onEndEdit.AddListener(SpecularColorInputEdit);
        matEditView.selfLuminusInput.onEndEdit.AddListener(SelfLuminusInputEdit);

        UIClickListener.Get(matEditView.tile.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Tile");
        };
        UIClickListener.Get(matEditView.woodFloor.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Floor");
        };
        UIClickListener.Get(matEditView.metal.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Metal");
        };
        UIClickListener.Get(matEditView.glass.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Glass");
        };
        UIClickListener.Get(matEditView.plastic.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Plastic");
        };
        UIClickListener.Get(matEditView.cloth.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Cloth");
        };
        UIClickListener.Get(matEditView.leatherwear.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Leather");
        };
        UIClickListener.Get(matEditView.botany.gameObject).ClickHandler = (GameObject go) =>
        {
            SetMatConfig("Plant");
        };
    }

    void SetMatConfig(string str)
    {
        Lanvafen.HouseBox.Models.MaterialConfig materialConfig = ModelEditHelper.GetMaterialInfo(Resources.Load<Material>("PrefabEffect/"+ str), Singleton<ModelEditModel>.Instance.selected);
        ModelEditHelper.SetMaterialInfo(Singleton<ModelEditModel>.Instance.selected,materialConfig,Singleton<ModelEditModel>.Instance.listTex, Singleton<ModelEditModel>.Instance.listNorTex);
        (Singleton<UIManager>.Instance.GetController(UIType.MatEditView) as MatEditController).ShowMatInfo(Singleton<ModelEditModel>.Instance.selected);
    }
    void AddListender()
    {
        matEditView.baseTillXSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatMainTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetMainTilling(Singleton<ModelEditModel>.Instance.selected).y)); };
        EndValueListener(matEditView.baseTillXSliderGroups, (flo) => { ModelEditHelper.SetMatMainTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetMainTilling(Singleton<ModelEditModel>.Instance.selected).y)); });

        matEditView.baseTillYSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatMainTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetMainTilling(Singleton<ModelEditModel>.Instance.selected).x, flo)); };
        EndValueListener(matEditView.baseTillYSliderGroups, (flo) => { ModelEditHelper.SetMatMainTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetMainTilling(Singleton<ModelEditModel>.Instance.selected).x, flo)); });

        matEditView.displaceXSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatMainOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetMainOffset(Singleton<ModelEditModel>.Instance.selected).y)); };
        EndValueListener(matEditView.displaceXSliderGroups, (flo) => { ModelEditHelper.SetMatMainOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetMainOffset(Singleton<ModelEditModel>.Instance.selected).y)); });

        matEditView.displaceYSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatMainOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetMainOffset(Singleton<ModelEditModel>.Instance.selected).x, flo)); };
        EndValueListener(matEditView.displaceYSliderGroups, (flo) => { ModelEditHelper.SetMatMainOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetMainOffset(Singleton<ModelEditModel>.Instance.selected).x, flo)); });

        matEditView.secTillingXGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatDetailTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetDetailTilling(Singleton<ModelEditModel>.Instance.selected).y)); };
        EndValueListener(matEditView.secTillingXGroups, (flo) => { ModelEditHelper.SetMatDetailTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetDetailTilling(Singleton<ModelEditModel>.Instance.selected).y)); });

        matEditView.secTillingYGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatDetailTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetDetailTilling(Singleton<ModelEditModel>.Instance.selected).x, flo)); };
        EndValueListener(matEditView.secTillingYGroups, (flo) => { ModelEditHelper.SetMatDetailTilling(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetDetailTilling(Singleton<ModelEditModel>.Instance.selected).x, flo)); });

        matEditView.secDisplaceXGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatDetailOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetDetailOffset(Singleton<ModelEditModel>.Instance.selected).y)); };
        EndValueListener(matEditView.secDisplaceXGroups, (flo) => { ModelEditHelper.SetMatDetailOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(flo, ModelEditHelper.GetDetailOffset(Singleton<ModelEditModel>.Instance.selected).y)); });

        matEditView.secDisplaceYGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatDetailOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetDetailOffset(Singleton<ModelEditModel>.Instance.selected).x, flo)); };
        EndValueListener(matEditView.secDisplaceYGroups, (flo) => { ModelEditHelper.SetMatDetailOffset(Singleton<ModelEditModel>.Instance.selected, new Vector2(ModelEditHelper.GetDetailOffset(Singleton<ModelEditModel>.Instance.selected).x, flo)); });

        matEditView.secondaryNormalGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatDetailNormal(Singleton<ModelEditModel>.Instance.selected, flo); };
        EndValueListener(matEditView.secondaryNormalGroups, (flo) => { ModelEditHelper.SetMatDetailNormal(Singleton<ModelEditModel>.Instance.selected, flo); });

        matEditView.alphaSliderGroups.MinValue = 0;
        matEditView.alphaSliderGroups.MaxValue = 1;
        matEditView.alphaSliderGroups.Multiples = 0.01f;
        matEditView.alphaSliderGroups.onValueChanged = (flo) =>
        {
            float alpha = flo;
            Color color = ModelEditHelper.GetMainColor(Singleton<ModelEditModel>.Instance.selected);
            color.a = alpha;
            ModelEditHelper.SetMatBase(Singleton<ModelEditModel>.Instance.selected, color);
        };
        EndValueListener(matEditView.alphaSliderGroups, (flo) =>
        {
            float alpha = flo;
            Color color = ModelEditHelper.GetMainColor(Singleton<ModelEditModel>.Instance.selected);
            color.a = alpha;
            ModelEditHelper.SetMatBase(Singleton<ModelEditModel>.Instance.selected, color);
        });

        matEditView.normalGroups.Multiples = 0.1f;
        matEditView.normalGroups.onValueChanged = (flo) => { Singleton<ModelEditModel>.Instance.selected.SetFloat("_BumpScale", flo); };
        EndValueListener(matEditView.normalGroups, (flo) => { Singleton<ModelEditModel>.Instance.selected.SetFloat("_BumpScale", flo); });

        matEditView.metallicSliderGroups.MinValue = 0;
        matEditView.metallicSliderGroups.MaxValue = 1;
        matEditView.metallicSliderGroups.Multiples = 0.01f;
        matEditView.metallicSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatMetallicity(Singleton<ModelEditModel>.Instance.selected, flo); };
        EndValueListener(matEditView.metallicSliderGroups, (flo) => { ModelEditHelper.SetMatMetallicity(Singleton<ModelEditModel>.Instance.selected, flo); });

        matEditView.aoSliderGroups.MinValue = 0;
        matEditView.aoSliderGroups.MaxValue = 1;
        matEditView.aoSliderGroups.Multiples = 0.01f;
        matEditView.aoSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatOcclusionStrength(Singleton<ModelEditModel>.Instance.selected, flo); };
        EndValueListener(matEditView.aoSliderGroups, (flo) => { ModelEditHelper.SetMatOcclusionStrength(Singleton<ModelEditModel>.Instance.selected, flo); });

        matEditView.heightSliderGroups.MinValue = 0.005f;
        matEditView.heightSliderGroups.MaxValue = 0.08f;
        matEditView.heightSliderGroups.Multiples = 0.001f;
        matEditView.heightSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatParallax(Singleton<ModelEditModel>.Instance.selected, flo); };
        EndValueListener(matEditView.heightSliderGroups, (flo) => { ModelEditHelper.SetMatParallax(Singleton<ModelEditModel>.Instance.selected, flo); });

        matEditView.emissionGroups.MinValue = 1;
        matEditView.emissionGroups.MaxValue = 10;
        matEditView.emissionGroups.Multiples = 0.1f;
        matEditView.emissionGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatEmissionColor(Singleton<ModelEditModel>.Instance.selected, matEditView.selfLuminusColorBtn.color, flo); };
        EndValueListener(matEditView.emissionGroups, (flo) => { ModelEditHelper.SetMatEmissionColor(Singleton<ModelEditModel>.Instance.selected, matEditView.selfLuminusColorBtn.color, flo); });
        matEditView.smoothSliderGroups.MinValue = 0;
        matEditView.smoothSliderGroups.MaxValue = 1;
        matEditView.smoothSliderGroups.Multiples = 0.01f;
        matEditView.smoothSliderGroups.onValueChanged = (flo) => { ModelEditHelper.SetMatSmooth(Singleton<ModelEditModel>.Instance.selected, flo); };
        EndValueListener(matEditView.smoothSliderGroups, (flo) => { ModelEditHelper.SetMatSmooth(Singleton<ModelEditModel>.Instance.selected, flo); });
    }
    /// <summary>
    /// 值改变后状态处理
    /// </summary>
    /// <param name="newSilder"></param>
    /// <param name="action"></param>
    void EndValueListener(NewSliderGroups newSilder, Action<float> action)
    {
        newSilder.endValue = (flo) =>
        {
            action(flo);
            Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.idStyle, false);
            ModelRedoHelper.AddStep();
        };
    }

    void RemoveListener(NewSliderGroups newSilder)
    {
        newSilder.onValueChanged = null;
        newSilder.endValue = null;
    }

    void SelfLuminusInputEdit(string value)
    {
        Color color = HexToRGB(value);
        matEditView.selfLuminusColorBtn.GetComponent<Image>().color = color;
        ModelEditHelper.SetMatEmissionColor(Singleton<ModelEditModel>.Instance.selected, color, matEditView.emissionGroups.Value);
    }

    void SpecularColorInputEdit(string value)
    {
        Color color = HexToRGB(value);
        matEditView.specularColorBtn.GetComponent<Image>().color = color;
        ModelEditHelper.SetMatSpecular(Singleton<ModelEditModel>.Instance.selected, color);
    }

    void BaseColorInputEdit(string value)
    {
        Color color = HexToRGB(value);
        matEditView.baseColorBtn.GetComponent<Image>().color = color;
        color.a = ModelEditHelper.GetMatAlpha(Singleton<ModelEditModel>.Instance.selected);
        ModelEditHelper.SetMatBase(Singleton<ModelEditModel>.Instance.selected, color);
    }

    Color HexToRGB(string hex)
    {
        Color color;
        if (ColorUtility.TryParseHtmlString("#" + hex, out color))
        {
            return color;
        }
        else
        {
            return new Color(1, 1, 1, 1);
        }
    }

    public void ShowMaterialPanel(bool isTrue)
    {
        matEditView.materialPanel.gameObject.SetActive(isTrue);
        matEditView.advanced.gameObject.SetActive(!isTrue);
    }

    public void SetSelectStyleInfo()
    {
        if (view != null)
        {
            ShowMatInfo(Singleton<ModelEditModel>.Instance.selected);
        }
    }
    #region 纹理图部分

    void OpenTexturePanel(GameObject go, TextureType type)
    {
        matEditView.texturesPanel.gameObject.SetActive(true);
        matEditView.texturesPanel.FillInfo(go, type, () => { SetMetallicitySliderEnable(); }, null);
    }

    #endregion

    #region 掉色器 基本颜色 发光颜色 高光颜色
    void BaseColorBtnClick(GameObject go)
    {
        matEditView.paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, matEditView.baseColorInput, ModelEditModel.ColorType.MainColor);
        matEditView.palettePanel.gameObject.SetActive(true);
        matEditView.paletteSubView.InitByColor(go.GetComponent<Image>().color);
        matEditView.paletteSubView.OnValueChange += OnPaletteValueChanged;
        Singleton<ModelEditModel>.Instance.oldColor = dicColorBtnInfo[operatingBtn].colorImage.color;
        RectTransform rectTransform = matEditView.palettePanel as RectTransform;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, (go.transform as RectTransform).anchoredPosition.y);
        matEditView.texturesPanel.gameObject.SetActive(false);
    }


    public void RecordColor()
    {
        if (dicColorBtnInfo[operatingBtn].colorImage.color != Singleton<ModelEditModel>.Instance.oldColor)
        {
            ModelRedoHelper.redoState = RedoState.None;
            Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.idStyle, false);
            ModelRedoHelper.AddStep();
        }
    }

    void OnEmissionColorImageClick(GameObject go)
    {
        matEditView.paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, matEditView.selfLuminusInput, ModelEditModel.ColorType.EmissionColor);
        matEditView.palettePanel.gameObject.SetActive(true);
        matEditView.paletteSubView.InitByColor(go.GetComponent<Image>().color);
        matEditView.paletteSubView.OnValueChange += OnPaletteValueChanged;
        Singleton<ModelEditModel>.Instance.oldColor = dicColorBtnInfo[operatingBtn].colorImage.color;
        RectTransform rectTransform = matEditView.palettePanel as RectTransform;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, (go.transform as RectTransform).anchoredPosition.y);
        matEditView.texturesPanel.gameObject.SetActive(false);
    }

    void OnSpecularColorImageClick(GameObject go)
    {
        matEditView.paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, matEditView.specularColorInput, ModelEditModel.ColorType.SpecularColor);
        matEditView.palettePanel.gameObject.SetActive(true);
        matEditView.paletteSubView.InitByColor(go.GetComponent<Image>().color);
        matEditView.paletteSubView.OnValueChange += OnPaletteValueChanged;
        Singleton<ModelEditModel>.Instance.oldColor = dicColorBtnInfo[operatingBtn].colorImage.color;
        RectTransform rectTransform = matEditView.palettePanel as RectTransform;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, (go.transform as RectTransform).anchoredPosition.y);
        matEditView.texturesPanel.gameObject.SetActive(false);
    }

    void OnPaletteValueChanged(Color color)
    {
        dicColorBtnInfo[operatingBtn].colorImage.color = color;
        dicColorBtnInfo[operatingBtn].colorInput.text = ColorUtility.ToHtmlStringRGBA(color);
        switch (dicColorBtnInfo[operatingBtn].colorType)
        {
            case ModelEditModel.ColorType.MainColor:
                color.a = ModelEditHelper.GetMatAlpha(Singleton<ModelEditModel>.Instance.selected);
                ModelEditHelper.SetMatBase(Singleton<ModelEditModel>.Instance.selected, color);
                break;
            case ModelEditModel.ColorType.SpecularColor:
                ModelEditHelper.SetMatSpecular(Singleton<ModelEditModel>.Instance.selected, color);
                break;
            case ModelEditModel.ColorType.EmissionColor:
                ModelEditHelper.SetMatEmissionColor(Singleton<ModelEditModel>.Instance.selected, color, matEditView.emissionGroups.Value);
                break;
            default:
                break;
        }
    }

    void CacheColorBtn(GameObject colorImage, InputField input, ModelEditModel.ColorType colorType)
    {
        if (!dicColorBtnInfo.ContainsKey(colorImage))
        {
            ModelEditModel.ColorBtnInfo info = new ModelEditModel.ColorBtnInfo();
            info.colorImage = colorImage.GetComponent<Image>();
            info.colorType = colorType;
            info.colorInput = input;
            dicColorBtnInfo.Add(colorImage, info);
        }
        else
        {
            dicColorBtnInfo[colorImage].colorImage = colorImage.GetComponent<Image>();
            dicColorBtnInfo[colorImage].colorType = colorType;
            dicColorBtnInfo[colorImage].colorInput = input;
        }
    }
    #endregion
    #region 设置渲染模式
    void SetRenderType()
    {
        renderingTypes = new List<GameObject>();
        for (int i = 0; i < matEditView.renderingPanel.childCount; i++)
        {
            GameObject childObj = matEditView.renderingPanel.GetChild(i).gameObject;
            UIClickListener.Get(childObj).ClickHandler += RenderTypeHandler;
            renderingTypes.Add(childObj);
        }
    }

    private void RenderTypeHandler(GameObject obj)
    {
        if (obj.name.Equals("Opaque"))
        {
            Common.SetupMaterialWithBlendMode(Singleton<ModelEditModel>.Instance.selected, BlendMode.Opaque);
            SetRenderTypeBtnState(obj.name);
        }
        else if (obj.name.Equals("TransparentCutout"))
        {
            Common.SetupMaterialWithBlendMode(Singleton<ModelEditModel>.Instance.selected, BlendMode.Cutout);
            SetRenderTypeBtnState(obj.name);
        }
        else if (obj.name.Equals("TransparentFade"))
        {
            Common.SetupMaterialWithBlendMode(Singleton<ModelEditModel>.Instance.selected, BlendMode.Fade);
            SetRenderTypeBtnState(obj.name);
        }
        else if (obj.name.Equals("Transparent"))
        {
            Common.SetupMaterialWithBlendMode(Singleton<ModelEditModel>.Instance.selected, BlendMode.Transparent);
            SetRenderTypeBtnState(obj.name);
        }
        Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.idStyle,false);
        ModelRedoHelper.AddStep();
    }
    #endregion
    #region 展开详细材质信息

    public void ShowMatInfo(Material selectedMat)
    {
        GetRenderType(selectedMat);
        float alpha = ModelEditHelper.GetMatAlpha(selectedMat);
        Color mainColor = ModelEditHelper.GetMatMainColor(selectedMat);
        Color colorwithoutalpha = new Color(mainColor.r, mainColor.g, mainColor.b, 1);
        matEditView.baseColorBtn.color = colorwithoutalpha;
        matEditView.baseColorInput.text = ColorUtility.ToHtmlStringRGBA(colorwithoutalpha);
        RemoveListener(matEditView.alphaSliderGroups);
        matEditView.alphaSliderGroups.InitValue = alpha;
        SetBtnTexture(matEditView.uploadBaseTexture.gameObject, ModelEditHelper.GetMatMainTexture(selectedMat));

        SetBtnTexture(matEditView.uploadHeightTexture.gameObject, selectedMat.GetTexture("_ParallaxMap"));
        float heightStrength = selectedMat.GetFloat("_Parallax");
        RemoveListener(matEditView.heightSliderGroups);
        matEditView.heightSliderGroups.InitValue = heightStrength;
        float smooth = ModelEditHelper.GetMatSmooth(selectedMat);
        RemoveListener(matEditView.smoothSliderGroups);
        matEditView.smoothSliderGroups.InitValue = smooth;
        Shader shader = selectedMat.shader;
        if (shader.name == "Standard (Specular setup)")
        {
            ShowShader(matEditView.specularCheck.name);
        }
        else if (shader.name == "Standard")
        {
            ShowShader(matEditView.metalCheck.name);
        }
        else//Roughness
        {
        }
        RemoveListener(matEditView.normalGroups);
        matEditView.normalGroups.InitValue = ModelEditHelper.GetMatNormalValue(selectedMat);
        SetBtnTexture(matEditView.uploadNormalTexture.gameObject, ModelEditHelper.GetMatNormalTexture(selectedMat));
        RemoveListener(matEditView.aoSliderGroups);
        matEditView.aoSliderGroups.InitValue = ModelEditHelper.GetMatAO(selectedMat);
        SetBtnTexture(matEditView.uploadAOTexture.gameObject, ModelEditHelper.GetMatAOTexture(selectedMat));
        Color strength = ModelEditHelper.GetMatEmissionColor(selectedMat);
        GetStrength(strength);
        matEditView.selfLuminusInput.text = ColorUtility.ToHtmlStringRGBA(strength / matEditView.emissionGroups.Value);
        SetBtnTexture(matEditView.uploadSelfLuminusTexture.gameObject, ModelEditHelper.GetMatEmissionTexture(selectedMat));

        SetBtnTexture(matEditView.uploadSecondaryBaseTexture.gameObject, ModelEditHelper.GetDetailMainTexture(selectedMat));
        SetBtnTexture(matEditView.uploadSecondaryNormalTexture.gameObject, ModelEditHelper.GetDetailNormalTexture(selectedMat));
        SetMetallicitySliderEnable();
        RemoveListener(matEditView.secondaryNormalGroups);
        matEditView.secondaryNormalGroups.InitValue = ModelEditHelper.GetDetailNormalValue(selectedMat);
        RemoveListener(matEditView.baseTillXSliderGroups);
        matEditView.baseTillXSliderGroups.InitValue = ModelEditHelper.GetMainTilling(selectedMat).x;
        RemoveListener(matEditView.baseTillYSliderGroups);
        matEditView.baseTillYSliderGroups.InitValue = ModelEditHelper.GetMainTilling(selectedMat).y;
        RemoveListener(matEditView.displaceXSliderGroups);
        matEditView.displaceXSliderGroups.InitValue = ModelEditHelper.GetMainOffset(selectedMat).x;
        RemoveListener(matEditView.displaceYSliderGroups);
        matEditView.displaceYSliderGroups.InitValue = ModelEditHelper.GetMainOffset(selectedMat).y;
        RemoveListener(matEditView.secTillingXGroups);
        RemoveListener(matEditView.secTillingYGroups);
        RemoveListener(matEditView.secDisplaceXGroups);
        RemoveListener(matEditView.secDisplaceYGroups);
        matEditView.secTillingXGroups.InitValue = ModelEditHelper.GetDetailTilling(selectedMat).x;
        matEditView.secTillingYGroups.InitValue = ModelEditHelper.GetDetailTilling(selectedMat).y;
        matEditView.secDisplaceXGroups.InitValue = ModelEditHelper.GetDetailOffset(selectedMat).x;
        matEditView.secDisplaceYGroups.InitValue = ModelEditHelper.GetDetailOffset(selectedMat).y;
        AddListender();
    }
    /// <summary>
    /// 获取自发光强度
    /// </summary>
    /// <param name="selfLuminusColor"></param>
    void GetStrength(Color selfLuminusColor)
    {
        if (selfLuminusColor.r > 1 || selfLuminusColor.g > 1 || selfLuminusColor.b > 1)
        {
            float max = selfLuminusColor.r;
            if (selfLuminusColor.g > selfLuminusColor.r)
            {
                if (selfLuminusColor.b > selfLuminusColor.g)
                {
                    max = selfLuminusColor.b;
                }
                else
                {
                    max = selfLuminusColor.g;
                }
            }
            else if (selfLuminusColor.b > selfLuminusColor.r)
            {
                max = selfLuminusColor.b;
            }
            matEditView.selfLuminusColorBtn.color = selfLuminusColor / max;
            matEditView.emissionGroups.InitValue = max;
        }
        else
        {
            matEditView.selfLuminusColorBtn.color = selfLuminusColor / 1;
            matEditView.emissionGroups.InitValue = 1;
        }
    }

    void SetBtnTexture(GameObject btn, Texture texture)
    {
        btn.GetComponent<Image>().enabled = true;
        GameObject child = btn.transform.GetChild(0).gameObject;
        child.GetComponent<RawImage>().texture = texture;
        if (texture != null)
        {
            child.GetComponent<RawImage>().name = texture.name;
        }
        else
        {
            child.GetComponent<RawImage>().name = string.Empty;
        }
        bool tex = texture == null ? true : false;
        child.SetActive(!tex);
        if (child.activeInHierarchy)
        {
            btn.GetComponent<Image>().enabled = false;
        }
    }
    #endregion
    #region 替换Shader
    void ShowShader(string name)
    {
        if (name.Equals("SpecularCheck"))
        {
            matEditView.specularCheck.transform.GetChild(0).gameObject.SetActive(true);
            matEditView.metalCheck.transform.GetChild(0).gameObject.SetActive(false);
            matEditView.specularColorBtn.gameObject.SetActive(true);
            matEditView.specularColorInput.gameObject.SetActive(true);
            matEditView.metallicSliderGroups.gameObject.SetActive(false);
            matEditView.specularColor.gameObject.SetActive(true);
            matEditView.metallicity.gameObject.SetActive(false);
            ShowSpecularInfo(Singleton<ModelEditModel>.Instance.selected);
            matEditView.uploadRoughnessTexture.gameObject.SetActive(false);
        }
        else if (name.Equals("MetalCheck"))
        {
            matEditView.metalCheck.transform.GetChild(0).gameObject.SetActive(true);
            matEditView.specularCheck.transform.GetChild(0).gameObject.SetActive(false);
            matEditView.specularColorBtn.gameObject.SetActive(false);
            matEditView.specularColorInput.gameObject.SetActive(false);
            matEditView.metallicSliderGroups.gameObject.SetActive(true);
            matEditView.specularColor.gameObject.SetActive(false);
            matEditView.metallicity.gameObject.SetActive(true);
            ShowMetalicityInfo(Singleton<ModelEditModel>.Instance.selected);
            matEditView.uploadRoughnessTexture.gameObject.SetActive(false);
        }
        else
        {
            matEditView.metalCheck.transform.GetChild(0).gameObject.SetActive(false);
            matEditView.specularCheck.transform.GetChild(0).gameObject.SetActive(false);
            matEditView.specularColorBtn.gameObject.SetActive(false);
            matEditView.specularColorInput.gameObject.SetActive(false);
            matEditView.metallicSliderGroups.gameObject.SetActive(true);
            matEditView.specularColor.gameObject.SetActive(false);
            matEditView.metallicity.gameObject.SetActive(true);
            ShowRoughness(Singleton<ModelEditModel>.Instance.selected);
            matEditView.uploadRoughnessTexture.gameObject.SetActive(true);
        }
    }

    void ShowRoughness(Material mat)
    {
        float metallic = ModelEditHelper.GetMatMetallicity(mat);
        matEditView.metallicSliderGroups.InitValue = metallic;
    }

    void ShowSpecularInfo(Material mat)
    {
        Color specularColor = ModelEditHelper.GetMatSpecularColor(mat);
        matEditView.specularColorBtn.color = specularColor;
        matEditView.specularColorInput.text = ColorUtility.ToHtmlStringRGBA(specularColor);
        SetBtnTexture(matEditView.uploadSpecularOrMetallicityTexture.gameObject, ModelEditHelper.GetMatSpecularTexture(Singleton<ModelEditModel>.Instance.selected));
    }

    void ShowMetalicityInfo(Material mat)
    {
        float metallic = ModelEditHelper.GetMatMetallicity(mat);
        matEditView.metallicSliderGroups.InitValue = metallic;
        SetBtnTexture(matEditView.uploadSpecularOrMetallicityTexture.gameObject, ModelEditHelper.GetMatMetallicityTexture(Singleton<ModelEditModel>.Instance.selected));
        SetMetallicitySliderEnable();
    }

    void SetMetallicitySliderEnable()
    {
        RawImage matTexture = matEditView.uploadSpecularOrMetallicityTexture.GetComponentInChildren<RawImage>(true);
        if (matTexture.texture != null)
        {
            matEditView.metallicSliderGroups.GetComponent<CanvasGroup>().alpha = 0.2f;
            matEditView.metallicSliderGroups.transform.Find("Mask").gameObject.SetActive(true);
        }
        else
        {
            matEditView.metallicSliderGroups.GetComponent<CanvasGroup>().alpha = 1.0f;
            matEditView.metallicSliderGroups.transform.Find("Mask").gameObject.SetActive(false);
        }
    }
    #endregion
    #region 设置材质是否透明
    void GetRenderType(Material mat)
    {
        if (mat == null)
        {
            return;
        }
        string renderType = mat.GetTag("RenderType", true);
        SetRenderTypeBtnState(renderType);
    }

    void SetRenderTypeBtnState(string mode)
    {
        for (int i = 0; i < renderingTypes.Count; i++)
        {
            if (mode.Equals(renderingTypes[i].name))
            {
                renderingTypes[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                renderingTypes[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }
    #endregion
    private void OnSpecularCheckClick(GameObject go)
    {
        BlendMode blendMode;
        switch (Singleton<ModelEditModel>.Instance.selected.GetTag("RenderType", true))
        {
            case "Opaque":
                blendMode = BlendMode.Opaque;
                break;
            case "TransparentCutout":
                blendMode = BlendMode.Cutout;
                break;
            case "TransparentFade":
                blendMode = BlendMode.Fade;
                break;
            case "Transparent":
                blendMode = BlendMode.Transparent;
                break;
            default:
                blendMode = BlendMode.Opaque;
                break;
        }
        if (go.name.Equals("SpecularCheck"))
        {
            Singleton<ModelEditModel>.Instance.selected.shader = Shader.Find("Standard (Specular setup)");
        }
        else if (go.name.Equals("MetalCheck"))
        {
            Singleton<ModelEditModel>.Instance.selected.shader = Shader.Find("Standard");
        }
        else
        {
            Singleton<ModelEditModel>.Instance.selected.shader = Shader.Find("Standard (Roughness setup)");
        }
        Common.SetupMaterialWithBlendMode(Singleton<ModelEditModel>.Instance.selected, blendMode);
        ShowShader(go.name);
        Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.idStyle, false);
        ModelRedoHelper.AddStep();
    }
}
