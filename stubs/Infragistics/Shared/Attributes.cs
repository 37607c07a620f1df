// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) design attributes and assembly
// name constants that the vendor parts of the first commit name but no part holds. Written from
// the callers in this repo only.
using System;
using System.ComponentModel;

namespace Infragistics.WebUI
{
	/// <summary>
	/// Category of a property in the property grid; the resources with the localized texts are not
	/// shipped, so the key stands as the text.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string category) : base(category)
		{
		}
	}

	/// <summary>
	/// Description of a property in the property grid (the key stands as the text).
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		public LocalizedDescriptionAttribute(string description) : base(description)
		{
		}
	}
}

namespace Infragistics.WebUI.Design
{
	/// <summary>
	/// Names the arguments a client-side (JavaScript) event handler receives.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ClientSideEventArgumentsAttribute : Attribute
	{
		private readonly string[] arguments;

		public ClientSideEventArgumentsAttribute(params string[] arguments)
		{
			this.arguments = arguments ?? new string[0];
		}

		public string[] Arguments
		{
			get { return arguments; }
		}
	}
}

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// Names of the vendor's design-time assembly; only design-time attributes use them.
	/// </summary>
	internal static class AssemblyInfo
	{
		public const string DesignAssemblyName = "Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
	}
}
