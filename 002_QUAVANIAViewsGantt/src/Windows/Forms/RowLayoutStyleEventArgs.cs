/*
 * Carries a resource to a RowLayoutStyle handler and takes back the ActivityLayoutStyle that the
 * handler picks for that resource's row.
 */
using System;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Summary description for RowLayoutStyleEventArgs.
	/// </summary>
	public class RowLayoutStyleEventArgs : EventArgs
	{
        internal RowLayoutStyleEventArgs(Data.IResource resource)
        {
            _resource = resource;
        }

        /// <summary>
        /// Lets one instance be reused for another resource; the style set for the previous
        /// resource is not reset.
        /// </summary>
        internal void SetResource(Data.IResource resource)
        {
            _resource = resource;
        }

        public ActivityLayoutStyle ActivityLayoutStyle
        {
            get { return _style; }
            set { _style = value; }
        }

        public Data.IResource Resource
        {
            get { return _resource; }
        }
        
        private Data.IResource _resource;
        private ActivityLayoutStyle _style;
    }
}
