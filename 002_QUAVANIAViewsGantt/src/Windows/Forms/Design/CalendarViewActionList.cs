/*
 * Smart-tag action list for a CalendarView in the designer. GetSortedActionItems exposes four
 * properties and two commands. The property wrappers read straight from the control but write
 * through TypeDescriptor property descriptors, so the designer's change notifications are raised.
 * AutoFormat shows CalendarAutoFormatDialog and applies the chosen scheme row to the control
 * inside one designer transaction. EditBarStyles opens the editor for the BarStyles property.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using QUAVANIA.Views.Gantt.Data;

using DialogResult = System.Windows.Forms.DialogResult;
using Type = System.Type;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class CalendarViewActionList -

	internal class CalendarViewActionList: DesignerActionList
	{
		#region Constructors

		public CalendarViewActionList(CalendarView ctrl, System.Windows.Forms.Design.ControlDesigner designer)
			: base(ctrl)
		{
			this.chart = ctrl;
			this.designer = designer;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Applies the chosen row with the same column-to-property rules as the dialog's preview.
		/// Columns without a matching CalendarView property are skipped, and DBNull or empty text
		/// resets the property. Otherwise the text is converted by the property's TypeConverter,
		/// and a failed conversion or assignment is swallowed.
		/// </summary>
		private void AutoFormat()
		{
			CalendarView chart = this.chart;
			chart = (CalendarView)this.Component;
			CalendarAutoFormatDialog dialog = new CalendarAutoFormatDialog(chart);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				System.Data.DataRow row = dialog.SelectedData;
				if (row != null)
				{
					IDesignerHost host =
						(IDesignerHost)this.Component.Site.GetService(typeof(IDesignerHost));
					// Stays null when the site offers no IDesignerHost; the properties are then
					// set without a transaction.
					DesignerTransaction transaction = null;
					PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(CalendarView));
					System.Data.DataColumnCollection columns = row.Table.Columns;
					IEnumerator enumerator = columns.GetEnumerator();
					try
					{
						if (host != null)
						{
							// Groups every property change into one "Auto Format" unit for the
							// designer.
							transaction = host.CreateTransaction("Auto Format");
						}
						while (enumerator.MoveNext())
						{
							System.Data.DataColumn column = (System.Data.DataColumn)enumerator.Current;
							object obj2 = row[column];
							PropertyDescriptor p = properties[column.ColumnName];
							if (p != null)
							{
								object currentValue = p.GetValue(chart);
								if (System.Convert.IsDBNull(obj2) || (obj2.ToString().Length == 0))
								{
									p.ResetValue(chart);
								}
								else
								{
									try
									{
										object val = p.Converter.ConvertFromString(obj2.ToString());
										p.SetValue(chart, val);
									}
									catch (System.Exception)
									{
									}
								}
							}
						}
					}
					finally
					{
						// Commits in finally, so the transaction is closed even if the loop
						// throws.
						if (transaction != null)
						{
							transaction.Commit();
						}
						// The column enumerator is disposed only if it implements IDisposable.
						var disposable = (enumerator as System.IDisposable);
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
			}
		}

		private void EditBarStyles()
		{
			QUAVANIA.Views.Internal.EditorServiceContext.EditValue(designer, chart, "BarStyles");
		}

		/// <summary>
		/// Throws ArgumentException when the control has no property of that name, so a misspelled
		/// name in a wrapper fails loudly instead of silently doing nothing.
		/// </summary>
		private PropertyDescriptor GetPropertyByName(string propName)
		{
			PropertyDescriptor pdesc = TypeDescriptor.GetProperties(chart)[propName];
			if (null == pdesc)
			{
				throw new System.ArgumentException("Matching CalendarView property not found!", propName);
			}
			return pdesc;
		}

		/// <summary>
		/// The property and method names given here must match members of this class, because the
		/// action items look them up by name. The final true on each method item also lists it as a
		/// designer verb.
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			var items = new DesignerActionItemCollection();
			items.Add(new
				          DesignerActionPropertyItem("GanttModel", "Choose Data Model", "Data",
				                                     "Sets the Gantt data model displayed by the control"));
			items.Add(new
				          DesignerActionPropertyItem("FirstVisibleDate", "Set Date", "Appearance",
				                                     "Sets the first visible date displayed by the control"));
			items.Add(new
				          DesignerActionPropertyItem("CanEditActivities", "Enable Editing Activities", "Behavior",
				                                     "Allow to edit activities with the mouse pointer"));
			items.Add(new
				          DesignerActionPropertyItem("CanCreateActivities", "Enable Creating Activities",
				                                     "Behavior", "Allow to create activities with the mouse pointer"));
			items.Add(new
				          DesignerActionMethodItem(this, "AutoFormat", "Auto Format...", "Action", true));
			items.Add(new
				          DesignerActionMethodItem(this, "EditBarStyles", "Edit Bar Styles...", "Action", true));
			return items;
		}

		#endregion

		#region Private fields

		private CalendarView chart;
		private System.Windows.Forms.Design.ControlDesigner designer;

		#endregion

		#region Properties

		/// <summary>
		/// Each setter goes through GetPropertyByName instead of assigning the control directly, so
		/// the change passes through the property descriptor.
		/// </summary>
		public bool CanCreateActivities
		{
			get
			{
				return this.chart.CanCreateActivities;
			}
			set
			{
				this.GetPropertyByName("CanCreateActivities").SetValue(this.chart, value);
			}
		}

		public bool CanEditActivities
		{
			get
			{
				return this.chart.CanEditActivities;
			}
			set
			{
				this.GetPropertyByName("CanEditActivities").SetValue(this.chart, value);
			}
		}

		public System.DateTime FirstVisibleDate
		{
			get
			{
				return this.chart.FirstVisibleDate;
			}
			set
			{
				this.GetPropertyByName("FirstVisibleDate").SetValue(this.chart, value);
			}
		}

		public IGanttModel GanttModel
		{
			get
			{
				return this.chart.GanttModel;
			}
			set
			{
				this.GetPropertyByName("GanttModel").SetValue(this.chart, value);
			}
		}

		#endregion
	}

	#endregion
}
