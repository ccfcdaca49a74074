// Stand-in for the Unity engine (UnityEngine.AI): no script calls into it (one file imports the namespace); this agent only
// keeps where it was sent.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}
