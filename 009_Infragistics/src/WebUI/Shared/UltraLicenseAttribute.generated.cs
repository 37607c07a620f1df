namespace Infragistics.WebUI.Shared
{
	using System;

	// Implements System.AttributeUsage since need name to be limited to only the classes' we need.

	/// <summary>
	/// Attribute that can be used to validate .NET licenses for Infragistics components.
	/// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class UltraLicenseAttribute : UltraLicenseAttributeBase
	{
		/// <summary>
		/// Built once by the static constructor and returned as-is by LicensedWithProducts, so
		/// every instance of this attribute shares the same array.
		/// </summary>
		private static readonly UltraProductInfoBase[] products;

		/// <summary>
		/// Static constructor. Initializes the static _products map.
		/// </summary>
		static UltraLicenseAttribute( )
		{
			// Get product version (must be valid)
			Version version = new Version( "10.3.20103.2187" );
			// The casts to byte keep only the low eight bits, so a major or minor part above 255
			// would wrap around.
			byte Major = (byte)version.Major;
			byte Minor = (byte)version.Minor;
			// With the version above, Major = 10 and Minor = 3, so (10 * 2 + 3 - 19) + 9 = 13.
			int VersionInt = (Major * 2 + Minor - 19) + 9;
			// The "00" format pads to at least two digits, so 13 becomes "13" and a value of 7
			// would become "07". A value of 100 or more gives three digits, which lengthens every
			// installer key built from it.
			string InstallerVersion = VersionInt.ToString("00");
			string ComponentVersion;
			ProductType productType;
			// This is always three less than VersionInt, so with the version above it is 10 and
			// formats as "10".
			int ComponentVersionInt = VersionInt - 3;
			ComponentVersion = ComponentVersionInt.ToString("00");
			// The entries that pass productType receive this value. The other entries pass
			// ProductType.WindowsForms directly, which is currently the same value, but they would
			// not follow a change made here.
			productType = ProductType.WindowsForms;

			// Each product is listed six times: once per CLR folder (2x, 3x, 4x) with its
			// installer key ("prefix" + InstallerVersion), then again with a component key ("other
			// prefix" + ComponentVersion). Paired entries for the same CLR folder reuse the same
			// Guid. Keep the groups aligned when adding a product or a CLR folder.
			products = new UltraProductInfoBase[]
			{
				// NetAdvantage Ultimate, CLR 2.0
				new UltraProductInfo( "NetAdvantage Ultimate", @"Infragistics\NetAdvantage\CLR2x", "91" + InstallerVersion, new Guid("{B61E6CFB-CDE6-4E42-9164-0FBCBAA8A7A9}"), true, productType, Major, Minor ),

				// NetAdvantage Ultimate, CLR 3.0
				new UltraProductInfo( "NetAdvantage Ultimate", @"Infragistics\NetAdvantage\CLR3x", "91" + InstallerVersion, new Guid("{0D4F3CEC-1B84-4990-990B-8A4B8159A8B5}"), true, productType, Major, Minor ),

				// NetAdvantage Ultimate, CLR 4.0
				new UltraProductInfo( "NetAdvantage Ultimate", @"Infragistics\NetAdvantage\CLR4x", "91" + InstallerVersion, new Guid("{FF3F5058-C056-4108-A51A-C46E7473A380}"), true, productType, Major, Minor ),

				// NetAdvantage Ultimate, CLR 2.0
				new UltraProductInfo( "NetAdvantage Ultimate", @"Infragistics\NetAdvantage\CLR2x", "52" + ComponentVersion, new Guid("{B61E6CFB-CDE6-4E42-9164-0FBCBAA8A7A9}"), true, productType, Major, Minor ),

				// NetAdvantage Ultimate, CLR 3.0
				new UltraProductInfo( "NetAdvantage Ultimate", @"Infragistics\NetAdvantage\CLR3x", "52" + ComponentVersion, new Guid("{0D4F3CEC-1B84-4990-990B-8A4B8159A8B5}"), true, productType, Major, Minor ),

				// NetAdvantage Ultimate, CLR 4.0
				new UltraProductInfo( "NetAdvantage Ultimate", @"Infragistics\NetAdvantage\CLR4x", "52" + ComponentVersion, new Guid("{FF3F5058-C056-4108-A51A-C46E7473A380}"), true, productType, Major, Minor ),

				// NetAdvantage for .NET, CLR 2.0
				new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR2x", "92" + InstallerVersion, new Guid("{FCF31B8B-A325-4C88-9D25-889697B7902C}"), true, productType, Major, Minor ),

				// NetAdvantage for .NET, CLR 3.0
				new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR3x", "92" + InstallerVersion, new Guid("{5DEBFEDC-01EA-40c5-8E82-1BC473248E95}"), true, productType, Major, Minor ),

				// NetAdvantage for .NET, CLR 4.0
				new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR4x", "92" + InstallerVersion, new Guid("{1A49E383-3A27-4f13-BCEB-7D07AA077E01}"), true, productType, Major, Minor ),

				// NetAdvantage for .NET, CLR 2.0
				new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR2x", "53" + ComponentVersion, new Guid("{FCF31B8B-A325-4C88-9D25-889697B7902C}"), true, productType, Major, Minor ),

				// NetAdvantage for .NET, CLR 3.0
				new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR3x", "53" + ComponentVersion, new Guid("{5DEBFEDC-01EA-40c5-8E82-1BC473248E95}"), true, productType, Major, Minor ),

				// NetAdvantage for .NET, CLR 4.0
				new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR4x", "53" + ComponentVersion, new Guid("{1A49E383-3A27-4f13-BCEB-7D07AA077E01}"), true, productType, Major, Minor ),

				// NetAdvantage Select, CLR 2.0
				new UltraProductInfo( "NetAdvantage Select", @"Infragistics\NetAdvantage\Net\Full\CLR2x", "93" + InstallerVersion, new Guid("{65FF9BF3-D092-44AE-8DF9-7538186926DD}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage Select, CLR 3.0
				new UltraProductInfo( "NetAdvantage Select", @"Infragistics\NetAdvantage\Net\Full\CLR3x", "93" + InstallerVersion, new Guid("{99BEC9DA-FA15-4a26-8095-EC3CF1DEFA2A}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage Select, CLR 4.0
				new UltraProductInfo( "NetAdvantage Select", @"Infragistics\NetAdvantage\Net\Full\CLR4x", "93" + InstallerVersion, new Guid("{0EAA6A3D-8E4F-40DA-9876-6BFAC3C9659D}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage Select, CLR 2.0
				new UltraProductInfo( "NetAdvantage Select", @"Infragistics\NetAdvantage\Net\Full\CLR2x", "54" + ComponentVersion, new Guid("{65FF9BF3-D092-44AE-8DF9-7538186926DD}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage Select, CLR 3.0
				new UltraProductInfo( "NetAdvantage Select", @"Infragistics\NetAdvantage\Net\Full\CLR3x", "54" + ComponentVersion, new Guid("{99BEC9DA-FA15-4a26-8095-EC3CF1DEFA2A}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage Select, CLR 4.0
				new UltraProductInfo( "NetAdvantage Select", @"Infragistics\NetAdvantage\Net\Full\CLR4x", "54" + ComponentVersion, new Guid("{0EAA6A3D-8E4F-40DA-9876-6BFAC3C9659D}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage Web Client, CLR 2.0
				new UltraProductInfo( "NetAdvantage Web Client", @"Infragistics\NetAdvantage\Net\Full\ASP.NET\CLR2x", "94" + InstallerVersion, new Guid("{97A06D93-5B3B-47F6-9574-8E468CD26A79}"), true, productType, Major, Minor ),

				// NetAdvantage Web Client, CLR 3.0
				new UltraProductInfo( "NetAdvantage Web Client", @"Infragistics\NetAdvantage\Net\Full\ASP.NET\CLR3x", "94" + InstallerVersion, new Guid("{B3910BE2-00A6-4bfa-ADC3-7691CA93A38B}"), true, productType, Major, Minor ),

				// NetAdvantage Web Client, CLR 4.0
				new UltraProductInfo( "NetAdvantage Web Client", @"Infragistics\NetAdvantage\Net\Full\ASP.NET\CLR4x", "94" + InstallerVersion, new Guid("{A6864099-FAEB-4D9F-BE75-B88B4BF1423F}"), true, productType, Major, Minor ),

				// NetAdvantage Web Client, CLR 2.0
				new UltraProductInfo( "NetAdvantage Web Client", @"Infragistics\NetAdvantage\Net\Full\ASP.NET\CLR2x", "55" + ComponentVersion, new Guid("{97A06D93-5B3B-47F6-9574-8E468CD26A79}"), true, productType, Major, Minor ),

				// NetAdvantage Web Client, CLR 3.0
				new UltraProductInfo( "NetAdvantage Web Client", @"Infragistics\NetAdvantage\Net\Full\ASP.NET\CLR3x", "55" + ComponentVersion, new Guid("{B3910BE2-00A6-4bfa-ADC3-7691CA93A38B}"), true, productType, Major, Minor ),

				// NetAdvantage Web Client, CLR 4.0
				new UltraProductInfo( "NetAdvantage Web Client", @"Infragistics\NetAdvantage\Net\Full\ASP.NET\CLR4x", "55" + ComponentVersion, new Guid("{A6864099-FAEB-4D9F-BE75-B88B4BF1423F}"), true, productType, Major, Minor ),

				// NetAdvantage for ASP.NET, CLR 2.0
				new UltraProductInfo( "NetAdvantage for ASP.NET", @"Infragistics\NetAdvantage\Net\Self\ASP.NET\CLR2x", "47" + InstallerVersion, new Guid("{DF412E84-7A79-4c9c-A778-D9A721DE2D2F}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage for ASP.NET, CLR 3.0
				new UltraProductInfo( "NetAdvantage for ASP.NET", @"Infragistics\NetAdvantage\Net\Self\ASP.NET\CLR3x", "47" + InstallerVersion, new Guid("{2504C93F-93A5-49bb-812A-4F8C9E339616}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage for ASP.NET, CLR 4.0
				new UltraProductInfo( "NetAdvantage for ASP.NET", @"Infragistics\NetAdvantage\Net\Self\ASP.NET\CLR4x", "47" + InstallerVersion, new Guid("{35F6F8BC-92E0-4FC2-93DA-1542E20F423F}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage for ASP.NET, CLR 2.0
				new UltraProductInfo( "NetAdvantage for ASP.NET", @"Infragistics\NetAdvantage\Net\Self\ASP.NET\CLR2x", "26" + ComponentVersion, new Guid("{DF412E84-7A79-4c9c-A778-D9A721DE2D2F}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage for ASP.NET, CLR 3.0
				new UltraProductInfo( "NetAdvantage for ASP.NET", @"Infragistics\NetAdvantage\Net\Self\ASP.NET\CLR3x", "26" + ComponentVersion, new Guid("{2504C93F-93A5-49bb-812A-4F8C9E339616}"), true, ProductType.WindowsForms, Major, Minor ),

				// NetAdvantage for ASP.NET, CLR 4.0
				new UltraProductInfo( "NetAdvantage for ASP.NET", @"Infragistics\NetAdvantage\Net\Self\ASP.NET\CLR4x", "26" + ComponentVersion, new Guid("{35F6F8BC-92E0-4FC2-93DA-1542E20F423F}"), true, ProductType.WindowsForms, Major, Minor ),
			};
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="componentName">Name of the control being licensed. Must specify something.</param>
		internal UltraLicenseAttribute( string componentName ) : base( componentName )
		{
		}

		/// <summary>
		/// Gets the list of products to validate (product scheme details).
		/// </summary>
		public override UltraProductInfoBase[] LicensedWithProducts
		{
			// This returns the shared static array itself, not a copy, so a caller that writes
			// into it changes the list for every instance.
			get { return products; }
		}

	}
}
