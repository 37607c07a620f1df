using System;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms.Printing
{
	/// <summary>
	/// Page setup dialog for an ExtendedPrintDocument.
	/// </summary>
	public class DocumentPageSetupDialog : Form
	{
		protected virtual void Initialize()
		{
		}

		protected virtual void SetUpDocument()
		{
		}
	}
}
