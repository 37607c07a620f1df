using Allabex.Revizor.Web.UI.Scipts;

namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// The script key of the dictionary-mode library under the name the edit pages give it.
    /// </summary>
    public static class ScriptsAllKeyDM
    {
        public const ScriptsAllKey ScriptsKeyDMLib = ScriptsAllKey.DictModeLib;
    }
}
