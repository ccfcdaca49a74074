// Stand-in for the Unity engine (UnityEngine.AI): no script calls into it; one file imports the namespace, which needs a type.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
