/*
 * Base for edit pages. It keeps the link, page id and controllers in session state. GetData uses
 * the page id to fetch a cached controller, stores the edit controller and picks the page's
 * DataSet. DeleteAdd collects organisation codes from that controller's rows and passes a link
 * update on to it, so it depends on UpdController having been set first, normally by GetData.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Data;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Cache;
using System.Web.UI.WebControls;
using Allabex.Revizor.DomainControllers;
using Allabex.Core.DomainObjects;
using Allabex.Core.Logging;
using Allabex.Core.WebResources;
using System.Web.UI.HtmlControls;
using Allabex.Core.WebViews;
using AjaxPro;

/// <summary>
/// базовая для страниц редактирования
/// </summary>
public class IBasePageRevizEdit : System.Web.UI.Page, IRevizEdit
{
    #region IRevizEdit Members

    public string Link
    {
        get
        {
            // A missing "Link" parameter gives "", not the session value; the session is read only
            // if accessing Request throws.
            try
            {
                string link = Request.QueryString["Link"];
                return link ?? "";
            }
            catch
            {
                return Page.Session["Link_IRevizEdit"] as string;
            }
        }
        set
        {
            Page.Session["Link_IRevizEdit"] = value;
        }
    }

    public string PageId
    {
        get
        {
            try
            {
                string link = Request.QueryString["PageId"];
                // A missing parameter defaults to "0", so callers never get null from this path.
                return link ?? "0";
            }
            catch
            {
                return Page.Session["PageId_IRevizEdit"] as string;
            }
        }
        set
        {
            Page.Session["PageId_IRevizEdit"] = value;
        }
    }

    public ListController ListController
    {
        get
        {
            // A direct cast: returns null when nothing is stored and throws if the session holds
            // another type.
            return (ListController)Page.Session["ListController"];
        }
        set
        {
            Page.Session["ListController"] = value;
        }
    }

    public UpdController UpdController
    {
        get
        {
            return (UpdController)Page.Session["Controller"];
        }
        set
        {
            Page.Session["Controller"] = value;
        }
    }

    #endregion
    public DataSet m_dataSet;

    /// <summary>
    /// первоначальные присваивания данных
    /// </summary>
    public void GetData()
    {
        try
        {
            // Query values are copied into session only on the first load, not on postbacks.
            if (!Page.IsPostBack)
            {
                try
                {
                    Link = Request.QueryString["Link"];
                    PageId = Request.QueryString["PageID"];
                }
                catch { }
            }
            // The getter returns "0" when the parameter is absent, so this check only fails when
            // the session fallback yields null or empty.
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");
            RevizorDataController sessionController = SafeCache<RevizorDataController>.GetObject(PageId);
            // The cached object must be an UpdController or a ListController; anything else fails
            // the cast and ends up in the log below.
            if (sessionController is UpdController)
                UpdController = sessionController as UpdController;
            else UpdController = ((ListController)sessionController).UpdController;
            // DSEdit takes priority; if it and Data.DataSet are both null, m_dataSet keeps its
            // previous value.
            if (UpdController.DSEdit != null)
                m_dataSet = UpdController.DSEdit;
            else if (UpdController.Data != null && UpdController.Data.DataSet != null)
                m_dataSet = UpdController.Data.DataSet;
        }
        catch (Exception exc)
        {
            // Errors are only logged, so callers cannot tell a failure apart from a missing
            // DataSet.
            Allabex.Core.Logging.Loggers.Main.Error("Не возможно получить данные", exc);
        }
    }


    /// <summary>
    /// Удаление и добавление из связи
    /// </summary>
    /// <param name="oldlinks"></param>
    /// <param name="newlinks"></param>
    /// <param name="tableName"></param>
    /// <param name="column"></param>
    public void DeleteAdd(List<int> oldlinks, List<int> newlinks, string tableName, string column)
    {
        // UpdController must be a RevizUpdController, or the cast throws.
        List<int> controlerOrgCodes = new List<int>(((RevizUpdController)UpdController).GetRevizOrgRows().Length);

        foreach (DataRow row in ((RevizUpdController)UpdController).GetRevizOrgRows())
        {
            // Each S_ORGC value must parse as an int, otherwise FormatException stops the update.
            controlerOrgCodes.Add(int.Parse(row["S_ORGC"].ToString()));
        }

        ((RevizUpdController)UpdController).DeleteAdd(oldlinks, newlinks, tableName, column, controlerOrgCodes);
    }
}
