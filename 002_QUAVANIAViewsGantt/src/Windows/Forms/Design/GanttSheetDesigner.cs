/*
 * Supplies the Windows Forms design-time smart-tag panel for GanttSheet controls.
 * GanttSheetDesigner lazily builds one GanttSheetActionList. It also reports the sheet's sited
 * TimeGrid objects as associated components, so the designer handles them together with the
 * control. The action list exposes wrapper properties that write through TypeDescriptor property
 * descriptors, plus two methods that change ActivityBarStyles between OnComponentChanging and
 * OnComponentChanged notifications. Which behavior items appear depends on whether the sheet is an
 * ActivitySheet or a ScheduleSheet.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	#region GanttSheetActionList

	/// <summary>
	/// Smart-tag item list for a GanttSheet. Each DesignerActionPropertyItem name returned by
	/// GetSortedActionItems must match a public property of this class, which the panel reads and
	/// writes.
	/// </summary>
	internal class GanttSheetActionList : DesignerActionList
	{
		/// <summary>
		/// The sheet being designed; the same object is passed to the base class as the list's
		/// component.
		/// </summary>
		private GanttSheet chart;
		private ControlDesigner designer;
		/// <summary>
		/// Created on the first EditBarStyle call and reused afterwards, so later calls show the
		/// same dialog instance.
		/// </summary>
		private ActivityBarStylesDialog editor;

		public GanttSheetActionList(GanttSheet ctrl, ControlDesigner designer)
			: base(ctrl)
		{
			chart = ctrl;
			this.designer = designer;
		}

		private void EditBarStyle()
		{
			GanttSheet g = chart;

			if (editor == null)
				editor = new ActivityBarStylesDialog();

            ActivityBarStyleCollection style = g.ActivityBarStyles;
			// The dialog receives the sheet's current collection before it is shown, so it opens
			// on the styles already in use.
			editor.Styles = style;

			// A cancelled dialog writes nothing and announces no change.
			if (editor.ShowDialog() == DialogResult.OK)
			{
				PropertyDescriptor prop = TypeDescriptor.GetProperties(g)["ActivityBarStyles"];
				IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));

				// Changing and Changed bracket the write so the designer host learns of the edit;
				// without a change service the styles are still applied, just with no
				// notification.
				if (svc != null)
					svc.OnComponentChanging(g, prop);

                // Hands the sheet's collection and the dialog's edited styles to GanttSheet for
                // applying at design time; the same collection reference is then reported as both
                // old and new value.
                GanttSheet.SetDesignTimeBarStyles(g, style, editor.Styles);

				if (svc != null)
					svc.OnComponentChanged(g, prop, style, style);
			}
		}

		/// <summary>
		/// Looks up a descriptor on the sheet by name, so setters go through
		/// PropertyDescriptor.SetValue and the designer sees the change. Throws ArgumentException
		/// when the sheet has no property of that name.
		/// </summary>
		private PropertyDescriptor GetPropertyByName(String propName)
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)[propName];

			if (prop == null)
				throw new ArgumentException("Matching HierarchyChart property not found!", propName);

			return prop;
		}

		/// <summary>
		/// Adds items in panel order: data and appearance entries for every sheet, then
		/// CanEditActivities, then one constraint item for an ActivitySheet or two reservation
		/// items for a ScheduleSheet. A sheet of neither kind gets no extra behavior item.
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();

			items.Add(new DesignerActionPropertyItem("RowController", "Connect To", "Data", "Sets the row controller component."));
			items.Add(new DesignerActionPropertyItem("FirstVisibleTime", "Set Date", "Appearance", "Sets the first visible date"));

			// Method items name private methods of this list by string; the final true also offers
			// each one as a designer verb.
			items.Add(new DesignerActionMethodItem(this, "EditBarStyle", "Edit Bar Style...", "Appearance", true));
			items.Add(new DesignerActionMethodItem(this, "ResetDefaultBarStyle", "Reset Default Bar Styles", "Appearance", true));

			// behaviors
			//

			items.Add(new DesignerActionPropertyItem("CanEditActivities", "Enable Editing Activity Bars", "Behavior", "Enable editing activity bars with the mouse pointer."));

			if (chart is ActivitySheet)
			{
				items.Add(new DesignerActionPropertyItem("CanCreateConstraint", "Enable Creating Constraints", "Behavior",
					"Enable creating constraint links with the mouse pointer."));
			}
			else if (chart is ScheduleSheet)
			{
				items.Add(new DesignerActionPropertyItem("CanCopyReservation", "Enable Copying Reservations", "Behavior",
					"Enable copying a reservation the mouse pointer."));
				items.Add(new DesignerActionPropertyItem("CanMoveReservation", "Enable Moving Reservations", "Behavior",
					"Enable changing the resource of a reservation the mouse pointer."));
			}

			return items;
		}

		/// <summary>
		/// Restores the default bar styles. The collection reference is captured before the reset
		/// so it can be passed to OnComponentChanged.
		/// </summary>
		private void ResetDefaultBarStyle()
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)["ActivityBarStyles"];
			IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            ActivityBarStyleCollection styles = chart.ActivityBarStyles;

			if (svc != null)
				svc.OnComponentChanging(chart, prop);

			chart.ResetActivityBarStyles();

			if (svc != null)
				svc.OnComponentChanged(chart, prop, styles, styles);
		}

		#region Properties

		/// <summary>
		/// For a sheet that is not a ScheduleSheet the getter returns false and the setter does
		/// nothing, so the hidden item never reaches a missing property.
		/// </summary>
		public bool CanCopyReservation
		{
			get { return chart is ScheduleSheet && ((ScheduleSheet)chart).CanCopyReservation; }
			set
			{
				if (chart is ScheduleSheet)
					GetPropertyByName("CanCopyReservation").SetValue(chart, value);
			}
		}

		/// <summary>
		/// Same pattern as CanCopyReservation, keyed on ActivitySheet.
		/// </summary>
		public bool CanCreateConstraint
		{
			get { return chart is ActivitySheet && ((ActivitySheet)chart).CanCreateConstraint; }
			set
			{
				if (chart is ActivitySheet)
					GetPropertyByName("CanCreateConstraint").SetValue(chart, value);
			}
		}

		public bool CanEditActivities
		{
			get { return chart.CanEditActivities; }
			set { GetPropertyByName("CanEditActivities").SetValue(chart, value); }
		}

		public bool CanMoveReservation
		{
			get { return chart is ScheduleSheet && ((ScheduleSheet)chart).CanMoveReservation; }
			set
			{
				if (chart is ScheduleSheet)
					GetPropertyByName("CanMoveReservation").SetValue(chart, value);
			}
		}

		public DateTime FirstVisibleTime
		{
			get { return chart.FirstVisibleTime; }
			set { GetPropertyByName("FirstVisibleTime").SetValue(chart, value); }
		}

		public IRowController RowController
		{
			get { return chart.RowController; }
			set { GetPropertyByName("RowController").SetValue(chart, value); }
		}

		#endregion
	}

	#endregion

	/// <summary>
	/// ControlDesigner for GanttSheet that supplies its smart-tag list and its associated
	/// components.
	/// </summary>
	internal class GanttSheetDesigner : ControlDesigner
	{
		/// <summary>
		/// Built on the first read of ActionLists and cached for later reads.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <summary>
		/// Adds no filtering of its own; properties pass through the base implementation unchanged.
		/// </summary>
		protected override void PostFilterProperties(IDictionary props)
		{
			base.PostFilterProperties(props);
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new GanttSheetActionList((GanttSheet)Control, this));
				}

				return actionLists;
			}
		}

		/// <summary>
		/// Builds a new list on each read: the base components come first, then each TimeGrid of
		/// the sheet that has a Site. Grids without a Site are left out.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				ArrayList list = new ArrayList();
				ICollection c = base.AssociatedComponents;

				// insert list components first which are deserialized
				//
				if (c != null)
					list.InsertRange(0, c);

				foreach (TimeGrid grid in ((GanttSheet)Control).TimeGrids)
				{
					if (grid.Site != null)
						list.Add(grid);
				}

				return list;
			}
		}
	}
}
