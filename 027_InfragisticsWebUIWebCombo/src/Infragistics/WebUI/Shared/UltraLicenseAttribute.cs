/*
 * Declares a class-level licensing attribute whose only added behaviour is to expose a fixed table
 * of product build records through the overridden LicensedWithProducts property. The table is
 * built once in the static constructor, before any instance is used, from the major and minor
 * parts of a hard-coded version string. Each record combines a product name, a backslash-separated
 * path, a four-character code, a GUID, a flag, a product type and the two version parts. The code
 * is a two-digit prefix followed by a two-digit number derived from the version. Instances take a
 * component name, which is passed straight to the base constructor.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Infragistics.WebUI.Shared
{
	#region UltraLicenseAttribute class

	/// <summary>
	/// Custom attribute class implementing the UltraLicenseAttributeBase class
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	internal sealed class UltraLicenseAttribute : UltraLicenseAttributeBase
	{
		#region Static Members

		/// <summary>
		/// Array of product build information used by the constructor.
		/// </summary>
		private static readonly UltraProductInfoBase[] products;

		/// <summary>
		/// Initializes static members by building a standard per-product build information 
		/// array which is forwarded on to the base class constructor.
		/// </summary>
		static UltraLicenseAttribute()
		{
			// Only Major and Minor of this version are read below; the build and revision parts
			// play no part in any record.
			Version version = new Version( "10.3.20103.2187" );
			// Major and minor are narrowed to Byte and then passed unchanged as the last two
			// arguments of every record.
			Byte major = (Byte)version.Major;
			Byte minor = (Byte)version.Minor;
			// For version 10.3 this evaluates to 10 * 3 + 3 - 31 + 11 = 13, the number used to
			// build each code.
			Int32 dualMonthYear = ( (Int32)major * 3 ) + minor - 31 + 11;
			// The "00" format pads to at least two digits, so 13 gives "13" and a value of 5 would
			// give "05"; a negative value would keep its minus sign, as in "-05".
			string monthYear = dualMonthYear.ToString( "00" );
			// Three less than dualMonthYear, formatted the same way, so for 10.3 this is 13 - 3 =
			// 10, giving "10".
			string shortedMonthYear = ( dualMonthYear - 3 ).ToString( "00" );
			// Every record in the table receives this same product type.
			ProductType d = ProductType.Analytics;			

			// The 28 records fall into five groups by product name. Within each group, every path
			// appears twice with the same GUID: once with one prefix followed by monthYear, and
			// once with a second prefix followed by shortedMonthYear. For 10.3 the first group's
			// codes therefore read "9113" and "5210". Each record also passes true for its flag.
			products = new UltraProductInfoBase[] { 
				new UltraProductInfo( "NetAdvantage Ultimate", "Infragistics\\NetAdvantage\\CLR2x", "91" + monthYear, new Guid( "{B61E6CFB-CDE6-4E42-9164-0FBCBAA8A7A9}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Ultimate", "Infragistics\\NetAdvantage\\CLR3x", "91" + monthYear, new Guid( "{0D4F3CEC-1B84-4990-990B-8A4B8159A8B5}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Ultimate", "Infragistics\\NetAdvantage\\CLR4x", "91" + monthYear, new Guid( "{FF3F5058-C056-4108-A51A-C46E7473A380}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Ultimate", "Infragistics\\NetAdvantage\\CLR2x", "52" + shortedMonthYear, new Guid( "{B61E6CFB-CDE6-4E42-9164-0FBCBAA8A7A9}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Ultimate", "Infragistics\\NetAdvantage\\CLR3x", "52" + shortedMonthYear, new Guid( "{0D4F3CEC-1B84-4990-990B-8A4B8159A8B5}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Ultimate", "Infragistics\\NetAdvantage\\CLR4x", "52" + shortedMonthYear, new Guid( "{FF3F5058-C056-4108-A51A-C46E7473A380}" ), true, d, major, minor ),

				new UltraProductInfo( "NetAdvantage for ASP.NET", "Infragistics\\NetAdvantage\\Net\\Self\\ASP.NET\\CLR2x", "47" + monthYear, new Guid( "{DF412E84-7A79-4c9c-A778-D9A721DE2D2F}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for ASP.NET", "Infragistics\\NetAdvantage\\Net\\Self\\ASP.NET\\CLR3x", "47" + monthYear, new Guid( "{2504C93F-93A5-49bb-812A-4F8C9E339616}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for ASP.NET", "Infragistics\\NetAdvantage\\Net\\Self\\ASP.NET\\CLR4x", "47" + monthYear, new Guid( "{35F6F8BC-92E0-4FC2-93DA-1542E20F423F}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for ASP.NET", "Infragistics\\NetAdvantage\\Net\\Self\\ASP.NET\\CLR2x", "26" + shortedMonthYear, new Guid( "{DF412E84-7A79-4c9c-A778-D9A721DE2D2F}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for ASP.NET", "Infragistics\\NetAdvantage\\Net\\Self\\ASP.NET\\CLR3x", "26" + shortedMonthYear, new Guid( "{2504C93F-93A5-49bb-812A-4F8C9E339616}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for ASP.NET", "Infragistics\\NetAdvantage\\Net\\Self\\ASP.NET\\CLR4x", "26" + shortedMonthYear, new Guid( "{35F6F8BC-92E0-4FC2-93DA-1542E20F423F}" ), true, d, major, minor ),

				new UltraProductInfo( "NetAdvantage for .NET", "Infragistics\\NetAdvantage\\Net\\CLR2x", "92" + monthYear, new Guid( "{FCF31B8B-A325-4C88-9D25-889697B7902C}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for .NET", "Infragistics\\NetAdvantage\\Net\\CLR3x", "92" + monthYear, new Guid( "{5DEBFEDC-01EA-40c5-8E82-1BC473248E95}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for .NET", "Infragistics\\NetAdvantage\\Net\\CLR2x", "53" + shortedMonthYear, new Guid( "{FCF31B8B-A325-4C88-9D25-889697B7902C}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage for .NET", "Infragistics\\NetAdvantage\\Net\\CLR3x", "53" + shortedMonthYear, new Guid( "{5DEBFEDC-01EA-40c5-8E82-1BC473248E95}" ), true, d, major, minor ),

				new UltraProductInfo( "NetAdvantage Select", "Infragistics\\NetAdvantage\\Net\\Full\\CLR2x", "93" + monthYear, new Guid( "{65FF9BF3-D092-44AE-8DF9-7538186926DD}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Select", "Infragistics\\NetAdvantage\\Net\\Full\\CLR3x", "93" + monthYear, new Guid( "{99BEC9DA-FA15-4a26-8095-EC3CF1DEFA2A}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Select", "Infragistics\\NetAdvantage\\Net\\Full\\CLR4x", "93" + monthYear, new Guid( "{0EAA6A3D-8E4F-40DA-9876-6BFAC3C9659D}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Select", "Infragistics\\NetAdvantage\\Net\\Full\\CLR2x", "54" + shortedMonthYear, new Guid( "{65FF9BF3-D092-44AE-8DF9-7538186926DD}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Select", "Infragistics\\NetAdvantage\\Net\\Full\\CLR3x", "54" + shortedMonthYear, new Guid( "{99BEC9DA-FA15-4a26-8095-EC3CF1DEFA2A}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Select", "Infragistics\\NetAdvantage\\Net\\Full\\CLR4x", "54" + shortedMonthYear, new Guid( "{0EAA6A3D-8E4F-40DA-9876-6BFAC3C9659D}" ), true, d, major, minor ),

				new UltraProductInfo( "NetAdvantage Web Client", "Infragistics\\NetAdvantage\\Net\\Full\\ASP.NET\\CLR2x", "94" + monthYear, new Guid( "{97A06D93-5B3B-47F6-9574-8E468CD26A79}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Web Client", "Infragistics\\NetAdvantage\\Net\\Full\\ASP.NET\\CLR3x", "94" + monthYear, new Guid( "{B3910BE2-00A6-4bfa-ADC3-7691CA93A38B}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Web Client", "Infragistics\\NetAdvantage\\Net\\Full\\ASP.NET\\CLR4x", "94" + monthYear, new Guid( "{A6864099-FAEB-4D9F-BE75-B88B4BF1423F}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Web Client", "Infragistics\\NetAdvantage\\Net\\Full\\ASP.NET\\CLR2x", "55" + shortedMonthYear, new Guid( "{97A06D93-5B3B-47F6-9574-8E468CD26A79}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Web Client", "Infragistics\\NetAdvantage\\Net\\Full\\ASP.NET\\CLR3x", "55" + shortedMonthYear, new Guid( "{B3910BE2-00A6-4bfa-ADC3-7691CA93A38B}" ), true, d, major, minor ),
				new UltraProductInfo( "NetAdvantage Web Client", "Infragistics\\NetAdvantage\\Net\\Full\\ASP.NET\\CLR4x", "55" + shortedMonthYear, new Guid( "{A6864099-FAEB-4D9F-BE75-B88B4BF1423F}" ), true, d, major, minor )

			};
		}

		#endregion // Static Members

		#region Constructor

		/// <summary>
		/// Constructor.  Forwards call onto base class.
		/// </summary>
		/// <param name="componentName">The name of the component this license attribute is applied to.</param>
		internal UltraLicenseAttribute( string componentName ) : base( componentName ) { }

		#endregion // Constructor

		#region Implementation

		
		/// <summary>
		/// Return the list of products for which this component is licensed
		/// </summary>
		public override UltraProductInfoBase[] LicensedWithProducts
		{
			// Nothing here is computed per instance; every attribute instance reports the same
			// table built by the static constructor.
			get
			{
				// This returns the static array itself rather than a copy, so all callers share
				// the same 28 records, and a change one caller makes to an element is seen by
				// every other caller.
				return products;
			}
		}
		#endregion // Implementation

	}

	#endregion // UltraLicenseAttribute class
}
