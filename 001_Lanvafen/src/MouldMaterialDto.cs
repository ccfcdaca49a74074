/*
 * Holds a material name, a list of mesh renderers and a Material in a ScriptableObject, each
 * exposed through a plain get/set property over a private field.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouldMaterialDto :ScriptableObject
{
    string _materialName;
    public string materialName
    {
        get { return _materialName; }
        set { _materialName = value; }
    }
    List<MeshRenderer> _meshList;
    public List<MeshRenderer> meshList
    {
        get { return _meshList; }
        set { _meshList = value; }
    }

    Material mat;
    public Material Mat
    {
        get { return mat; }
        set {mat = value; }
    }
}
