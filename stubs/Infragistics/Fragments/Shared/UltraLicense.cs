// Stand-in for the licence base types of Infragistics.WebUI.Shared (vendor library not available).
// They only carry the product table that UltraLicenseAttribute declares; no key is made or accepted here.
using System;

namespace Infragistics.WebUI.Shared
{
	public enum ProductType
	{
		WindowsForms,
		Analytics
	}

	public abstract class UltraProductInfoBase
	{
		protected UltraProductInfoBase(string name, string registryPath, string productCode, Guid productId)
		{
			Name = name;
			RegistryPath = registryPath;
			ProductCode = productCode;
			ProductId = productId;
		}

		public string Name { get; private set; }
		public string RegistryPath { get; private set; }
		public string ProductCode { get; private set; }
		public Guid ProductId { get; private set; }
	}

	public class UltraProductInfo : UltraProductInfoBase
	{
		public UltraProductInfo(string name, string registryPath, string productCode, Guid productId, bool isSuite, ProductType productType, byte major, byte minor)
			: base(name, registryPath, productCode, productId)
		{
			IsSuite = isSuite;
			ProductType = productType;
			Major = major;
			Minor = minor;
		}

		public bool IsSuite { get; private set; }
		public ProductType ProductType { get; private set; }
		public byte Major { get; private set; }
		public byte Minor { get; private set; }
	}

	public abstract class UltraLicenseAttributeBase : Attribute
	{
		private readonly string componentName;

		protected UltraLicenseAttributeBase(string componentName)
		{
			if (string.IsNullOrEmpty(componentName))
				throw new ArgumentNullException("componentName");
			this.componentName = componentName;
		}

		public string ComponentName { get { return componentName; } }

		public abstract UltraProductInfoBase[] LicensedWithProducts { get; }
	}
}

namespace Infragistics.WebUI.Shared
{
	// The licence provider named by the licensed controls. No licence key is shipped or made here, so
	// a control it is asked to validate gets no licence.
	public class UltraLicenseProvider : System.ComponentModel.LicenseProvider
	{
		public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if (allowExceptions)
				throw new System.ComponentModel.LicenseException(type, instance, "Лицензия на компонент " + type.Name + " не найдена.");
			return null;
		}
	}
}
