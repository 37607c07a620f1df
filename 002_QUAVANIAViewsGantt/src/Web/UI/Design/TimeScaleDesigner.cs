using System.ComponentModel.Design;
using System.ComponentModel;

using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;
using System.Web.UI;
using System.IO;

namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	internal class TimeScaleDesigner : TimeControlDesigner
	{

	    /// <summary>
	    /// Retrieves the persistence form of the control.
	    /// </summary>
	    /// <returns>Code for the loaded control. Part of the ControlDesigner interface.</returns>
	    public override string GetPersistenceContent()
	    {
	       // Only the Rows collection is written as inner content of the time scale.
	       TimeScale c = Component as TimeScale;
	       StringWriter sw = new StringWriter();
	       HtmlTextWriter tw = new HtmlTextWriter(sw);
        	
	       PropertyDescriptorUtil.WriteCollection(tw, c, "Rows");

	       return sw.ToString();
        }	

	}
}
