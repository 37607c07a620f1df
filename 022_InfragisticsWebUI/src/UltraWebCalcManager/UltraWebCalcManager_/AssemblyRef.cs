namespace Infragistics.WebUI.UltraWebCalcManager.UltraWebCalcManager_
{
	#region AssemblyRef Class
	/// <summary>
	/// Holds the resource names and the fully qualified names of the
	/// design-time assemblies used by the calculation manager.
	/// </summary>
	internal class AssemblyRef
	{
		/// <summary>
		/// Must equal the embedded resource name minus ".resources", or lookups fail.
		/// </summary>
		public const string BaseResourceName = "Infragistics.WebUI.UltraWebCalcManager.strings";
		public const string GrammaticaResourceName = "Infragistics.WebUI.UltraWebCalcManager.UltraCalcEngine.Compiler.Grammatica";
        /// <summary>
        /// Shared by both designer names below; loading by full name fails unless this matches the
        /// deployed assemblies exactly.
        /// </summary>
        private const string AssemblyVersionString = "Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
		public const string Design = "Pelvalio.WebUI.Design.v10.3, " + AssemblyVersionString;
        public const string Designer = "Pelvalio.WebUI.UltraWebCalcManager.v10.3.Design, " + AssemblyVersionString;
	}
	#endregion //AssemblyRef Class
}
