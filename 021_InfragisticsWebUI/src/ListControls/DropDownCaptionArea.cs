using System.ComponentModel;
using System.Text;
using Infragistics.Web.UI.Framework;


namespace Infragistics.Web.UI.ListControls
{
	/// <summary>
	/// A UIObject that defines the appearance and behavior of the header of the dropdown in the 
	/// <see cref="WebDropDown"/> control.
	/// </summary>
	public class DropDownCaptionArea : UIObject
	{

		#region Properties

		/// <summary>
		/// Text to display in the row header.
		/// </summary>
		[LocalizedDescription("LD_P_CaptionAreaText")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		public string Text
		{
			// The text is stored under property index 1, which stays within the PropCount of 2. It
			// defaults to an empty string when unset.
			get { return this.GetValue<string>(1, ""); }
			set { this.SetValue<string>(1, value); }
		}

		/// <summary>
		/// Visible property of the row header object.
		/// </summary>
		[LocalizedDescription("LD_P_CaptionAreaVisible")]
		[DefaultValue(true)]
		[System.ComponentModel.NotifyParentProperty(true)]
		public bool Visible
		{
			get
			{
				// Visibility is read from the shared Visible client flag and defaults to true when
				// never set.
				return this.GetValue<bool>(ClientUIFlags.Visible, true, ClientUIFlagType.DefaultableBoolean);
			}
			set
			{
				// Stores an explicit True or False rather than clearing the flag, so a value that
				// has been set is never treated as the default.
				if (value == true)
					this.SetValue<DefaultableBoolean>(ClientUIFlags.Visible, DefaultableBoolean.True);
				else
					this.SetValue<DefaultableBoolean>(ClientUIFlags.Visible, DefaultableBoolean.False);
			}
		}

		#endregion //Properties

		#region Base Class Overrides

		#region SaveClientProperties

		protected override void SaveClientProperties()
		{
			// Writes False explicitly before serializing, so a hidden caption always reaches the
			// client as hidden, even when the value came from the default path.
			if (this.Visible == false)
				this.SetValue<DefaultableBoolean>(ClientUIFlags.Visible, DefaultableBoolean.False);

			base.SaveClientProperties();
		}
		#endregion //SaveClientProperties

		#endregion //Base Class Overrides

        /// <summary>
        ///  Returns Empty string if there is no data, else a localized text indicating that data is present.
        /// </summary>
		public override string ToString()
        {
			
			// Empty only when the caption is both hidden and has no text. A visible caption with
			// no text, or a hidden caption with text, still reports that data is present.
			if (this.Visible == false && this.Text.Length == 0)
				return string.Empty;

            return SR.GetString("LD_HasData");
        }

		#region Property Count

		protected override int PropCount
		{
			get
			{
				// Number of property slots this object reserves. It must cover index 1, which Text
				// uses.
				return 2;
			}
		}

		#endregion //PropCount
	}
}
