// Stand-in for the part of Mono's InProc session state (Mono 6.8 System.Web) that ends a timed-out
// session: there Session_End is never raised on a timeout. At the end of each request
// SessionStateModule calls SessionInProcHandler.ResetItemTimeout, which marks the session's cache
// item as "resetting" (InProcSessionItem.resettingTimeout) and extends it in place with
// Cache.SetItemTimeout; that raises no removal callback, so the mark stays. When the item expires,
// the removal callback finds the mark, clears it and returns without raising Session_End.
// This module clears the mark at the end of each request that held a session, so the expiry
// raises Session_End (Global.Session_End) as in ASP.NET. Registered in web.config (httpModules).
using System;
using System.Reflection;
using System.Web;
using System.Web.Caching;

public class InProcSessionEndModule : IHttpModule
{
    const string SessionIdKey = "InProcSessionEndModule.SessionID";
    // Mono's key of a session in the internal cache: this prefix and the session id.
    const string CacheKeyPrefix = "@@@InProc@";

    static readonly PropertyInfo InternalCache = typeof(HttpRuntime).GetProperty("InternalCache", BindingFlags.Static | BindingFlags.NonPublic);

    public void Init(HttpApplication application)
    {
        application.PostAcquireRequestState += OnPostAcquireRequestState;
        application.EndRequest += OnEndRequest;
    }

    static void OnPostAcquireRequestState(object sender, EventArgs e)
    {
        var context = ((HttpApplication)sender).Context;
        if (context.Session != null)
            context.Items[SessionIdKey] = context.Session.SessionID;
    }

    static void OnEndRequest(object sender, EventArgs e)
    {
        var id = ((HttpApplication)sender).Context.Items[SessionIdKey] as string;
        if (id == null || InternalCache == null)
            return;
        var item = ((Cache)InternalCache.GetValue(null, null))[CacheKeyPrefix + id];
        if (item == null)
            return;
        var resetting = item.GetType().GetField("resettingTimeout", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (resetting != null)
            resetting.SetValue(item, false);
    }

    public void Dispose()
    {
    }
}
