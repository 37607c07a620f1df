/*
 * Supplies a property category whose text is looked up in SR by key; a key with no resource is
 * shown as itself.
 */
namespace Infragistics.WebUI.UltraWebNavigator {
    using System;
    using System.ComponentModel;
    
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    sealed class LocalizedCategoryAttribute : CategoryAttribute {
		public LocalizedCategoryAttribute(string category) : base(category) {
		}
		
		protected override string GetLocalizedString(string category) {
			return SR.GetString(category);
		}
	}
}
