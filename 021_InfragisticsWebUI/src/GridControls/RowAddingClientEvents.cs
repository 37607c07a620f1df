/*
 * The row-adding client event type adds nothing of its own; it inherits the edit-mode event names
 * from EditableClientEvents.
 */
using System.Web.UI;
using System.Drawing.Design;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
    public class RowAddingClientEvents : EditableClientEvents
    {

        #region constructor

        public RowAddingClientEvents(WebDataGrid owner, bool trackViewState)
			: base(owner, trackViewState)
        {
        }

        #endregion //constructor
    }
}
