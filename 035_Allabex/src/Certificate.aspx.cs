/*
 * Edits a single certificate of a revision that is kept in session between requests. The session
 * holds two keys, "Link" and "EditLink", whose values are themselves session keys: Link names the
 * revision DataSet and EditLink names the working certificate DataSet. Page_Load copies both from
 * the query string into session and then calls GetData. GetData reuses the working DataSet if one
 * exists. Otherwise it builds one from a copy of the revision that keeps only the chosen CERTIF
 * row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using AjaxPro;
using Allabex.Revizor.Web.UI.Scipts;
using System.Data;
using Allabex.Revizor.Misc;
using Allabex.Core.DomainObjects;
using DateTime = System.DateTime;

public partial class Plugins_Revisions_Certificate : Page, System.Web.SessionState.IRequiresSessionState
{
    #region status
    // Датасет для режима редактирования сертификата
    private DataSet m_dataset;
    // Датасет по ревизии
    private DataSet m_datasetReviz;

    #endregion

    protected global::System.Web.UI.WebControls.TextBox ebNumber;
    protected global::Infragistics.WebUI.WebSchedule.WebDateChooser dbDT;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid1;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid2;
    protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateChooser1;
    protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateChooser2;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl Dictionarycontrol2;
    protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateChooser5;
    protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateChooser6;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl Dictionarycontrol1;
    protected global::System.Web.UI.WebControls.Button Button1;
    protected global::System.Web.UI.WebControls.Button Button2;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    #region Состояния
    /// <summary>
    /// The key of the revision DataSet in session. It reads as "0" when no value is stored,
    /// including after a request without a Link query parameter has stored null.
    /// </summary>
    public string Link
    {
        get
        {
            string result = Page.Session["Link"] as string;
            return result ?? "0";
        }
        set
        {
            Page.Session["Link"] = value;
        }
    }

    /// <summary>
    /// The key of the certificate DataSet in session. It reads as an empty string when unset, so
    /// GetData's row filter always gets a string.
    /// </summary>
    public string EditLink
    {
        get
        {
            string result = Page.Session["EditLink"] as string;
            return result ?? "";
        }
        set
        {
            Page.Session["EditLink"] = value;
        }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Plugins_Revisions_Certificate));
        // Both keys must be stored before GetData, because GetData reads them back through these
        // properties.
        Link = Request.QueryString["Link"];
        EditLink = Request.QueryString["edit"];
 
        GetData();
    }

   /// <summary>
    /// Gets the data.
    /// </summary>
    public void GetData()
    {
        // A working copy that is already stored under EditLink is reused, so edits made in earlier
        // requests survive. The revision DataSet is still required and throws if it is missing.
        if (Session[EditLink] != null)
        {
            m_dataset = Session[EditLink] as DataSet;
            if (Session[Link] != null)
            {
                m_datasetReviz = Session[Link] as DataSet;
            }
            else
            {
                throw new ArgumentException(String.Format("Неправильный идентификатор Link:{0}", Link));
            }
        }
        else
        {
            if (Session[Link] != null)
            {
               m_datasetReviz = Session[Link] as DataSet; 
            }
            else
            {
                throw new ArgumentException(String.Format("Неправильный идентификатор Link:{0}", Link));
            }

            // The copy is filtered, so the revision DataSet in session is not changed.
            m_dataset = m_datasetReviz.Copy();
            
            //оставим только выбранный сертификат
            foreach (DataRow r in m_dataset.Tables["CERTIF"].Select("LINK <> '" + EditLink.Replace("'", "''") + "'"))
            {
              // Example: CERTIF rows with LINK 5, 7 and 9 and EditLink "7" give the filter "LINK
              // <> '7'", which deletes rows 5 and 9. Doubling the quotes keeps a quote in EditLink
              // from breaking the filter expression.
              r.Delete();
            }
            // Committing removes the deleted rows, so the Count check below sees only the row that
            // was kept.
            m_dataset.AcceptChanges();
            //если пустой, то добавим строку с сертификатом
            if (m_dataset.Tables["CERTIF"].Rows.Count == 0)
            {
              // When no row matches, including an empty EditLink, a blank certificate row is
              // added. Its LINK becomes the new EditLink.
              DataRow r = m_dataset.Tables["CERTIF"].Rows.Add();
              EditLink = r["LINK"].ToString();
            }
            m_dataset.AcceptChanges();
            // The working copy is stored under the possibly new EditLink, so the next GetData
            // takes the reuse branch.
            Session[EditLink] = m_dataset;
        }
    }

    private void BindData()
{
   
}

   /// <summary>
   /// The client receives a string: empty means success, otherwise it is the exception text.
   /// </summary>
   [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveData()
    {

        try
        {
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

}
