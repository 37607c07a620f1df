/*
 * Rate-limits calls to a public method of T through the ASP.NET cache. The method runs again only
 * when its cache entry has expired or a refresh is forced. The cache holds the time of the last
 * run, not the method's result.
 */
using System;
using System.Reflection;
using System.Web;

namespace Allabex.Revizor.Web.UI.Cache
{
    public static class CacheInvoke
    {
        public static object Invoke<T>(string methodName, object values, bool refresh)
            {
            object val;
            if (refresh ||!((val=HttpContext.Current.Cache.Get(methodName))!=null))
            {
                Type t = typeof(T);
                    MethodInfo m = t.GetMethod(methodName);
                    // Indexing [0] requires the method to carry a CacheAttribute, or this throws.
                    CacheAttribute attr = (CacheAttribute)m.GetCustomAttributes(typeof(CacheAttribute), false)[0];

                    var obj = Activator.CreateInstance(t);
                // With null values the method is skipped, but the entry below is still written.
                if(values!=null)
                    m.Invoke(obj, new object[] { values });   

                // The expiry is absolute, TimeInSeconds from now, with no sliding window: 60 drops
                // the entry a minute later.
                HttpContext.Current.Cache.Insert(methodName, DateTime.Now, null,
                    DateTime.Now.AddSeconds(attr.TimeInSeconds), new TimeSpan());
                }
            return HttpContext.Current.Cache[methodName];
        }
    }
}
