/*
 * Applies the baked lightmaps stored in the LightmappingProfile resource while the component is
 * enabled and removes them when it is disabled. OnEnable rebuilds LightmapSettings.lightmaps from
 * the profile's textures, then finds each listed renderer under the plan root and the home root
 * named by HousePlanHelper.Plan.Id and copies its stored indices and scale-offsets. OnDisable
 * clears the lightmaps and resets the same renderers. Renderers are matched by hierarchy path, and
 * paths not found in the scene are skipped.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class LightmappingHelper : MonoBehaviour
{
    /// <summary>
    /// Kept from OnEnable because OnDisable walks the same renderer lists.
    /// </summary>
    private LightmappingProfile lightmappingProfile;
    public void OnEnable()
    {
        lightmappingProfile = Resources.Load<LightmappingProfile>("LightmappingProfile");
        // Lightmaps keep the profile's order, because each stored lightmapIndex is a position in
        // this array.
        var lightmaps = new LightmapData[lightmappingProfile.Lightmaps.Count];
        for (int i = 0; i < lightmaps.Length; i++) {
            LightmapTexture lightmapTexture = lightmappingProfile.Lightmaps[i];
            lightmaps[i] = new LightmapData() {
                lightmapColor = lightmapTexture.lightmapColor,
                lightmapDir = lightmapTexture.lightmapDir,
                shadowMask = lightmapTexture.shadowMask
            };
        }
        LightmapSettings.lightmaps = lightmaps;

        // ProBuilder Scene 
        Transform sceneObjects = GameObject.Find("PlanRoot/" + HousePlanHelper.Plan.Id).transform;
        foreach (var item in lightmappingProfile.PlanRenderers) {
            Transform target = sceneObjects.Find(item.path);
            if (target) {
                Renderer renderer = target.GetComponent<Renderer>();
                renderer.lightmapIndex = item.lightmapIndex;
                renderer.lightmapScaleOffset = item.lightmapScaleOffset;
                renderer.realtimeLightmapIndex = item.realtimeLightmapIndex;
                renderer.realtimeLightmapScaleOffset = item.realtimeLightmapScaleOffset;
            }
        }

        // Mesh Scene
        Transform sceneMeshObjects = GameObject.Find("Homes/" + HousePlanHelper.Plan.Id).transform;
        foreach (var item in lightmappingProfile.HomeRenderers) {
            Transform target = sceneMeshObjects.Find(item.path);
            if (target) {
                Renderer renderer = target.GetComponent<Renderer>();
                renderer.lightmapIndex = item.lightmapIndex;
                renderer.lightmapScaleOffset = item.lightmapScaleOffset;
                renderer.realtimeLightmapIndex = item.realtimeLightmapIndex;
                renderer.realtimeLightmapScaleOffset = item.realtimeLightmapScaleOffset;
            }
        }
    }

    public void OnDisable()
    {
        LightmapSettings.lightmaps = null;

        // ProBuilder Scene 
        Transform sceneObjects = GameObject.Find("PlanRoot/" + HousePlanHelper.Plan.Id).transform;
        foreach (var item in lightmappingProfile.PlanRenderers)
        {
            Transform target = sceneObjects.Find(item.path);
            if (target)
            {
                Renderer renderer = target.GetComponent<Renderer>();
                // An index of -1 with scale (1,1) and offset (0,0) leaves the renderer with no
                // lightmap.
                renderer.lightmapIndex = -1;
                renderer.lightmapScaleOffset = new Vector4(1, 1, 0, 0);
                renderer.realtimeLightmapIndex = -1;
                renderer.realtimeLightmapScaleOffset = new Vector4(1, 1, 0, 0);
            }
        }

        // Mesh Scene
        Transform sceneMeshObjects = GameObject.Find("Homes/" + HousePlanHelper.Plan.Id).transform;
        foreach (var item in lightmappingProfile.HomeRenderers)
        {
            Transform target = sceneMeshObjects.Find(item.path);
            if (target)
            {
                Renderer renderer = target.GetComponent<Renderer>();
                renderer.lightmapIndex = -1;
                renderer.lightmapScaleOffset = new Vector4(1, 1, 0, 0);
                renderer.realtimeLightmapIndex = -1;
                renderer.realtimeLightmapScaleOffset = new Vector4(1, 1, 0, 0);
            }
        }
    }
}
