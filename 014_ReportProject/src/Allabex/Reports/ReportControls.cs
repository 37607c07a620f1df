using System;

namespace Allabex.Reports
{
	/// <summary>
	/// The controls of one report query (squery): its link, its filters (otbors) and its common
	/// parameter controls, in the order the query takes its arguments.
	/// </summary>
	public class ReportControls
	{
		private int link;
		private ReportOtbor[] otbors;
		private ReportCommonControl[] commonControls;

		public ReportControls(int link,ReportOtbor[] otbors,ReportCommonControl[] commonControls)
		{
			this.link=link;
			this.otbors=otbors;
			this.commonControls=commonControls;
		}

		public int Link()
		{
			return link;
		}

		public ReportOtbor[] Otbors()
		{
			return otbors;
		}

		public ReportCommonControl[] CommonControls()
		{
			return commonControls;
		}
	}
}
