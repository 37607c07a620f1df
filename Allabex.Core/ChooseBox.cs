/*
 * Shows a message as a browser alert on the page now being processed; without a Page handler it
 * does nothing.
 */
using System.Web;
using System.Web.UI;

namespace Allabex.Core
{
    /// <summary>
    /// Значок сообщения.
    /// </summary>
    public enum ChooseIcons
    {
        Error
    }

    /// <summary>
    /// Сообщение пользователю на странице, которая сейчас строится.
    /// </summary>
    public static class ChooseBox
    {
        public static void Show(string text, string caption, ChooseIcons icon)
        {
            var page = HttpContext.Current != null ? HttpContext.Current.Handler as Page : null;
            if (page == null)
                return;
            // Type plus key allow one registration per page, so only the first Show in a request
            // appears; the true argument makes the encoder add quotes.
            page.ClientScript.RegisterStartupScript(typeof(ChooseBox), "ChooseBox",
                "alert(" + HttpUtility.JavaScriptStringEncode(caption + "\n" + text, true) + ");", true);
        }
    }
}
