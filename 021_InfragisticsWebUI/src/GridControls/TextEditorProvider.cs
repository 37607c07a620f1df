using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.EditorControls;

namespace Infragistics.Web.UI.GridControls
{
    #region TextEditorProvider
    /// <summary>
    /// Defines a web text editor provider for use with Infragistics
    /// supported editors and data fields.
    /// </summary>
    public class TextEditorProvider : EditorProvider<WebTextEditor>
    {
        /// <summary>
        /// Instantiates a new instance of the TextEditorProvider class
        /// </summary>
        public TextEditorProvider()
        {
        }

        /// <summary>
        /// Instantiates a new instance of the TextEditorProvider class.
        /// </summary>
        /// <param name="id">The unique ID for the editor provider instance.</param>
        public TextEditorProvider(string id)
        {
            // A null or empty id leaves the ID unchanged.
            if (id != null && id.Length > 0) this.ID = id;
        }

        #region Base class overrides

        /// <summary>
        /// Validates editor provider is used with allowed field types
        /// </summary>
        protected override bool CanEditType(Type t)
        {
            string full = t.FullName;
            // Exact match, so only plain string columns qualify.
            if (full == "System.String" 
                )
                return true;

            return false;
        }

        /// <summary>
        /// This property specifies the client side base type to use for the web 
        /// editor provider object
        /// </summary>
        protected override string ClientObjectClassName
        {
            get { return "Infragistics.Web.UI.TextEditorProvider"; }
        }
        #endregion Base class overrides

        /// <summary>
        /// An Int based indicator for how many properties this editor has 
        /// in the internal properties array.
        /// </summary>
        protected override int PropCount
        {
            // Size of the internal property array. It must stay above the highest index used with
            // GetValue and SetValue, which is 1 below.
            get { return 2; }
        }

        /// <summary>
        /// Property.  ExitEditModeOnEnter Boolean value that is used to identify if, on enter, the editor control should Exit the edit mode.
        /// </summary>
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        public bool ExitEditModeOnEnter
        {
            // Slot 1 holds this flag. It reads true while the slot is unset, matching the
            // DefaultValue attribute.
            get { return GetValue<bool>(1, true); }
            set { this.SetValue(1, value); }
        }

	}
    #endregion TextEditorProvider
}
