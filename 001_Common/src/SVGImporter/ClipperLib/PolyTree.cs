/*
 * Root of a polygon node hierarchy that also keeps a flat list of nodes, whose count Total
 * reports.
 */
using System.Collections.Generic;

namespace SVGImporter.ClipperLib
{
    public class PolyTree : PolyNode
    {
        internal List<PolyNode> m_AllPolys = new List<PolyNode>();
        public PolyTree() { }

        ~PolyTree() { Clear(); }

        /// <summary>
        /// Empties both the flat list and the root's children; the finalizer also calls this.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_AllPolys.Count; i++)
                m_AllPolys[i] = null;
            m_AllPolys.Clear();
            m_Childs.Clear();
        }

        public PolyNode GetFirst()
        {
            // Returns null when the tree has no top-level children.
            if (m_Childs.Count > 0)
                return m_Childs[0];
            else
                return null;
        }

        public int Total
        {
            get
            {
                return m_AllPolys.Count;
            }
        }
    }
}
