// Stand-in for the part of Mono's InProc session state (Mono 6.8 System.Web) that ends a timed-out
// session: there Session_End is never raised on a timeout. At the end of each request
// SessionStateModule calls SessionInProcHandler.ResetItemTimeout, which marks the session's cache
// item as "resetting" (InProcSessionItem.resettingTimeout) and extends it in place with
// Cache.SetItemTimeout; that raises no removal callback, so the mark stays. When the item expires,
// the removal callback finds the mark, clears it and returns without raising Session_End.
// This module clears the mark at the end of each request that held a session, so the expiry
// raises Session_End (Global.Session_End) as in ASP.NET. Registered in web.config (httpModules).
// Mono's cache may also never expire the item: its expiry timer (Cache.ExpireItems), finding the
// first item extended in place, returns with the timer stopped. So the module notes when each
// session times out (its last request and Session.Timeout) and removes the expired items itself,
// checking every few seconds; the removal raises Session_End the same way.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Caching;

public class InProcSessionEndModule : IHttpModule
{
    const string SessionIdKey = "InProcSessionEndModule.SessionID";
    // Mono's key of a session in the internal cache: this prefix and the session id.
    const string CacheKeyPrefix = "@@@InProc@";

    const string TimeoutKey = "InProcSessionEndModule.Timeout";
    static readonly TimeSpan SweepPeriod = TimeSpan.FromSeconds(5);

    static readonly PropertyInfo InternalCache = typeof(HttpRuntime).GetProperty("InternalCache", BindingFlags.Static | BindingFlags.NonPublic);
    // The time each session times out at (UTC), by session id.
    static readonly ConcurrentDictionary<string, DateTime> TimesOut = new ConcurrentDictionary<string, DateTime>();
    static Timer sweep;

    public void Init(HttpApplication application)
    {
        application.PostAcquireRequestState += OnPostAcquireRequestState;
        application.EndRequest += OnEndRequest;
        if (InternalCache != null && Interlocked.CompareExchange(ref sweep, new Timer(Sweep), null) == null)
            sweep.Change(SweepPeriod, SweepPeriod);
    }

    static void OnPostAcquireRequestState(object sender, EventArgs e)
    {
        var context = ((HttpApplication)sender).Context;
        if (context.Session != null)
        {
            context.Items[SessionIdKey] = context.Session.SessionID;
            context.Items[TimeoutKey] = context.Session.Timeout;
        }
    }

    static void Sweep(object state)
    {
        var cache = (Cache)InternalCache.GetValue(null, null);
        foreach (var session in TimesOut)
        {
            DateTime removed;
            if (session.Value <= DateTime.UtcNow && TimesOut.TryRemove(session.Key, out removed))
                cache.Remove(CacheKeyPrefix + session.Key);
        }
    }

    static void OnEndRequest(object sender, EventArgs e)
    {
        var id = ((HttpApplication)sender).Context.Items[SessionIdKey] as string;
        if (id == null || InternalCache == null)
            return;
        var item = ((Cache)InternalCache.GetValue(null, null))[CacheKeyPrefix + id];
        if (item == null)
            return;
        TimesOut[id] = DateTime.UtcNow.AddMinutes((int)((HttpApplication)sender).Context.Items[TimeoutKey]);
        var resetting = item.GetType().GetField("resettingTimeout", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (resetting != null)
            resetting.SetValue(item, false);
    }

    public void Dispose()
    {
    }
}
