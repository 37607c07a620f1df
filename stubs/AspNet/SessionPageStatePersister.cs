// Stand-in for System.Web.UI.SessionPageStatePersister, whose constructor Mono's System.Web does not
// implement (it throws NotImplementedException). The pages that name it without its namespace bind
// to this class (a global-namespace type comes before the types of their using directives).
// It keeps the view state and control state in the session and writes only their key into the
// page's hidden view-state field; the session keeps the states of the last requests, as many as
// <sessionPageState historySize> (9 by default), as ASP.NET's SessionPageStatePersister does.
using System;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Web.UI;

public class SessionPageStatePersister : PageStatePersister
{
    const string QueueKey = "__SESSIONPAGESTATE";

    readonly HiddenFieldPageStatePersister m_field;

    public SessionPageStatePersister(Page page)
        : base(page)
    {
        m_field = new HiddenFieldPageStatePersister(page);
    }

    public override void Load()
    {
        m_field.Load();
        var key = m_field.ViewState as string;
        var state = key == null ? null : Page.Session[key] as Pair;
        if (state == null)
            return;
        ViewState = state.First;
        ControlState = state.Second;
    }

    public override void Save()
    {
        var key = QueueKey + Guid.NewGuid().ToString("N");
        var queue = Page.Session[QueueKey] as Queue<string>;
        if (queue == null)
            Page.Session[QueueKey] = queue = new Queue<string>();
        queue.Enqueue(key);
        var section = (SessionPageStateSection)WebConfigurationManager.GetSection("system.web/sessionPageState");
        while (queue.Count > section.HistorySize)
            Page.Session.Remove(queue.Dequeue());
        Page.Session[key] = new Pair(ViewState, ControlState);
        m_field.ViewState = key;
        m_field.Save();
    }
}

namespace Allabex.Core.WebForms
{
    // The pages of this namespace that import System.Web.UI inside the namespace (Navigator) would
    // bind to Mono's class before the global one: this one comes first for them.
    public class SessionPageStatePersister : global::SessionPageStatePersister
    {
        public SessionPageStatePersister(System.Web.UI.Page page)
            : base(page)
        {
        }
    }
}
