using System.Resources;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <exclude/>
    class NamespaceDoc
    {
        /// <summary>
        /// For internal use only.
        /// </summary>
        public NamespaceDoc()
		{
        }
    }
}
