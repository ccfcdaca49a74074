using UnityEngine;

/// <summary>
/// Singleton behaviour living on its own GameObject that survives scene loads. The first read of
/// Instance uses an instance already in the scene or creates one.
/// </summary>
public class MJSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (!instance)
            {
                instance = Object.FindObjectOfType<T>();
                if (!instance)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
