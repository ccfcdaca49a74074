/*
 * Shows a panorama as the skybox of this object. Each Start method puts the given textures into
 * one of the assigned materials and hands that material to SetSkybox, which adds a Skybox
 * component on first use. The materials are shared references, so a later call overwrites the
 * textures set by an earlier one. Awake publishes the component as Instance, and other code reads
 * renderTexture through it.
 */
using UnityEngine;

public class PanoramaManager : MonoBehaviour
{
    public static PanoramaManager Instance;

    public Material cubeFacelMaterial;      //立方体贴图连个
    public Material rectSphereMaterial;     //流明
    public Material crossMaterial;
    public Material skyBox16Material;       //1-6
    public Material skyBox23Material;       //2-3
    public Material skyBox32Material;       //3-2
    public Material skyBox61Material;       //6-1

    public RenderTexture renderTexture;

    private void Awake()
    {
        Instance = this;
    }

    private Material SetCrossMaterail(Texture2D texutre)
    {
        crossMaterial.SetTexture("_HDRTex", texutre);

        return crossMaterial;
    }

    public void StartCrossPicture(Texture2D front)
    {
        var crossMaterial = SetCrossMaterail(front);
        SetSkybox(crossMaterial);
    }

    /// <summary>
    /// The arguments go to SetSixPicutre by position, so the texture received as right fills its
    /// left parameter and _LeftTex, and left fills _RightTex.
    /// </summary>
    public void StartSixPicutre(Texture2D right, Texture2D left, Texture2D up, Texture2D down, Texture2D front, Texture2D back)
    {
        var cubeFacelMaterial = SetSixPicutre(front, back, right, left, up, down);
        SetSkybox(cubeFacelMaterial);
    }

    public void StartProportionPicture(Texture2D right)
    {
        var skyBoxMaterial = SetDifferentProportions(right);
        SetSkybox(skyBoxMaterial);
    }

    public void StartSpherePicture(Texture2D front)
    {
        var rectSphereMaterial = SetSpherePicture(front);
        SetSkybox(rectSphereMaterial);
    }

    public Material SetSpherePicture(Texture2D front)
    {
        rectSphereMaterial.SetTexture("_MainTex", front);
        return rectSphereMaterial;
    }

    public Material SetSixPicutre(Texture2D front, Texture2D back, Texture2D left, Texture2D right, Texture2D up, Texture2D down)
    {
        cubeFacelMaterial.SetTexture("_FrontTex", front);
        cubeFacelMaterial.SetTexture("_BackTex", back);
        cubeFacelMaterial.SetTexture("_LeftTex", left);
        cubeFacelMaterial.SetTexture("_RightTex", right);
        cubeFacelMaterial.SetTexture("_UpTex", up);
        cubeFacelMaterial.SetTexture("_DownTex", down);
        return cubeFacelMaterial;
    }

    public Material SetDifferentProportions(Texture2D front)
    {
        // Multiplying by 1f makes this a float division of the pixel sizes. Each band below is its
        // target ratio plus or minus 0.1: 1024 by 6144 gives about 0.167 and picks
        // skyBox16Material, while 3000 by 2000 gives 1.5 and picks skyBox32Material.
        float rate = front.width * 1f / front.height;
        //1:6
        if (rate <= 0.26666668f && rate >= 0.06666666f)
        {
            skyBox16Material.SetTexture("_HDRTex", front);
            return skyBox16Material;
        }
        //3:2
        else if (rate <= 1.6f && rate >= 1.4f)
        {
            skyBox32Material.SetTexture("_HDRTex", front);
            return skyBox32Material;
        }
        //2:3
        else if (rate <= 0.76666665f && rate >= 0.56666666f)
        {
            skyBox23Material.SetTexture("_HDRTex", front);
            return skyBox23Material;
        }
        //6:1
        else if (rate <= 6.1f && rate >= 5.9f)
        {
            skyBox61Material.SetTexture("_HDRTex", front);
            return skyBox61Material;
        }
        else
        {
            // Any other ratio, including the infinity or NaN from a zero height, matches no band;
            // StartProportionPicture then passes this null on to SetSkybox.
            return null;
        }
    }
    private void SetSkybox(Material material)
    {
        GameObject gameObject = transform.gameObject;
        Skybox skybox = gameObject.GetComponent<Skybox>();
        if (skybox == null)
        {
            skybox = gameObject.AddComponent<Skybox>();
        }
        skybox.material = material;
    }
}
