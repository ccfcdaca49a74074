/*
 * Debug helpers that create small marker primitives under "Main/Cube", attach or reuse a
 * DrawBoundBox component to outline bounds, and log argument lists or arrays as delimited strings.
 * The marker overloads chain down to the four-parameter version, which builds the primitive.
 */
using System;
using UnityEngine;

public class CommonTest
{
    #region 空物体测试
    /// <summary>
    /// 空物体测试
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static GameObject TestGameobject(Vector3 position)
    {
        // Resolves to the four-parameter overload, giving a 0.01-scale cube; "Main/Cube" must
        // exist, or setting the parent throws.
        var res = TestGameobject(position,string.Empty);
        res.transform.parent = GameObject.Find("Main/Cube").transform;
        return res;
    }
    public static GameObject TestGameobject(Vector3 position,float scale)
    {
        var res = TestGameobject(position, string.Empty,scale);
        res.transform.parent = GameObject.Find("Main/Cube").transform;
        return res;
    }
    public static GameObject TestGameobject(Vector3 position,string name,bool repeat)
    {
        // Returns null for an empty name. When repeat is set, an existing marker with the same
        // name is destroyed immediately, before the new one is made.
        if (string.IsNullOrEmpty(name))
            return null;
        if(repeat)
        {
            if(GameObject.Find("Main/Cube/" + name))
                UnityEngine.Object.DestroyImmediate(GameObject.Find("Main/Cube/" + name));
        }
        var res = TestGameobject(position);
        res.name =name;
        return res;
    }

    public static GameObject TestGameobject(Vector3 position,string shader,float scale = 0.01f, PrimitiveType ptype = PrimitiveType.Cube)
    {
        var go = GameObject.CreatePrimitive(ptype);
        go.transform.localScale = Vector3.one * scale;
        go.transform.position = position;
        // Layer 2 is Unity's Ignore Raycast layer, so raycasts skip these markers.
        go.layer = 2;
        go.GetComponent<Renderer>().material.shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
        return go;
    } 
    #endregion

    public static void  DLog(params object[] obs)
    {
        string logstr = string.Empty;
        foreach (var item in obs)
        {
            // Appends ",,," after every item, the last one included; null items add nothing but
            // the separator.
            logstr += item + ",,,";
        }
        Debug.Log(logstr);
    }



    #region BOUNDBOX
    public static DrawBoundBox DrawBox(GameObject attch, Vector3 center, Vector3 size)
    {
        DrawBoundBox dbbt = attch.GetComponent<DrawBoundBox>();

        // Reuses an existing DrawBoundBox on the object, so repeated calls reinitialize one
        // outline rather than stacking components.
        if (!dbbt)
            dbbt = attch.AddComponent<DrawBoundBox>();
        dbbt.InitBound(center, size);
        return dbbt;
    }
    public static DrawBoundBox DrawBox(GameObject attch, Bound bound)
    {
        DrawBoundBox dbbt = attch.GetComponent<DrawBoundBox>();
        if (!dbbt)
            dbbt = attch.AddComponent<DrawBoundBox>();
        dbbt.InitBound(bound.boundpos ,bound.boundsize);
        return dbbt;
    }
    public static DrawBoundBox DrawBoundBox(GameObject attch)
    {
        Bound bound = new Bound();
        // Requires a MeshRenderer and uses its world-space bounds.
        bound.boundpos = attch.GetComponent<MeshRenderer>().bounds.center;
        bound.boundsize = attch.GetComponent<MeshRenderer>().bounds.size;
        DrawBoundBox dbbt = attch.GetComponent<DrawBoundBox>();
        if (!dbbt)
            dbbt = attch.AddComponent<DrawBoundBox>();
        dbbt.InitBound(bound.boundpos, bound.boundsize);
        return dbbt;
    }
    #endregion

    public static void ShowList<T>(T[] list)
    {
        string liststr = string.Empty;
        for (int i = 0; i < list.Length; i++)
        {
            liststr += list[i]+",";
        }
        Debug.Log(liststr);
       
    }
}
