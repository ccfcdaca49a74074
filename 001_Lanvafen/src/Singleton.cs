/*
 * Lazily creates one shared instance per type on the first Instance access. ReInit reruns the Init
 * hook on the existing object.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static T instance;

    /// <summary>
    /// Init is called from this base constructor, so an override runs before the derived
    /// constructor's body.
    /// </summary>
    protected Singleton() 
    {
        if (instance != null)
        {
            throw new UnityException("this " + typeof(T) + " singleton has init");
        }
        Init();
    }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }

    protected virtual void Init()
    {

    }

    public void ReInit()
    {
        Init();
    }
}
