/*
 * Editor provider that offers the mask editor for string fields and names the client-side class
 * used for the provider.
 */
namespace Infragistics.Web.UI.GridControls
{
    using System;
    using System.Web.UI.WebControls;
    using Infragistics.Web.UI.EditorControls;

	/// <summary>
	/// Summary description for MaskEditorProvider
	/// </summary>
    public class MaskEditorProvider : EditorProvider<WebMaskEditor>
    {
        public MaskEditorProvider()
        {         
        }

        public MaskEditorProvider(string id)
        {
            // A null or empty id leaves ID at its default.
            if (id != null && id.Length > 0)
                this.ID = id;
        }
        protected override bool CanEditType(Type t)
        {
            string full = t.FullName;

            // Exact name match: System.String is accepted, and every other type, char included, is
            // refused.
            if (full == "System.String"
                )
            {
                return true;
            }
            return false;
        }

        protected override string ClientObjectClassName
        {
            get { return "Infragistics.Web.UI.TextEditorProvider"; }
        }
    }
}
