/*
 * Tests two adapters that move Gantt data between a DataSet and a SimpleGanttModel: Update reads
 * the tables into the model, Fill writes the model back into the tables. GenericGanttModelAdapter
 * works on any tables once told their names, key columns and column-to-property mappings;
 * GanttModelAdapter works on the typed GanttDataSet. The tests run round trips, loading rows,
 * changing the model, filling again and checking the rows, and cover deleted rows and the resource
 * hierarchy. The last test drives the configuration dialog through its private controls, read by
 * reflection through Part.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Data.Design;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    public class AdapterTests
    {
        /// <summary>
        /// A fixed Monday keeps every date exact; activities are placed whole days from it.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        [Fact]
        public void GenericAdapterFillsModelFromTablesAndWritesChangesBack()
        {
            DataSet ds = new DataSet();
            DataTable tasks = ds.Tables.Add("Tasks");
            tasks.Columns.Add("Code", typeof(string));
            tasks.Columns.Add("Parent", typeof(string));
            tasks.Columns.Add("Pos", typeof(int));
            tasks.Columns.Add("Title", typeof(string));
            tasks.Columns.Add("Begin", typeof(DateTime));
            tasks.Columns.Add("Finish", typeof(DateTime));
            // T1 is a root with an empty parent; T2 and T3 are its children at positions 0 and 1,
            // so the model is expected to list Build second.
            tasks.Rows.Add("T1", "", 0, "Этап", Monday, Monday.AddDays(3));
            tasks.Rows.Add("T2", "T1", 0, "Design", Monday, Monday.AddDays(1));
            tasks.Rows.Add("T3", "T1", 1, "Build", Monday.AddDays(1), Monday.AddDays(3));
            DataTable people = ds.Tables.Add("People");
            people.Columns.Add("Code", typeof(string));
            people.Columns.Add("Title", typeof(string));
            people.Rows.Add("P1", "Ivan");
            DataTable links = ds.Tables.Add("Links");
            links.Columns.Add("From", typeof(string));
            links.Columns.Add("To", typeof(string));
            links.Rows.Add("T2", "T3");
            DataTable assignments = ds.Tables.Add("Assignments");
            assignments.Columns.Add("Task", typeof(string));
            assignments.Columns.Add("Person", typeof(string));
            assignments.Rows.Add("T3", "P1");
            // The rows are made unchanged before Update, yet the asserts show the generic adapter
            // still loads them all into the model.
            ds.AcceptChanges();

            SimpleGanttModel model = new SimpleGanttModel();
            GenericGanttModelAdapter adapter = new GenericGanttModelAdapter();
            adapter.GanttModel = model;
            adapter.ActivitiesTableName = "Tasks";
            adapter.ActivityIDColumnName = "Code";
            adapter.ActivityParentIDColumnName = "Parent";
            adapter.ActivityIndexColumnName = "Pos";
            // Each mapping pairs a table column with a model property: Title to Name, Begin to
            // StartTime and Finish to EndTime.
            adapter.ActivityProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Title", "Name"));
            adapter.ActivityProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Begin", "StartTime"));
            adapter.ActivityProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Finish", "EndTime"));
            adapter.ResourcesTableName = "People";
            adapter.ResourceIDColumnName = "Code";
            adapter.ResourceProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Title", "Name"));
            adapter.ConstraintsTableName = "Links";
            adapter.ConstraintFromActivityIDColumnName = "From";
            adapter.ConstraintToActivityIDColumnName = "To";
            adapter.ReservationsTableName = "Assignments";
            adapter.ReservationActivityIDColumnName = "Task";
            adapter.ReservationResourceIDColumnName = "Person";

            // After Update the model holds the hierarchy from the parent column, the T2 to T3
            // constraint from the Links row and the reservation joining T3 and P1.
            adapter.Update(ds);

            IActivity t1 = model.FindActivity("T1");
            Assert.Equal(2, t1.ChildActivities.Count);
            Assert.Equal("Build", t1.ChildActivities[1].Name);
            Assert.Equal(Monday.AddDays(1), model.FindActivity("T3").StartTime);
            // Links has no column for the type, yet the constraint is asserted as EndToStart.
            Assert.Equal(ConstraintType.EndToStart, model.FindConstraint("T2", "T3").Type);
            Assert.Equal("Ivan", model.FindReservation("T3", "P1").Resource.Name);

            model.FindActivity("T2").Name = "Design 2";
            // T4 starts three days after Monday and lasts one day, so Fill must write Finish as
            // Monday plus four days; as T1's third child its Pos is 2.
            IActivity t4 = model.NewActivity();
            t4.ID = "T4";
            t4.Name = "Test";
            t4.TimeInterval = new DateTimeInterval(Monday.AddDays(3), TimeSpan.FromDays(1));
            t1.ChildActivities.Add(t4);
            // Removing the constraint from the model must remove its Links row on Fill, leaving
            // none.
            model.Constraints.Remove(model.FindConstraint("T2", "T3"));

            adapter.Fill(ds);

            Assert.Equal("Design 2", tasks.Select("Code = 'T2'")[0]["Title"]);
            DataRow row4 = tasks.Select("Code = 'T4'")[0];
            Assert.Equal("T1", row4["Parent"]);
            Assert.Equal(2, row4["Pos"]);
            Assert.Equal(Monday.AddDays(4), row4["Finish"]);
            Assert.Equal(0, links.Select().Length);
        }

        [Fact]
        public void GanttModelAdapterFillsModelFromGanttDataSetAndWritesChangesBack()
        {
            // Every column gets a value, with empty Info and ParentID for top-level items;
            // Duration is in ticks, two days here, matching EndTime.
            GanttDataSet ds = new GanttDataSet();
            GanttDataSet.ActivitiesRow a = ds.Activities.NewRow();
            a.ID = "A1"; a.Name = "Design"; a.StartTime = Monday; a.Duration = TimeSpan.FromDays(2).Ticks;
            a.EndTime = Monday.AddDays(2); a.Info = ""; a.Milestone = false; a.WorkComplete = 0.25f;
            a.IndexInParent = 0; a.ParentID = ""; a.AllowSummary = true;
            ds.Activities.Rows.Add(a);
            GanttDataSet.ResourcesRow r = ds.Resources.NewRow();
            r.ID = "R1"; r.Name = "Ivan"; r.Info = ""; r.MaxUnits = 1; r.IndexInParent = 0; r.ParentID = "";
            ds.Resources.Rows.Add(r);
            GanttDataSet.ReservationsRow res = ds.Reservations.NewRow();
            res.ActivityID = "A1"; res.ResourceID = "R1"; res.Units = 0.5f; res.Info = "";
            ds.Reservations.Rows.Add(res);

            SimpleGanttModel model = new SimpleGanttModel();
            GanttModelAdapter adapter = new GanttModelAdapter();
            adapter.GanttModel = model;
            // Update applies the rows' pending changes (here: added rows) to the model.
            adapter.Update(ds);

            IActivity design = model.FindActivity("A1");
            // The interval runs from Monday to Monday plus two days, matching the row's StartTime
            // and EndTime.
            Assert.Equal(new DateTimeInterval(Monday, Monday.AddDays(2)), design.TimeInterval);
            Assert.Equal(0.25f, design.WorkComplete);
            Assert.Equal(0.5f, model.FindReservation("A1", "R1").Units);

            design.WorkComplete = 1f;
            model.FindResource("R1").Name = "Иван";
            // The asserts read the first rows back with the changed values and still expect a
            // single reservation row.
            adapter.Fill(ds);

            Assert.Equal(1f, ds.Activities[0].WorkComplete);
            Assert.Equal("Иван", ds.Resources[0].Name);
            Assert.Equal(1, ds.Reservations.Rows.Count);

            // A deleted row removes its item from the model on the next Update.
            ds.AcceptChanges();
            // The AcceptChanges just before leaves the delete as the only pending change; Update
            // must remove the reservation from both the model's lookup and the activity's list.
            ds.Reservations[0].Delete();
            adapter.Update(ds);
            Assert.Null(model.FindReservation("A1", "R1"));
            Assert.Equal(0, model.FindActivity("A1").Reservations.Count);
        }

        [Fact]
        public void GenericAdapterUpdateSkipsDeletedRows()
        {
            DataSet ds = new DataSet();
            DataTable tasks = ds.Tables.Add("Tasks");
            tasks.Columns.Add("Code", typeof(string));
            tasks.Columns.Add("Title", typeof(string));
            tasks.Rows.Add("T1", "Design");
            tasks.Rows.Add("T2", "Build");
            DataTable people = ds.Tables.Add("People");
            people.Columns.Add("Code", typeof(string));
            people.Columns.Add("Title", typeof(string));
            people.Rows.Add("P1", "Ivan");
            people.Rows.Add("P2", "Petr");
            ds.AcceptChanges();
            // Rows deleted after AcceptChanges stay in their tables in the Deleted state; Update
            // must leave T1 and P2 out, so one activity and one resource arrive.
            tasks.Rows[0].Delete();
            people.Rows[1].Delete();

            SimpleGanttModel model = new SimpleGanttModel();
            GenericGanttModelAdapter adapter = new GenericGanttModelAdapter();
            adapter.GanttModel = model;
            adapter.ActivitiesTableName = "Tasks";
            adapter.ActivityIDColumnName = "Code";
            adapter.ActivityProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Title", "Name"));
            adapter.ResourcesTableName = "People";
            adapter.ResourceIDColumnName = "Code";
            adapter.ResourceProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Title", "Name"));

            adapter.Update(ds);

            Assert.Equal(1, model.Activities.Count);
            Assert.Equal("Build", model.FindActivity("T2").Name);
            Assert.Equal(1, model.Resources.Count);
            Assert.Equal("Ivan", model.FindResource("P1").Name);
        }

        [Fact]
        public void GanttModelAdapterKeepsTheResourceHierarchyThroughFillAndUpdate()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            // R1 is the only top-level resource; R2 and R3 become its children in that order.
            IResource team = model.NewResource();
            team.ID = "R1";
            team.Name = "Отдел";
            model.Resources.Add(team);
            IResource ivan = model.NewResource();
            ivan.ID = "R2";
            ivan.Name = "Ivan";
            team.ChildResources.Add(ivan);
            IResource petr = model.NewResource();
            petr.ID = "R3";
            petr.Name = "Petr";
            team.ChildResources.Add(petr);

            GanttDataSet ds = new GanttDataSet();
            GanttModelAdapter adapter = new GanttModelAdapter();
            adapter.GanttModel = model;
            // Fill writes the model into an empty GanttDataSet; a second adapter on a new model
            // reads it back, and the asserts expect one top-level resource with both children in
            // their original order.
            adapter.Fill(ds);

            SimpleGanttModel loaded = new SimpleGanttModel();
            GanttModelAdapter adapter2 = new GanttModelAdapter();
            adapter2.GanttModel = loaded;
            adapter2.Update(ds);

            Assert.Equal(1, loaded.Resources.Count);
            IResource team2 = loaded.FindResource("R1");
            Assert.Equal(2, team2.ChildResources.Count);
            Assert.Equal("R2", team2.ChildResources[0].ID);
            Assert.Equal("R3", team2.ChildResources[1].ID);
        }

        /// <summary>
        /// Reads a private instance field of the dialog by name so the test can set its controls;
        /// if the field is renamed, GetField returns null and the call throws
        /// NullReferenceException.
        /// </summary>
        private static object Part(ConfigureAdapterDialog dialog, string name)
        {
            return typeof(ConfigureAdapterDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        }

        [Fact]
        public void ConfigureAdapterDialogTakesAColumnAndAPropertyPickedWhileNoMappingIsSelected()
        {
            DataSet template = new DataSet("Template");
            DataTable tasks = template.Tables.Add("Tasks");
            tasks.Columns.Add("Code", typeof(string));
            tasks.Columns.Add("Title", typeof(string));
            GenericGanttModelAdapter adapter = new GenericGanttModelAdapter();
            adapter.ActivitiesTableName = "Tasks";
            adapter.ActivityIDColumnName = "Code";
            using (Container container = new Container())
            {
                // Both components share one container; the dialog is built afterwards for the
                // adapter, and its template combo is set to the first entry below.
                container.Add(template);
                container.Add(adapter);
                using (ConfigureAdapterDialog dialog = new ConfigureAdapterDialog(adapter))
                {
                    ((ComboBox)Part(dialog, "dataSetTemplateCombo")).SelectedIndex = 0;
                    ListBox mappings = (ListBox)Part(dialog, "mappingsListBox");
                    // No mapping selected, as while the list is emptied on a page change.
                    mappings.SelectedIndex = -1;
                    ((ComboBox)Part(dialog, "columnNameCombo")).SelectedIndex = 1;
                    ((ComboBox)Part(dialog, "propertyNameCombo")).SelectedIndex = 0;

                    // With no mapping selected, picking column 1 and property 0 must not add a
                    // null entry to the list; after ApplyChanges the ID column is still "Code" and
                    // no activity property mapping exists.
                    Assert.DoesNotContain(null, mappings.Items.Cast<object>());
                    dialog.ApplyChanges();
                    Assert.Equal("Code", adapter.ActivityIDColumnName);
                    Assert.Empty(adapter.ActivityProperties);
                }
            }
        }
    }
}
