/*
 * Reference converter limited to ITimeLine components. The designers attach it to their string
 * TimeLine property, so that property edits the name of a time-line component.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Drawing.Design;

using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Internal;	

using TypeConverter = System.ComponentModel.TypeConverter;
using StandardValuesCollection = System.ComponentModel.TypeConverter.StandardValuesCollection;


namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	internal class TimeLineConverter : ObjectReferenceConverter
	{
		protected override System.Type GetComponentType()
		{
			return typeof(ITimeLine);
		}
	}
}
