using System.Collections.Generic;
using System.Web;

namespace Allabex.Revizor.Web.UI.Pages.ExecControllers
{
    /// <summary>
    /// Drops the dictionary lists and the column heights this session keeps, so the next request reads
    /// them again from the database.
    /// </summary>
    public static class CleanData
    {
        public static void Exec()
        {
            var session = HttpContext.Current.Session;
            var keys = new List<string>();
            foreach (string key in session.Keys)
                if (session[key] is Allabex.Revizor.DomainControllers.ListController)
                    keys.Add(key);
            foreach (var key in keys)
                session.Remove(key);
            session.Remove("ContentHeight");
        }
    }
}
