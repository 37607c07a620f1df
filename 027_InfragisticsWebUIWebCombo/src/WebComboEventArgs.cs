using System;

namespace Infragistics.WebUI.WebCombo
{
	/// <summary>
	/// WebComboEventArgs base event args class.
	/// </summary>
	public class WebComboEventArgs : EventArgs
	{
		/// <summary>
		/// Allows canceling the event. For example, if the drop down event is canceled, the drop down will not load
		/// </summary>
		public virtual bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}

		/// <summary>
		/// Returns a reference to the combo that raised the event
		/// </summary>
		public WebCombo Combo
		{
			get
			{
				return _combo;
			}
		}	

		/// <summary>
		/// Starts false; the code that raised the event checks it after the handlers have run.
		/// </summary>
		private bool cancel = false;
		private WebCombo _combo = null;

		/// <summary>
		/// The combo reference is fixed at construction; handlers cannot replace it.
		/// </summary>
		internal WebComboEventArgs(WebCombo combo )
		{
			_combo = combo;
		}
	}
}
