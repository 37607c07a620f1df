/*
 * Supplies a property description looked up in SR by key; the first read swaps the key for its
 * resource text and later reads return that text.
 */
namespace Infragistics.WebUI.UltraWebNavigator {
    using System;
    using System.ComponentModel;
    
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    sealed class LocalizedDescriptionAttribute : DescriptionAttribute {
        private bool loaded = false;
        public LocalizedDescriptionAttribute(string value) : base(value){
        }
        
        public override string Description {
            get {        
        		// The flag is set before the lookup so later reads do not look up the
        		// already-resolved text again.
        		if (!loaded){
					loaded = true;
					DescriptionValue = SR.GetString(base.Description);
                }
				return base.Description;
            }
        }   
    }
}
