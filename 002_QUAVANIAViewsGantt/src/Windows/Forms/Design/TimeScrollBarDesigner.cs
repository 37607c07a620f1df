/*
 * Hides the time scroll bar's Scroll and ValueChanged events and its range, step and value
 * properties from the designer, so none of them can be set at design time. Both filters remove
 * their entries before delegating to the base.
 */
#region using

using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


#endregion

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class TimeScrollBarDesigner : ControlDesigner
	{
		protected override void PostFilterEvents( IDictionary properties )
		{
			properties.Remove( "Scroll" );
			properties.Remove( "ValueChanged" );
			base.PostFilterEvents (properties);
		}

		protected override void PostFilterProperties( IDictionary properties )
		{
			properties.Remove( "LargeChange" );
			properties.Remove( "SmallChange" );
			properties.Remove( "Minimum" );
			properties.Remove( "Maximum" );
			properties.Remove( "Value" );
			base.PostFilterProperties (properties);
		}
	}
}
