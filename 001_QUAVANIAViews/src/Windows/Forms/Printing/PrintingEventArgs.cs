/*
 * Declares a handler signature that receives the standard PrintPageEventArgs for printing page
 * content.
 */
namespace QUAVANIA.Views.Windows.Forms.Printing
{
	public delegate void PrintPageContentEventHandler( object sender, 
			System.Drawing.Printing.PrintPageEventArgs e );
}
