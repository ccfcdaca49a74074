/*
 * Root of a polygon tree that keeps a flat list of every node beside its own child list; Clear
 * empties both, and the finalizer calls Clear.
 */
using System.Collections.Generic;

namespace ClipperLib
{
    public class PolyTree : PolyNode
    {
        internal List<PolyNode> m_AllPolys = new List<PolyNode>();

        ~PolyTree(){ Clear(); }

        public void Clear()
        {
            for (int i = 0; i < m_AllPolys.Count; i++)
                m_AllPolys[i] = null;
            m_AllPolys.Clear();
            m_Childs.Clear();
        }

        public PolyNode GetFirst()
        {
            if (m_Childs.Count > 0)
                return m_Childs[0];
            else
                return null;
        }

        public int Total
        {
            get
            {
                // For example, three entries in the flat list with a first child that is not the
                // list's first entry reports 2.
                int result = m_AllPolys.Count;
                //with negative offsets, ignore the hidden outer polygon ...
                if (result > 0 && m_Childs[0] != m_AllPolys[0]) result--;
                return result;
            }
        }
    }
}
