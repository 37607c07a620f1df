/*
 * Renders several web controls to HTML in memory, with no running server, and checks the markup or
 * images they produce: a map chart with one user layer, the month calendar, the day view, a dialog
 * activator and a drop button's view state. Each test builds its control, sets properties, calls
 * RenderControl into a StringWriter and searches the text with string or regex checks. The chart
 * test also decodes the embedded PNG to read pixels. The tests share no state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.ColorModel;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using WebChart = Infragistics.WebUI.UltraWebChart.UltraChart;
using Infragistics.WebUI.WebSchedule;
using Xunit;

namespace Infragistics.Tests
{
	public class ChartAndCalendarTests
	{
		/// <summary>
		/// A layer like the application's map layer: one square region in data coordinates.
		/// </summary>
		private class SquareLayer : ILayer
		{
			public void FillSceneGraph(SceneGraph scene)
			{
				Point[] square = { new Point(0, 0), new Point(100, 0), new Point(100, 100), new Point(0, 100) };
				// The corners are mapped from a 0..100 rectangle into OuterBound, the area the
				// layer is given; the chart test expects image pixel (100, 50) inside the polygon
				// and (10, 50) outside it.
				Polygon polygon = new Polygon(Infragistics.UltraChart.Core.Util.Transform.viewingTransform(new Rectangle(0, 0, 100, 100), OuterBound, square, true));
				// The caps mark the polygon for hit testing and tooltips; the test expects a title
				// attribute for this region.
				polygon.Caps = PCaps.HitTest | PCaps.Tooltip;
				polygon.PE.Fill = Color.FromArgb(255, 0, 0);
				// Row 7 is what the tooltip label reads back as DATA_ROW, giving the asserted
				// "Регион 7".
				polygon.Row = 7;
				scene.Add(polygon);
			}
			/// <summary>
			/// Inner bounds equal the outer ones, so the layer uses its whole area.
			/// </summary>
			public Rectangle GetInnerBounds() { return OuterBound; }
			public string GetDataInvalidMessage() { return string.Empty; }
			public Hashtable Grid { get; set; }
			public string LayerID { get; set; }
			public ChartCore ChartCore { get; set; }
			public IChartData ChartData { get; set; }
			public IColorModel ChartColorModel { get; set; }
			public bool Visible { get; set; }
			public IChartComponent ChartComponent { get; set; }
			public Rectangle OuterBound { get; set; }
		}

		private class RowLabel : IRenderLabel
		{
			/// <summary>
			/// The "&lt;REGIONS&gt;" token in the tooltip format selects this label through
			/// LabelHash; for the polygon of row 7 it returns "Регион 7".
			/// </summary>
			public string ToString(Hashtable context) { return "Регион " + context["DATA_ROW"]; }
		}

		[Fact]
		public void ChartDrawsItsLayersIntoAnImageWithTooltips()
		{
			WebChart chart = new WebChart { ID = "chart", Width = 200, Height = 100 };
			chart.ChartType = ChartType.Map;
			// The name listed in UserLayerIndex matches the key used in Layer.Add below.
			chart.UserLayerIndex = new[] { "Карта" };
			chart.Layer.Add("Карта", new SquareLayer { Visible = true });
			chart.LabelHash = new Hashtable { { "REGIONS", new RowLabel() } };
			chart.Tooltips.Format = TooltipStyle.Custom;
			chart.Tooltips.FormatString = "<REGIONS>";
			StringWriter html = new StringWriter();
			// The image is embedded in the markup as a base64 data URI in the img src, which the
			// regex below extracts.
			chart.RenderControl(new HtmlTextWriter(html));

			Match img = Regex.Match(html.ToString(), "src=\"data:image/png;base64,([^\"]+)\"");
			Assert.True(img.Success);
			using (Bitmap bitmap = new Bitmap(new MemoryStream(Convert.FromBase64String(img.Groups[1].Value))))
			{
				Assert.Equal(new Size(200, 100), bitmap.Size);
				// (100, 50) is the centre of the 200 by 100 image, so it must show the red fill;
				// (10, 50), near the left edge, must not.
				Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
				Assert.NotEqual(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(10, 50).ToArgb());
			}
			Assert.Contains("title=\"Регион 7\"", html.ToString());
		}

		[Fact]
		public void CalendarViewRendersTheMonthOfTheActiveDay()
		{
			Page page = new Page();
			// The calendar gets no reference to the info object; both are only added to one page,
			// and the asserts expect the calendar to show the info's active day, 15 March 2024.
			WebScheduleInfo info = new WebScheduleInfo { ID = "info", ActiveDay = new DateTime(2024, 3, 15) };
			WebCalendarView calendar = new WebCalendarView { ID = "calendar" };
			page.Controls.Add(info);
			page.Controls.Add(calendar);
			calendar.ClientEvents.DblClick = "onDbl";
			StringWriter html = new StringWriter();
			calendar.RenderControl(new HtmlTextWriter(html));
			string s = html.ToString();
			// 15 and 31 March both lie in the rendered month; the double-click call is written
			// with the month's first day, 2024-03-01, HTML-encoded apostrophes included, and the
			// handler name also appears among the client events.
			Assert.Contains("data-date=\"2024-03-15\"", s);
			Assert.Contains("data-date=\"2024-03-31\"", s);
			Assert.Contains("onDbl(window.calendar_obj,event,&#39;2024-03-01&#39;)", s);
			Assert.Contains("\"dblclick\":\"onDbl\"", s);
		}

		[Fact]
		public void DayView_RendersAppointmentsOfActiveDayInTheirSlots()
		{
			WebDayView view = new WebDayView();
			view.ID = "day";
			// The day view supplies its own WebScheduleInfo here, unlike the calendar test, which
			// adds a separate one to a page.
			WebScheduleInfo info = view.WebScheduleInfo;
			// A zero offset makes the UTC start times below equal to the displayed times.
			info.TimeZoneOffset = TimeSpan.Zero;
			info.ActiveDay = new DateTime(2024, 3, 5);
			// Starts at 10:40 and lasts 60 minutes; the match below expects it in the row labelled
			// 10:30. The second appointment is on 6 March, outside the active day, so it must not
			// be rendered.
			info.Activities.Add(new Appointment(info) { Subject = "Ревизия кассы", StartDateTimeUtc = new DateTime(2024, 3, 5, 10, 40, 0), Duration = 60 });
			info.Activities.Add(new Appointment(info) { Subject = "Другой день", StartDateTimeUtc = new DateTime(2024, 3, 6, 10, 0, 0), Duration = 60 });

			StringWriter text = new StringWriter();
			view.RenderControl(new HtmlTextWriter(text));
			string html = text.ToString();

			// The fixed prefix of the client-side settings is compared verbatim, so any change in
			// their order or values breaks this check.
			Assert.Contains("props:[\"\",\"2024-2-5\",0,0,30,2,0,18,false,false,0,86400000,true,true,false,false,true,", html);
			Assert.Matches("10:30</td><td[^>]*>Ревизия кассы</td>", html);
			Assert.DoesNotContain("Другой день", html);
		}

		[Fact]
		public void DialogActivator_SendsItsSettingsToTheClientInOrder()
		{
			Infragistics.WebUI.WebDialog.WebDialogActivator dialog = new Infragistics.WebUI.WebDialog.WebDialogActivator();
			dialog.ID = "dlg";
			dialog.ContentUrl = "Edit.aspx?id=1";
			dialog.Caption = "Правка";
			dialog.FormWidth = 400;
			dialog.FormHeight = 300;

			StringWriter text = new StringWriter();
			dialog.RenderControl(new HtmlTextWriter(text));

			// The settings are written in a fixed order in the props array of a window-level
			// object named after the ID: URL, caption, width, height, then a trailing 0.
			Assert.Contains("window.dlg_obj={type:\"WebDialogActivator\",id:\"dlg\",props:[\"Edit.aspx?id=1\",\"Правка\",400,300,0]};", text.ToString());
		}

		[Fact]
		public void DropButton_StylesSetBeforeTracking_KeepLaterChangesInViewState()
		{
			// As markup does: the styles are set before tracking, no plain property at all.
			Infragistics.WebUI.WebDropDown.DropButton button = new Infragistics.WebUI.WebDropDown.DropButton();
			// The gray colours are set before TrackViewState, so they are not tracked; the red
			// back colour and blue fore colour set afterwards must travel to the new button
			// through SaveViewState and LoadViewState.
			button.Style.BackColor = Color.Gray;
			button.HoverStyle.BackColor = Color.Gray;
			((IStateManager)button).TrackViewState();
			button.Style.BackColor = Color.Red;
			button.HoverStyle.ForeColor = Color.Blue;

			Infragistics.WebUI.WebDropDown.DropButton back = new Infragistics.WebUI.WebDropDown.DropButton();
			((IStateManager)back).LoadViewState(((IStateManager)button).SaveViewState());

			Assert.Equal(Color.Red, back.Style.BackColor);
			Assert.Equal(Color.Blue, back.HoverStyle.ForeColor);
		}
	}
}
