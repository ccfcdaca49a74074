/*
 * Keeps the fixed list of 3D model names for the model tool and loads each name's preview sprite
 * from Resources; the list stays null until Init3DInfo runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModelToolModel : Singleton<ModelToolModel>
{
    public List<string> _3dModelList;


    public ModelToolModel()
    {
    }

    public void Init3DInfo()
    {
        // Each call replaces the list with a new one holding the same nine names.
        _3dModelList = new List<string>
        {
            "Cube", "Stairs", "Cone", "Cylinder2", "Biscuits", "Pyramid", "Arch", "Spherical", "Torus",
        };

    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite LoadSprite(string name)
    {
        var image = Resources.Load<Sprite>("Textures/ModelTool/" + name);
        // A missing sprite is only logged, and null is returned.
        if (image == null)
        {
            Debug.Log("没有此图片");
        }
        return image;
    }
}
