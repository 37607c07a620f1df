/*
 * Editor provider that offers the percent editor for the same numeric types the numeric provider
 * accepts and shares its client-side class name.
 */
namespace Infragistics.Web.UI.GridControls
{
    using System;
    using System.Linq;
    using Infragistics.Web.UI.EditorControls;

	/// <summary>
	/// Summary description for PercentEditor
	/// </summary>
    public class PercentEditorProvider : EditorProvider<WebPercentEditor>
	{
        public PercentEditorProvider()
        {         
        }

        public PercentEditorProvider(string id)
        {
            // A null or empty id leaves ID unset.
            if (id != null && id.Length > 0)
                this.ID = id;
        }
        protected override bool CanEditType(Type t)
        {
            string full = t.FullName;

            // Substring tests: a nullable decimal is accepted because its full name contains
            // System.Decimal, while char, boolean and string fields are refused.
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

        /// <summary>
        /// Same client class name string as the numeric and mask providers; only the server control
        /// differs.
        /// </summary>
        protected override string ClientObjectClassName
        {
            get { return "Infragistics.Web.UI.TextEditorProvider"; }
        }	
	}
}
