using System;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Design-time dialog that edits a collection of activity bar styles.
	/// </summary>
	public class ActivityBarStylesDialog : Form
	{
	}
}
