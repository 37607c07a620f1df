#region Using directives

using System;

#endregion

namespace Infragistics.WebUI.UltraWebChart
{
	/// <summary>
	/// Class meant to contain references using the specified version numbers.
	/// </summary>
	internal class AssemblyRef
	{
		/// <summary>
		/// Fully qualified suffix shared by both design references; the version and token must
		/// match the signed design assemblies exactly or the strong-name load fails.
		/// </summary>
		private const string AssemblyVersionString = "Version=" + "10.3.20103.2187" + ", Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

		/// <summary>
		/// Both design references start with this name, so changing it renames both.
		/// </summary>
		internal const string AssemblyNamePrefix = "Pelvalio";

		/// <summary>
		/// Common components design dll.
		/// </summary>
		public const string CommonDesignDll = AssemblyNamePrefix + ".WebUI.Design.v" + "10.3" + ", " + AssemblyRef.AssemblyVersionString;

		/// <summary>
		/// UltraWebChart design DLL reference
		/// </summary>
		public const string ChartDesignDll = AssemblyNamePrefix + ".WebUI.UltraChart.v" + "10.3" + ".Design, " + AssemblyRef.AssemblyVersionString;

	}
}
