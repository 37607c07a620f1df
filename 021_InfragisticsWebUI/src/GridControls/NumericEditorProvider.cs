/*
 * Editor provider that offers the numeric editor for the built-in number types and uses the same
 * client-side class name as the text and mask providers.
 */
namespace Infragistics.Web.UI.GridControls
{
    using System;
    using System.Linq;
    using System.Web.UI.WebControls;
    using Infragistics.Web.UI.EditorControls;

	/// <summary>
	/// Summary description for NumericEditor
	/// </summary>
    public class NumericEditorProvider: EditorProvider<WebNumericEditor>
    {
        public NumericEditorProvider()
        {         
        }

        public NumericEditorProvider(string id)
        {
            // A null or empty id leaves ID unset.
            if (id != null && id.Length > 0)
                this.ID = id;
        }
        protected override bool CanEditType(Type t)
        {
            string full = t.FullName;

            // Substring tests, so nullable forms pass too: Nullable<int> has a full name
            // containing System.Int32. System.Int16 does not match System.UInt16, so each unsigned
            // type needs its own test.
            if (full.Contains("System.Double") ||
                full.Contains("System.Single") ||
                full.Contains("System.Decimal") ||
                full.Contains("System.Int32") ||
                full.Contains("System.Int16") ||
                full.Contains("System.Int64") ||
                full.Contains("System.UInt16") ||
                full.Contains("System.UInt32") ||
                full.Contains("System.UInt64") ||
                full.Contains("System.Byte") ||
                full.Contains("System.SByte")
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
