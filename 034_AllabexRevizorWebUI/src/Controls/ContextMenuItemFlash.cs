namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// A menu item that lets the user choose a file (the file.swf chooser of the callers: here the
    /// browser's own file input). The item's script runs with the chosen File as "value".
    /// </summary>
    public class ContextMenuItemFlash : ContextMenuItem
    {
        public ContextMenuItemFlash(string text, string url, string clientScript)
            : base(text, "var i=document.createElement('input');i.type='file';i.onchange=function(){var value=i.files[0];" +
                         clientScript + "};i.click();return false;")
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
