/*
 * Loads the tasks for a page's controller and shows them as one model in three switchable views: a
 * Gantt chart, a schedule chart and a calendar. The controller comes from a cache under the PageID
 * query value, and the Link and View query values pick the audit and the view shown first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using QUAVANIA.Views;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using Allabex.Core.Logging;
using Allabex.Core.Utils;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;

using Allabex.Core.DomainObjects;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Functions;
using Allabex.Core.WebControls;
using Infragistics.WebUI.WebSchedule;
using AjaxPro;

public class Module_Task : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected QUAVANIA.Views.Gantt.Web.UI.GanttChart ganttChart;
    protected System.Web.UI.WebControls.View vwGanttChart;
    protected QUAVANIA.Views.Gantt.Web.UI.ScheduleChart scheduleChart;
    protected System.Web.UI.WebControls.View vwScheduleChart;
    protected QUAVANIA.Views.Gantt.Web.UI.CalendarView calendarView;
    protected System.Web.UI.WebControls.View vwCalendar;
    protected System.Web.UI.WebControls.MultiView mvGantt;
    protected System.Web.UI.HtmlControls.HtmlForm TaskList;
    private TaskListController m_controller;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)(Context.Profile);
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)(Context.ApplicationInstance);
        }
    }

 

    protected void Page_Load(object sender, EventArgs e)
    {
        // A user without filled-in settings is logged and sent to the settings-missing page before
        // anything is loaded.
        if (Allabex.Revizor.Misc.User.IsError)
        {
            ErrorHelper.ShowAndLogError(string.Format("Не заполнены пользовательские данные!{0}Открытие окна невозможно.{0} {0} {1}", Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo()),
                new ArgumentException("Не заполнены пользовательские данные"));
            Response.Redirect("~/NotFoundUserSettings.aspx");
            Response.End();
            return;
        }
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Task));
        var pageId = Request.QueryString["PageID"];

        if (string.IsNullOrEmpty(pageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }
        // The tasks of the audit in Link (all audits without it) go to the three views as one
        // model: an activity per task, a resource (a schedule row) per audit.
        m_controller = SafeCache<TaskListController>.GetObject(pageId);
        int reviz;
        // A missing or non-numeric Link leaves reviz at 0.
        int.TryParse(Request.QueryString["Link"], out reviz);
        m_controller.Reviz = reviz;
        m_controller.GetData();
        var model = new SimpleGanttModel();
        var resources = new Dictionary<int, IResource>();
        // One resource per distinct REVIZ value is created and reused through the dictionary, so
        // all tasks of one audit share a row.
        foreach (DataRow row in m_controller.Data.DataSet.Tables[0].Rows)
        {
            IActivity activity = model.NewActivity();
            activity.Name = row["NAME"].ToString();
            // The end is moved one day later, so a task whose DT_BEGIN equals DT_END still gets a
            // one-day interval.
            activity.TimeInterval = new DateTimeInterval((DateTime)row["DT_BEGIN"], ((DateTime)row["DT_END"]).AddDays(1));
            model.Activities.Add(activity);
            IResource resource;
            // A REVIZ that is not an int, such as a database null, is grouped under key 0 and
            // named "Ревизия 0".
            int key = row["REVIZ"] as int? ?? 0;
            if (!resources.TryGetValue(key, out resource))
            {
                resource = model.NewResource();
                resource.Name = "Ревизия " + key;
                model.Resources.Add(resource);
                resources.Add(key, resource);
            }
            model.Reservations.Add(model.NewReservation(activity, resource));
        }
        // All three views share one model, so they always show the same tasks.
        ganttChart.GanttModel = scheduleChart.GanttModel = calendarView.GanttModel = model;
        ganttChart.ZoomToFit();
        scheduleChart.ZoomToFit();
        // The calendar starts at the Gantt chart's first visible time only when there is at least
        // one task.
        if (model.Activities.Count > 0)
            calendarView.FirstVisibleDate = ganttChart.FirstVisibleTime;
        int view;
        // A missing or non-numeric View gives index 0, the first view.
        int.TryParse(Request.QueryString["View"], out view);
        mvGantt.ActiveViewIndex = view;
    }
}
