/*
 * Holds constant assembly names, several qualified with one shared version suffix, for use where
 * types are named by string, as in the editor attributes on client-side event properties.
 */
namespace Infragistics.WebUI.WebCombo
{
	using System;
	using System.Web.UI;
	
	/// <summary>
	/// Summary description for AssemblyRef.
	/// </summary>
	internal class AssemblyRef
	{
		private const String AssemblyVersionString = "Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

		/// <summary>
		/// Assembly name
		/// </summary>
		public const string DesignerAssembly			= "Pelvalio.WebUI.WebCombo.v10.3.Design, " + AssemblyVersionString;
		public const string GridDesignerAssembly		= "Pelvalio.WebUI.UltraWebGrid.v10.3.Design, " + AssemblyVersionString; 
		public const string Design						= "Pelvalio.WebUI.Design.v10.3, " + AssemblyVersionString;

		/// <summary>
		/// A type name joined to Design, so it inherits the suffix that Design already carries.
		/// </summary>
		public const string StyleEditor					= "Infragistics.WebUI.Design.StyleEditor, " + Design;
		/// <summary>
		/// Carries no version suffix, unlike the qualified names above.
		/// </summary>
		public const string AssemblyFileName			= "Pelvalio.WebUI.WebCombo.v10.3";
		public const string BaseResourceName			= "Infragistics.WebUI.WebCombo.Strings";
	}
}
