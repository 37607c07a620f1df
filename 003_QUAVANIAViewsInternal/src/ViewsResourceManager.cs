/*
 * Looks up localized resources by name through a single lazily created instance that wraps a
 * ResourceManager for the assembly's resource file. Every lookup resolves a culture, which
 * defaults to the current UI culture. Each non-null result is cached in a per-culture Hashtable,
 * so repeated lookups skip the ResourceManager. Typed getters fetch an object and return a fixed
 * fallback when the resource is missing or of another type, and the string getters can also fill
 * format placeholders.
 */
namespace QUAVANIA.Views.Internal {
    using System;
    using System.Resources;
    using System.Reflection;
    using System.ComponentModel;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    ///    <para>Manages the retrieval of resources for System.Windows.Forms.Views.</para>
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class ViewsResourceManager {
        /// <summary>
        /// Created on first use by GetInstance and shared by every static getter.
        /// </summary>
        private static ViewsResourceManager _instance = null; 
        
        /// <summary>
        /// Maps a CultureInfo to a Hashtable from resource name to the value already fetched for
        /// that culture; string and object lookups share these tables.
        /// </summary>
        private Hashtable _cultureCache = new Hashtable();
        private ResourceManager _resources = new ResourceManager("QUAVANIA.Views.Internal2.QUAVANIA.Views.Internal.Resources", typeof(ViewsResourceManager).Assembly);

        private ViewsResourceManager() {
        }

        /// <summary>
        /// Names of resources in the resource file, passed as the name argument of the getters
        /// below.
        /// </summary>
        public static readonly string DateNA = "notADate";
        public static readonly string Day = "day";
        public static readonly string Days = "days";
        public static readonly string HalfYear = "halfYear";
        public static readonly string HalfYears = "halfYears";
        public static readonly string Hour = "hour";
        public static readonly string Hours = "hours";
        public static readonly string Millisecond = "millisecond";
        public static readonly string Milliseconds = "milliseconds";
        public static readonly string Minute = "minute";
        public static readonly string Minutes = "minutes";
        public static readonly string Month = "month";
        public static readonly string Months = "months";
        public static readonly string Quarter = "quarter";
        public static readonly string Quarters = "quarters";
        public static readonly string Second = "second";
        public static readonly string Seconds = "seconds";
        public static readonly string ShortDays = "shortDays";
        public static readonly string ShortElapsedDays = "shortElapsedDays";
        public static readonly string ShortElapsedPercent = "shortElapsedPercent";
        public static readonly string ShortHours = "shortHours";
        public static readonly string ShortMilliseconds = "shortMilliseconds";
        public static readonly string ShortMinutes = "shortMinutes";
        public static readonly string ShortSeconds = "shortSeconds";
        public static readonly string ShortWeeks = "shortWeeks";
        public static readonly string Week = "week";
        public static readonly string Weeks = "weeks";

        public static readonly string WeekShortTitle = "weekShortTitle";
        public static readonly string WeekLongTitle = "weekLongTitle";
        public static readonly string QuarterShortTitle = "quarterShortTitle";
        public static readonly string QuarterLongTitle = "quarterLongTitle";
        public static readonly string HalfYearShortTitle = "halfYearShortTitle";
        public static readonly string HalfYearLongTitle = "halfYearLongTitle";

        /// <summary>
        /// Overloads without a culture pass null, which later resolves to the current UI culture.
        /// </summary>
        public static bool GetBoolean(string name) {
            return GetBoolean(null, name);
        }

        /// <summary>
        /// Returns false both when the resource is missing and when it is not a bool, so a stored
        /// false and an absent entry look the same.
        /// </summary>
        public static bool GetBoolean(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            if (o == null || !(o is bool)) {
                return false;
            }
            else {
                return ((bool)o);
            }
        }
        
        public static byte GetByte(string name) {
            return GetByte(null, name);
        }

        public static byte GetByte(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            if (o == null || !(o is byte)) {
                return (byte)0;
            }
            else {
                return ((byte)o);
            }
        }
        
        public static char GetChar(string name) {
            return GetChar(null, name);
        }

        public static char GetChar(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            if (o == null || !(o is char)) {
                // Falls back to a space, not the null character, when the entry is missing or is
                // not a char.
                return (char)' ';
            }
            else {
                return ((char)o);
            }
        }
        
        public static double GetDouble(string name) {
            return GetDouble(null, name);
        }

        public static double GetDouble(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            if (o == null || !(o is double)) {
                return (double)0.0;
            }
            else {
                return ((double)o);
            }
        }
        
        public static float GetFloat(string name) {
            return GetFloat(null, name);
        }

        public static float GetFloat(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            // Only a boxed float matches; a double resource yields 0 rather than being narrowed.
            if (o == null || !(o is float)) {
                return (float)0.0;
            }
            else {
                return ((float)o);
            }
        }

        private static ViewsResourceManager GetInstance() {
	        // The instance is checked again inside the lock before being created, so a thread that
	        // waited on the lock reuses the instance another thread has just created.
	        if (_instance == null) {
		        lock(typeof(ViewsResourceManager)) {
			        if (_instance == null) {
                        _instance = new ViewsResourceManager();
			        }
		        }
	        }

            return _instance;
        }
        
        public static int GetInt(string name) {
            return GetInt(null, name);
        }

        public static int GetInt(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            // A resource stored as a long or short is not converted; anything but a boxed int
            // yields 0.
            if (o == null || !(o is int)) {
                return (int)0;
            }
            else {
                return ((int)o);
            }
        }
        
        public static long GetLong(string name) {
            return GetLong(null, name);
        }

        public static long GetLong(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            if (o == null || !(o is long)) {
                return (long)0;
            }
            else {
                return ((long)o);
            }
        }
        
        public static object GetObject(string name) {
            return GetObject(null, name);
        }
        
        public static object GetObject(CultureInfo culture, string name) {
            ViewsResourceManager rm = GetInstance();
            if (rm == null) {
                return null;
            }
            return rm.GetObjectInCache(name, culture);
        }
        
        private object GetObjectInCache(string name, CultureInfo culture) {
            // A null culture means the current UI culture, read at each call, so lookups follow
            // changes to that culture.
            if (culture == null) {
                culture = CultureInfo.CurrentUICulture;
            }

            // The outer table and the per-culture tables are read and written under a lock.
            lock (_cultureCache) {
            // The per-culture table is created the first time a culture is seen and is kept for
            // the life of the instance.
            Hashtable resources = (Hashtable)_cultureCache[culture];
            if (resources == null) {
                resources = new Hashtable();
                _cultureCache[culture] = resources;
            }

            object o = resources[name];
            
            // Only non-null results are cached, so a missing resource is requested from the
            // ResourceManager again on every call.
            if (o == null) {
                o = _resources.GetObject(name, culture);
                if (o != null) {
    	            resources[name] = o;
                }
            }
            
            return o;
            }
        }
        
        public static short GetShort(string name) {
            return GetShort(null, name);
        }

        public static short GetShort(CultureInfo culture, string name) {
            object o = GetObject(culture, name);
            if (o == null || !(o is short)) {
                return (short)0;
            }
            else {
                return ((short)o);
            }
        }
        
        public static string GetString(string name) {
            return GetString(null, name);
        }

        public static string GetString(CultureInfo culture, string name) {
            ViewsResourceManager rm = GetInstance();
            if (rm == null) {
                return null;
            }
            return rm.GetStringInCache(name, culture);
        }

        public static string GetString(string name, object[] args) {
            return GetString(null, name, args);
        }

        public static string GetString(CultureInfo culture, string name, object[] args) {
            // A missing resource returns null without formatting. A null or empty args array
            // returns the text unchanged, so braces in it are not interpreted.
            string resourceString = GetString(culture, name);
            if (resourceString == null) {
                return resourceString;
            }

            if (args == null || args.Length < 1) {
                return resourceString;
            }

            // With arguments, placeholders are filled using the current culture; for example, "{0}
            // days" with args {3} gives "3 days".
            return string.Format(resourceString, args);
        }

        private string GetStringInCache(string name, CultureInfo culture) {
            if (culture == null) {
                culture = CultureInfo.CurrentUICulture;
            }

            lock (_cultureCache) {
            Hashtable resources = (Hashtable)_cultureCache[culture];
            if (resources == null) {
                resources = new Hashtable();
                _cultureCache[culture] = resources;
            }

            Object o = resources[name];
            if (o == null) {
                // The value is fetched with ResourceManager.GetString and cached in the same
                // per-culture table that object lookups use.
                o = _resources.GetString(name, culture);
                if (o != null) {
    	            resources[name] = o;
                }
            }
            
            return (string)o;
            }
        }
    }
}
