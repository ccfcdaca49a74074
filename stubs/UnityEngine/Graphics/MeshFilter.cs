// Stand-in for the Unity engine (UnityEngine.MeshFilter): holds the mesh of its object; `mesh` hands out this object's own copy, as the engine does.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh m_SharedMesh;
        // The instance id of the filter that made m_SharedMesh its own copy (a copied filter doesn't own it).
        private int m_OwnerId;

        public Mesh sharedMesh
        {
            get => m_SharedMesh;
            set
            {
                m_SharedMesh = value;
                m_OwnerId = 0;
            }
        }

        /// <summary>
        /// This filter's own mesh: on first access a copy of the shared mesh (or a new empty mesh)
        /// replaces the shared one, so changes don't reach other objects using the same asset.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (m_SharedMesh != null && m_OwnerId == GetInstanceID()) return m_SharedMesh;
                Mesh copy;
                if (m_SharedMesh == null)
                    copy = new Mesh();
                else
                {
                    copy = new Mesh(m_SharedMesh);
                    copy.name = m_SharedMesh.name + " Instance";
                }
                m_SharedMesh = copy;
                m_OwnerId = GetInstanceID();
                return copy;
            }
            set
            {
                m_SharedMesh = value;
                m_OwnerId = value != null ? GetInstanceID() : 0;
            }
        }
    }
}
