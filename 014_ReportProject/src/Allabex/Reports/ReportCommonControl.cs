using System;

namespace Allabex.Reports
{
	/// <summary>
	/// A parameter control of a report query: its kind (textbox, editbox, datebox, optiongroup,
	/// listbox, combobox, checkbox), the comma list of its choices and the value entered.
	/// </summary>
	public class ReportCommonControl
	{
		private int link;
		private string controlType;
		private string source;
		public string Value;

		public ReportCommonControl(int link,string controlType,string source,string value)
		{
			this.link=link;
			this.controlType=controlType;
			this.source=source;
			this.Value=value;
		}

		public int Link()
		{
			return link;
		}

		public string ControlType()
		{
			return controlType;
		}

		public string Source()
		{
			return source;
		}
	}
}
