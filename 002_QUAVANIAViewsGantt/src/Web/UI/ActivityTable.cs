using System.ComponentModel;
using System.Web;
using System.Web.UI;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Defines a table that shows a row for each activity and several columns
	/// of activity properties. The control uses a IGanttModel instance as data source.
	/// </summary>
	[
	Description("Displays a hierarchical table of activities."),
	ToolboxData("<{0}:ActivityTable runat=server></{0}:ActivityTable>")
	]
	public class ActivityTable : GanttTable, Windows.Forms.IActivityRowController
	{
		/// <summary>
		/// Initializes a new instance of ActivityTable class.
		/// </summary>
		public ActivityTable(): base(new Windows.Forms.ActivityTable(null))
		{
		}

		/// <summary>
		/// Returns the specified IActivity for the row at the specified index or null if the row is not owned by an activity.
		/// </summary>
		/// <param name="rowIndex">The index of the row where to get the activity.</param>
		/// <returns>The IActivity instance that represents the activity in the specified row or null if the row is not owned by an activity.</returns>
		public IActivity GetActivityAt(int rowIndex)
		{
			return InnerControl.GetActivityAt(rowIndex);
		}

		public IActivity GetCurrentActivity()
		{
			return InnerControl.GetCurrentActivity();
		}

		/// <summary>
		/// Returns the ID of an activity or group of dataitems.
		/// </summary>
		/// <param name="o">The activity or a Group instance for which to get the ID.</param>
		/// <returns>The ID of the activity or group.</returns>
		protected override string GetIDFromValue(object o)
		{
			// IDs come from the activity itself or, for group rows, from the group helper.
			IActivity ism = o as IActivity;
			if (ism != null)
				return ism.ID;

			return PropertyDescriptorUtil.GetGroupID(o);
		}

		/// <summary>
		/// Gets the selected activities.
		/// </summary>
		/// <returns>An array of the selected activities.</returns>
		public IActivity[] GetSelectedActivities()
		{
			return InnerControl.GetSelectedActivities();
		}

		/// <summary>
		/// Gets the activity or group of dataitems specified by its ID.
		/// </summary>
		/// <param name="id">The ID of the activity or group.</param>
		/// <returns>The activity or group (a Group instance).</returns>
		protected override object GetValueFromID(string id)
		{
			// With no model attached no ID can be resolved.
			if (GanttModel == null)
				return null;

			object obj = GanttModel.FindActivity(id);
			// Activities are looked up first; only an unmatched ID is tried as a group.
			return obj!=null? obj: TreeModelView.FindGroup(id);
		}

		/// <summary>
		/// Adds an activity to the model associated to the table.
		/// </summary>
		/// <param name="id">The ID of the activity.</param>
		/// <param name="name">The name of the activity.</param>
		/// <param name="interval">The DateTimeInterval instance that represents the duration of the activity.</param>
		public int NewActivity(string id, string name, DateTimeInterval interval)
		{
			// A null name is stored as an empty string.
			if(name == null) name = string.Empty;
			return InnerControl.NewActivity(id, name, interval);
		}

		internal new Windows.Forms.ActivityTable InnerControl
		{
			get{ return (Windows.Forms.ActivityTable)base.InnerControl; }
		}

	}
}
