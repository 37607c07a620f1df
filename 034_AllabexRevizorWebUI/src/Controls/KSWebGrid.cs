/*
 * A grid control whose client and unique IDs have each "_ctl" followed by non-zero digits
 * rewritten to "_ctl0".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;


namespace Allabex.Revizor.Web.UI.Controls
{
	public class KSWebGrid : Infragistics.WebUI.UltraWebGrid.UltraWebGrid
	{
		/// <summary>
		/// Ссылка на HTML-элемент
		/// </summary>
    public override string ClientID
    {
      get
      {
        // For example, "form_ctl3_grid" becomes "form_ctl0_grid".
        string clientID = Regex.Replace(base.ClientID, "(_ctl[1-9]+)", "_ctl0");
        return clientID;
      }
    }

		/// <summary>
		/// Ссылка на HTML-элемент
		/// </summary>
    public override string UniqueID
    {
      get
      {
        // The same rewrite as ClientID, applied to the unique ID.
        string uniqueID = Regex.Replace(base.UniqueID, "(_ctl[1-9]+)", "_ctl0");
        return uniqueID;
      }
    }

	}
}
