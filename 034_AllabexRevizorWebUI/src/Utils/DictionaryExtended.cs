/*
 * Keeps a static map from script keys to HTML snippets, filled once on first use of the type with
 * the hidden delete-dialog markup.
 */
using System.Collections.Generic;
using Allabex.Revizor.Web.UI.Scipts;

namespace Allabex.Revizor.Web.UI.Utils
{
    public static class DictionaryExtended
    {
        public static readonly Dictionary<ScriptsAllKey, string> Dictionary;
        static DictionaryExtended()
        {
           Dictionary  = new Dictionary<ScriptsAllKey, string>();
           // Add throws on a duplicate key, so each key can be registered only once here.
           Dictionary.Add(ScriptsAllKey.Dialog, "<div id='delete'  title='Удаление' style='display:none'><p>Удалить </p></div> ");
        }
    }
}
