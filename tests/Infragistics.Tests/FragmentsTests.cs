/*
 * Builds single controls and bindings in isolation: spell-checker client events and their JSON
 * text, a listbar rendered with groups and items, and scheduler bindings that turn one DataTable
 * row into a resource, appointment or variance through CreateObject. Each binding check reads
 * typed properties back, which fixes how columns map to members and how DBNull and string keys
 * convert.
 */
using System;
using System.Data;
using System.IO;
using System.Web.UI;
using Infragistics.WebUI.Data;
using Infragistics.WebUI.UltraWebListbar;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.WebSpellChecker;
using Xunit;

namespace Infragistics.Tests
{
	// The vendor parts 024, 032 and 033 as their controls join them.
	public class FragmentsTests
	{
		[Fact]
		public void SpellCheckerClientEvents_RenderTheHandlersSet()
		{
			// Only handlers that were set appear in the JSON; an unset one such as SetText reads
			// back as an empty string and is left out.
			WebSpellCheckerClientEvents events = new WebSpellCheckerClientEvents(null, false);
			events.GetText = "getEditorText";
			events.SpellCheckComplete = "onChecked";
			Assert.Equal("getEditorText", events.GetText);
			Assert.Equal(string.Empty, events.SetText);
			Assert.Equal("{\"GetText\":\"getEditorText\",\"SpellCheckComplete\":\"onChecked\"}", events.ToString());
		}

		[Fact]
		public void Listbar_RendersGroupsAndItems()
		{
			UltraWebListbar listbar = new UltraWebListbar();
			listbar.ID = "lb";
			Group group = listbar.Groups.Add("Отчёты");
			group.Items.Add(new Item("Акты", "act.gif"));
			Item second = new Item("Сметы", null);
			second.TargetUrl = "http://host/smeta.aspx";
			second.ToolTip = "Открыть сметы";
			group.Items.Add(second);
			// An empty group is added so the markup shows that a group with no items is still
			// rendered with its caption.
			listbar.Groups.Add("Пустая");

			StringWriter text = new StringWriter();
			listbar.RenderControl(new HtmlTextWriter(text));
			string html = text.ToString();

			Assert.Contains("Отчёты", html);
			Assert.Contains("Пустая", html);
			// The expected id joins the listbar ID with the group and item indexes, so the first
			// item of the first group is lb_0_Item_0.
			Assert.Contains("id=\"lb_0_Item_0\"", html);
			Assert.Contains("act.gif", html);
			Assert.Contains("href=\"http://host/smeta.aspx\"", html);
			Assert.Contains("title=\"Открыть сметы\"", html);
			Assert.True(html.IndexOf("Акты") < html.IndexOf("Сметы"));
			// Adding to a group's item collection gives the item its owning control and its
			// position, 1 for the second item added.
			Assert.Same(listbar, second.Control);
			Assert.Equal(1, second.Index);
		}

		[Fact]
		public void DBHelperResourceBinding_FillsResourceFromRow()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("EmailAddress", typeof(string));
			table.Columns.Add("Description", typeof(string));
			table.Rows.Add(7, "Иванов", "ivanov@example.org", DBNull.Value);

			ResourceBinding binding = new ResourceBinding();
			// The binding is configured by DBHelper; the assertions show ID feeding DataKey and
			// the other columns filling same-named properties, with DBNull becoming null.
			DBHelper.SetDBResourceBinding(binding);
			Resource resource = (Resource)binding.CreateObject(table.Rows[0]);

			Assert.Equal(7, resource.DataKey);
			Assert.Equal("Иванов", resource.Name);
			Assert.Equal("ivanov@example.org", resource.EmailAddress);
			Assert.Null(resource.Description);
		}

		[Fact]
		public void AppointmentBinding_FillsAppointmentAndActivityValues()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ActivityID", typeof(int));
			table.Columns.Add("Subject", typeof(string));
			table.Columns.Add("Location", typeof(string));
			table.Columns.Add("StartDateTimeUtc", typeof(DateTime));
			table.Columns.Add("Duration", typeof(int));
			table.Columns.Add("AllDayEvent", typeof(bool));
			table.Columns.Add("ResourceID", typeof(int));
			// VarianceID is held as a string; the binding is expected to parse it into the Guid
			// VarianceKey.
			table.Columns.Add("VarianceID", typeof(string));
			DateTime start = new DateTime(2026, 3, 2, 9, 30, 0, DateTimeKind.Utc);
			Guid variance = Guid.NewGuid();
			table.Rows.Add(11, "Проверка", "Склад", start, 90, false, 7, variance.ToString());

			AppointmentBinding binding = new AppointmentBinding();
			Appointment appointment = (Appointment)binding.CreateObject(table.Rows[0]);

			Assert.Equal(11, appointment.DataKey);
			Assert.Equal("Проверка", appointment.Subject);
			Assert.Equal("Склад", appointment.Location);
			Assert.Equal(start, appointment.StartDateTimeUtc);
			Assert.Equal(90, appointment.Duration);
			Assert.Equal(7, appointment.ResourceKey);
			Assert.Equal(variance, appointment.VarianceKey);
		}

		[Fact]
		public void AppointmentBinding_ColumnNamedElsewhere_IsFollowed()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ActivityID", typeof(int));
			table.Columns.Add("Тема", typeof(string));
			table.Rows.Add(3, "Инвентаризация");

			AppointmentBinding binding = new AppointmentBinding();
			// SubjectMember points Subject at a differently named column, since this table has no
			// Subject column.
			binding.SubjectMember = "Тема";
			Appointment appointment = (Appointment)binding.CreateObject(table.Rows[0]);

			Assert.Equal("Инвентаризация", appointment.Subject);
		}

		[Fact]
		public void VarianceBinding_NeedsItsAppointment()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ActivityID", typeof(int));
			table.Columns.Add("OriginalStartDateTimeUtc", typeof(DateTime));
			DateTime original = new DateTime(2026, 3, 9, 9, 30, 0, DateTimeKind.Utc);
			table.Rows.Add(12, original);

			VarianceBinding binding = new VarianceBinding();
			// Without a CreationContext there is no root appointment, and CreateObject throws
			// ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => binding.CreateObject(table.Rows[0]));

			Appointment root = new Appointment(null);
			root.Subject = "Проверка";
			// The root appointment comes in through CreationContext; the variance takes its
			// Subject from it, while DataKey and OriginalStartDateTimeUtc come from the row.
			binding.CreationContext = root;
			AppointmentVariance result = (AppointmentVariance)binding.CreateObject(table.Rows[0]);

			Assert.Same(root, result.RootAppointment);
			Assert.Equal(12, result.DataKey);
			Assert.Equal("Проверка", result.Subject);
			Assert.Equal(original, result.OriginalStartDateTimeUtc);
		}
	}
}
