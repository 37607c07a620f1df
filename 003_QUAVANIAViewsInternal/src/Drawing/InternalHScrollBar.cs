using System.ComponentModel;
using System.Windows.Forms;

namespace QUAVANIA.Views.Internal.Drawing {
	[ToolboxItem(false)]
	internal class InternalHScrollBar : HScrollBar {
		#region Body (Workaround to render disabled scroll bars)
		/// <summary>
		/// Releases the mouse capture and recreates the handle when the scroll bar receives WM_CANCELMODE.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m) {
			// On WM_CANCELMODE the mouse capture is released and the native control is rebuilt.
			// The message is not passed on, so base processing of it never runs.
			if ( m.Msg == WM_CANCELMODE ) {
				Capture = false;
				RecreateHandle();
				return;
			}
			base.WndProc(ref m);
		}
		const int WM_CANCELMODE = 0x001F;
		#endregion
	}
	[ToolboxItem(false)]
	internal class InternalVScrollBar : VScrollBar {
		#region Body (Workaround to render disabled scroll bars)
		/// <summary>
		/// Releases the mouse capture and recreates the handle when the scroll bar receives WM_CANCELMODE.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m) {
			// Same handling as InternalHScrollBar: release capture, recreate the handle, and
			// swallow the message.
			if ( m.Msg == WM_CANCELMODE ) {
				Capture = false;
				RecreateHandle();
				return;
			}
			base.WndProc(ref m);
		}
		const int WM_CANCELMODE = 0x001F;
		#endregion
	}
}
