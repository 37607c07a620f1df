/*
 * Extends the tree-table smart-tag panel for GanttTable controls with a data-model picker.
 * GanttTableDesigner lazily creates one GanttTableActionList. That list takes the inherited
 * TreeTableActionList items and puts a GanttModel entry first; the entry reads the table's
 * GanttModel and writes it through the inherited GetPropertyByName lookup.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

using QUAVANIA.Views.Gantt.Data;

using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Windows.Forms.Design;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	#region GanttTableActionList

	internal class GanttTableActionList : TreeTableActionList
	{
		private GanttTable chart;

		public GanttTableActionList(GanttTable table, ControlDesigner designer) : base(table, designer)
		{
			chart = table;
		}

		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = base.GetSortedActionItems();

			// Inserted at index 0 so the data-model item leads the panel, ahead of all inherited
			// items.
			items.Insert(0, new DesignerActionPropertyItem("GanttModel", "Choose Data Model", "Data", "Sets the Gantt data model displayed by the control"));

			return items;
		}

		public IGanttModel GanttModel
		{
			get { return chart.GanttModel; }
			set { GetPropertyByName("GanttModel").SetValue(chart, value); }
		}
	}

	#endregion

	internal class GanttTableDesigner : TreeTableDesigner
	{
		/// <summary>
		/// Created on the first read of ActionLists and cached.
		/// </summary>
		private DesignerActionListCollection actionLists;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new GanttTableActionList((GanttTable)Control, this));
				}

				return actionLists;
			}
		}
	}
}
