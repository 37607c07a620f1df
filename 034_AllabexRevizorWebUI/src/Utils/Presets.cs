/*
 * Maps a preset name to a physical path under ~/Presets/, using tree.xml when the name is null or
 * empty.
 */
using System.Web;

namespace Allabex.Revizor.Web.UI.Utils
{
  public static class Presets
  {
    const string PresetTreeName = "tree.xml";
    
    static string Root = "~/Presets/";
    public static string GetTreePreset(string NamePreset)
    {
      string  ret = "";
      ret = HttpContext.Current.Server.MapPath(string.Format("{0}{1}", Root, string.IsNullOrEmpty(NamePreset) ? PresetTreeName : NamePreset));
      return ret;
    }
  }
}
