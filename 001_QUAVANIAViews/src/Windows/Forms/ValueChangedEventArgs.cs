/*
 * Declares the reasons a value can change and the handler delegate for value-change notifications.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace QUAVANIA.Views.Windows.Forms
{
	public enum ValueChangedReason
	{
		UITypeEditor,
		UpDownButton,
		MouseWheel,
		ArrowKeys,
		Validation,
		Return, 
		Unknown
	}
	
	public delegate void ValueChangedEventHandler( object sender, 
			ValueChangedEventArgs e );
}
