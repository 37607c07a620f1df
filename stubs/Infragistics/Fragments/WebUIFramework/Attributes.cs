// Stand-in for the design attributes of the Infragistics.Web.UI framework (vendor library not available).
// The resource tables with the localized texts are not shipped, so an attribute returns the text it was given.
using System;
using System.ComponentModel;

namespace Infragistics.Web.UI
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		public LocalizedDescriptionAttribute(string description) : base(description) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string category) : base(category) { }
	}

	// The type of the object a settings class belongs to.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ParentObjectTypeAttribute : Attribute
	{
		public ParentObjectTypeAttribute(Type parentType)
		{
			ParentType = parentType;
		}

		public Type ParentType { get; private set; }
	}
}

namespace Infragistics.Web.UI.Framework
{
	// Names the arguments a client-side (JavaScript) event handler receives.
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ClientSideEventArgumentsAttribute : Attribute
	{
		private readonly string[] arguments;

		public ClientSideEventArgumentsAttribute(params string[] arguments)
		{
			this.arguments = arguments ?? new string[0];
		}

		public string[] Arguments { get { return arguments; } }
	}

	// Tells the forms designer to switch to design view when the property is edited.
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class SwitchToDesignViewAttribute : Attribute
	{
		public SwitchToDesignViewAttribute(bool switchToDesignView)
		{
			SwitchToDesignView = switchToDesignView;
		}

		public bool SwitchToDesignView { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedDisplayNameAttribute : DisplayNameAttribute
	{
		public LocalizedDisplayNameAttribute(string displayName) : base(displayName) { }
	}
}
