// Stand-in for the Unity engine (UnityEngine.Random): the project names it only in `using Random = UnityEngine.Random;`
// aliases and draws no numbers from it, so it holds nothing.
namespace UnityEngine
{
    public static class Random
    {
    }
}
