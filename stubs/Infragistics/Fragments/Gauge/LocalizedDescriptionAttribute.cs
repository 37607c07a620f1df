// Stand-in for the localized designer attribute of the UltraGauge assembly (vendor library not available).
// The resource tables are not shipped, so the text given to the attribute is returned as it is.
using System;
using System.ComponentModel;

namespace Infragistics.UltraGauge.Resources
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		public LocalizedDescriptionAttribute(string description) : base(description) { }
	}
}
