namespace Infragistics.WebUI.UltraWebChart.WebChartHelper
{
	using System;
	using System.Collections;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Infragistics.WebUI.UltraWebChart;
	
	/// <summary>
	/// Control builder used when parsing the chart control's markup.
	/// </summary>
	public class UltraWebChartBuilder: ControlBuilder
	{
		/// <summary>
		/// Adds no rule of its own; child tags get the same type resolution as the base builder.
		/// </summary>
		public override Type GetChildControlType(string tagName, IDictionary attributes)
		{
			return base.GetChildControlType(tagName, attributes);
		}
	}
}
