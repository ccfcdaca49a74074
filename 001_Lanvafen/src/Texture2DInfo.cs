/*
 * Holds a Texture2D together with its name, path and an IsUpdata flag that starts false. Each is a
 * plain get/set property with no validation, and the class itself never changes any value.
 */
using UnityEngine;

public class Texture2DInfo
{
    private string name;
    private Texture2D tex;
    private bool isUpdata;
    private string path;

    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    public Texture2D Tex
    {
        get
        {
            return tex;
        }

        set
        {
            tex = value;
        }
    }

    public bool IsUpdata
    {
        get
        {
            return isUpdata;
        }

        set
        {
            isUpdata = value;
        }
    }

    public string Path
    {
        get
        {
            return path;
        }

        set
        {
            path = value;
        }
    }
}
