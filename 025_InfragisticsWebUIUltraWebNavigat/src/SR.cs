/*
 * Looks up strings in the assembly's Strings resources through a single, lazily created
 * ResourceManager. Every overload funnels into the culture-and-arguments version. A missing
 * resource yields its own name.
 */
namespace Infragistics.WebUI.UltraWebNavigator 
{
	using System;
	using System.Globalization;
	using System.Resources;
	
	sealed class SR 
	{
        private static SR loader = null;

		private ResourceManager resources;
		
		private SR() 
		{
			String resourceFileName = "Infragistics.WebUI.UltraWebNavigator.Strings";
			resources = new ResourceManager(resourceFileName, GetType().Assembly);
		}

		private static SR GetLoader()
		{
			if (loader == null) {
                System.Type type = typeof(SR);
				lock(type) {
					// Checked again inside the lock so threads racing past the outer test create
					// only one loader.
					if (loader == null) {
						loader = new SR();
					}
				}
			}
			return loader;
		}

		public static string GetString(string name)
		{
			return GetString(null, name);
		}

		public static string GetString(string name, params object[] args)
		{
			return GetString(null, name, args);
		}
		
		public static string GetString(CultureInfo culture, string name)
		{
			return GetString(culture, name, null);
		}

		public static string GetString(CultureInfo culture, string name, params object[] args)
		{
			SR sys = GetLoader();
			if (sys == null) return null;
			// A null culture makes ResourceManager use the current UI culture.
			string res = sys.resources.GetString(name, culture);
			// Formatting is skipped without arguments, so literal braces survive; "{0} items" with
			// {3} gives "3 items".
			if (res != null && args != null && args.Length > 0) 
			{
				res = string.Format(res, args);
			}
						
			// If we don't have a resource by that name, 
			// just show name of the resource so it can be easily found.
			if ( res == null )
				res = name;
			
			return res;
		}
	}
}
