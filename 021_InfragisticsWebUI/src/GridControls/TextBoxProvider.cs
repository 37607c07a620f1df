using System;
using Infragistics.Web.UI.EditorControls;

namespace Infragistics.Web.UI.GridControls
{
	#region TextBoxProvider
	/// <summary>
	/// Defines a web text box editor provider for use with Infragistics
	/// supported editors and data fields.
	/// </summary>
    public class TextBoxProvider : EditorProvider<TextBoxEditor>
	{
		/// <summary>
		/// Instantiates a new instance of the TextBoxProvider class
		/// </summary>
        public TextBoxProvider()
        {
        }

		/// <summary>
		/// Instantiates a new instance of the TextBoxProvider class.
		/// </summary>
		/// <param name="id">The unique ID for the editor provider instance.</param>
        public TextBoxProvider(string id)
        {
			// A null or empty id leaves the ID unchanged.
			if (id != null && id.Length > 0) this.ID = id;
        }
		
		#region Base class overrides

		/// <summary>
		/// Validates editor can edit the type of field.
		/// </summary>
        protected override bool CanEditType(Type t)
        {
			// Accepts every column type, so this provider can serve as a catch-all editor.
			return true;
        }
		#endregion Base class overrides
	}
	#endregion TextBoxProvider
}
