using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// The rows a TreeTable shows, as seen by the controls that draw beside it (the gantt sheets).
	/// </summary>
	public interface IRowController
	{
		bool FirstVisibleRowAdjusting { get; set; }
		bool SelectionAdjusting { get; set; }
	}
}
