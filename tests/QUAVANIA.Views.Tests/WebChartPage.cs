using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Web.UI;

namespace QUAVANIA.Views.Tests
{
    /// <summary>
    /// A page built in code (a handler named in web.config) that shows the web chart named by
    /// ?chart= over the model of GanttChartTests, set from code on each request. A click on a bar
    /// calls activityClick(id), which posts the activity back through hfActivity and btnActivity;
    /// ?notips=1 turns the chart's tooltips (and so its map) off on the first request; ?end=1 ends
    /// the session.
    /// </summary>
    public class WebChartPage : Page, IRequiresSessionState
    {
        private readonly HtmlForm form = new HtmlForm();
        private readonly HiddenField hfActivity = new HiddenField();
        private readonly Button btnActivity = new Button();
        private readonly List<string> log = new List<string>();
        private SimpleGanttModel model;
        private WebControl chart;

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            form.ID = "form1";
            Controls.Add(form);
            IActivity a, b, c;
            model = GanttChartTests.NewModel(out a, out b, out c);
            IResource[] resources = new IResource[1];
            model.Resources.CopyTo(resources, 0);
            switch (Context.Request.QueryString["chart"])
            {
                case "gantt":
                    GanttChart gantt = new GanttChart();
                    gantt.GanttModel = model;
                    gantt.ClientActivityClick = "activityClick";
                    chart = gantt;
                    break;
                case "schedule":
                    chart = new ScheduleChart { GanttModel = model };
                    break;
                case "reservation":
                    chart = new ReservationChart { GanttModel = model };
                    break;
                case "load":
                    chart = new LoadChart { GanttModel = model, Resource = resources[0], FirstVisibleTime = a.StartTime.Date, VisibleDuration = TimeSpan.FromDays(14) };
                    break;
                case "calendar":
                    QUAVANIA.Views.Gantt.Web.UI.CalendarView calendar = new QUAVANIA.Views.Gantt.Web.UI.CalendarView();
                    calendar.GanttModel = model;
                    calendar.FirstVisibleDate = a.StartTime.Date;
                    chart = calendar;
                    break;
                default:
                    return;
            }
            chart.ID = "chart";
            chart.Width = Unit.Pixel(900);
            chart.Height = Unit.Pixel(300);
            form.Controls.Add(chart);
            hfActivity.ID = "hfActivity";
            form.Controls.Add(hfActivity);
            btnActivity.ID = "btnActivity";
            btnActivity.Click += (s, e) =>
            {
                IActivity activity = model.FindActivity(hfActivity.Value);
                log.Add("ActivityClick " + hfActivity.Value + " " + (activity == null ? "-" : activity.Name));
            };
            form.Controls.Add(btnActivity);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            HierarchyChart hierarchyChart = chart as HierarchyChart;
            // Set on the first request only: a postback gets it from the view state.
            if (hierarchyChart != null && !IsPostBack && Request.QueryString["notips"] != null)
                hierarchyChart.ShowTooltips = false;
            if (hierarchyChart != null)
            {
                // The bars get the chart's tooltip, as EditSTask sets them.
                foreach (QUAVANIA.Views.Gantt.Windows.Forms.ActivityBarStyle style in hierarchyChart.ActivityBarStyles)
                    style.ToolTip = hierarchyChart.ActivityToolTip;
                hierarchyChart.ZoomToFit();
            }
            if (Request.QueryString["end"] != null)
                Session.Abandon();
            ClientScript.RegisterClientScriptBlock(GetType(), "activityClick",
                "function activityClick(id){document.getElementById('" + hfActivity.ClientID + "').value=id;" + ClientScript.GetPostBackEventReference(btnActivity, string.Empty) + ";}", true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            writer.Write("<pre id=\"log\">" + System.Web.HttpUtility.HtmlEncode(string.Join("\n", log.ToArray())) + "</pre>");
        }
    }
}
