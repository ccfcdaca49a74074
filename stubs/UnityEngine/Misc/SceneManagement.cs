// Stand-in for the Unity engine (UnityEngine.SceneManagement): no script calls into it; three files import the namespace,
// which needs a type. No scene file is loaded (the host builds the objects).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
