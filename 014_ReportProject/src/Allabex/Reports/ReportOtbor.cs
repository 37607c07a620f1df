using System;

namespace Allabex.Reports
{
	/// <summary>
	/// A filter (otbor) of a report query: whether it is switched on and the link of the user
	/// query selected for it.
	/// </summary>
	public class ReportOtbor
	{
		private int link;
		public bool Check;
		public int SelectedUserSquery;

		public ReportOtbor(int link,bool check,int selectedUserSquery)
		{
			this.link=link;
			this.Check=check;
			this.SelectedUserSquery=selectedUserSquery;
		}

		public int Link()
		{
			return link;
		}
	}
}
