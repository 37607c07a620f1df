/*
 * Supplies the smart-tag items for a HierarchyChart on a web design surface. GetSortedActionItems
 * returns two property items and four method items, and the action service reaches these members
 * by name. The properties read the chart directly but write through its property descriptors. The
 * bar-style and reset methods raise component-change notifications around their edits and then ask
 * the owning designer to redraw its design-time HTML.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
using QUAVANIA.Views.Internal;
using ControlDesigner = System.Web.UI.Design.ControlDesigner;

namespace QUAVANIA.Views.Gantt.Web.UI.Design {
	internal class HierarchyChartActionList : DesignerActionList {
		/// <summary>
		/// Passing the chart to the base makes it the Component, which AutoFormat and EditBarStyle
		/// use; the remaining members use the chart field.
		/// </summary>
		public HierarchyChartActionList(HierarchyChart ctrl,ControlDesigner designer) : base(ctrl) {
			this.chart = ctrl;
			this.designer = designer;
		}
		/// <summary>
		/// Applies the row chosen in the auto-format dialog to the chart. Each column whose name
		/// matches a HierarchyChart property is applied; a DBNull or empty value resets the
		/// property, and any other value is converted from its string. Conversion or set failures
		/// are swallowed, so one bad column does not stop the rest. All changes share one designer
		/// transaction.
		/// </summary>
		private void AutoFormat() {
			HierarchyChart chart = (HierarchyChart)Component;
			HierarchyChartAutoFormatDialog autoFormat = new HierarchyChartAutoFormatDialog(chart.InnerControl);
			DialogResult result = autoFormat.ShowDialog();

			if(result==DialogResult.OK) {
				DataRow row = autoFormat.SelectedData;
				if(row!=null) {
					IDesignerHost host = (IDesignerHost)Component.Site.GetService(typeof(IDesignerHost));
					DesignerTransaction trans = null;
					PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(HierarchyChart));

					try {
						if(host!=null)
							trans = host.CreateTransaction("Auto Format");

						foreach(DataColumn column in row.Table.Columns) {
							object value = row[column];
							PropertyDescriptor prop = props[column.ColumnName];
							if(prop!=null) {
								prop.GetValue(chart);
								if(Convert.IsDBNull(value)||(value.ToString().Length==0))
									prop.ResetValue(chart);
								else {
									try {
										object newValue = prop.Converter.ConvertFromString(value.ToString());
										prop.SetValue(chart,newValue);
									} catch(Exception) {
									}
								}
							}
						}
					} finally {
						// Committing in finally closes the transaction even when an exception
						// escapes the loop.
						if(trans!=null)
							trans.Commit();
					}
				}
			}
		}
		/// <summary>
		/// Created once and reused on later calls to EditBarStyle.
		/// </summary>
		private ActivityBarStylesDialog editor;
		/// <summary>
		/// The dialog receives the chart's current collection. Only on OK are changing and changed
		/// raised around SetDesignTimeBarStyles, with the same collection object passed as both old
		/// and new value.
		/// </summary>
		private void EditBarStyle() {
			HierarchyChart chart = (HierarchyChart)Component;
			if(editor==null)
				editor = new ActivityBarStylesDialog();
			ActivityBarStyleCollection styles = chart.ActivityBarStyles;
			editor.Styles = styles;
			DialogResult result = editor.ShowDialog();

			if(result==DialogResult.OK) {
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(chart)["ActivityBarStyles"];
				IComponentChangeService changeSvc = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
				if(changeSvc!=null)
					changeSvc.OnComponentChanging(chart,descriptor);
				QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.SetDesignTimeBarStyles(chart,styles,editor.Styles);
				if(changeSvc!=null)
					changeSvc.OnComponentChanged(chart,descriptor,styles,styles);
				designer.UpdateDesignTimeHtml();
			}
		}
		/// <summary>
		/// Opens the chart's TableColumns editor through the owning designer.
		/// </summary>
		private void EditColumns() {
			EditorServiceContext.EditValue((ComponentDesigner)designer,chart,"TableColumns");
		}
		/// <summary>
		/// The setter writes through the property descriptor rather than assigning the chart
		/// property directly.
		/// </summary>
		public DateTime FirstVisibleTime {
			get {
				return chart.FirstVisibleTime;
			}
			set {
				PropertyDescriptor prop = GetPropertyByName("FirstVisibleTime");
				prop.SetValue(chart,value);
			}
		}
		private HierarchyChart chart;
		/// <summary>
		/// Throws ArgumentException naming the property when the chart has no property by that
		/// name.
		/// </summary>
		private PropertyDescriptor GetPropertyByName(string propName) {
			PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)[propName];
			if(prop==null)
				throw new ArgumentException("Matching HierarchyChart property not found!",propName);
			return prop;
		}
		/// <summary>
		/// The first argument of each item must match a member name here exactly, because the item
		/// is bound to that member by name.
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems() {
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			items.Add(new DesignerActionPropertyItem("FirstVisibleTime","Set Date","Appearance","Sets the first visible date"));
			items.Add(new DesignerActionMethodItem(this,"EditColumns","Edit Columns...","Appearance",true));
			items.Add(new DesignerActionMethodItem(this,"ResetDefaultColumns","Reset Default Columns","Appearance",true));
			items.Add(new DesignerActionMethodItem(this,"EditBarStyle","Edit Bar Style...","Appearance",true));
			items.Add(new DesignerActionMethodItem(this,"ResetDefaultBarStyle","Reset Default Bar Styles","Appearance",true));
			items.Add(new DesignerActionMethodItem(this,"AutoFormat","Auto Format...","All",true));
			return items;
		}
		/// <summary>
		/// The collection is captured before the reset and passed as both old and new value in the
		/// changed notification.
		/// </summary>
		private void ResetDefaultBarStyle() {
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(chart)["ActivityBarStyles"];
			IComponentChangeService changeSvc = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
			ActivityBarStyleCollection oldValue = chart.ActivityBarStyles;
			if(changeSvc!=null)
				changeSvc.OnComponentChanging(chart,descriptor);
			chart.ResetActivityBarStyles();
			if(changeSvc!=null)
				changeSvc.OnComponentChanged(chart,descriptor,oldValue,oldValue);
			designer.UpdateDesignTimeHtml();
		}
		/// <summary>
		/// Like ResetDefaultBarStyle, this raises change notifications around the reset so the
		/// designer records and persists it.
		/// </summary>
		public void ResetDefaultColumns() {
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(chart)["TableColumns"];
			IComponentChangeService changeSvc = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
			// When TableColumns has no descriptor, the old and new values are null, but the
			// notifications and the redraw still run.
			object oldValue = (descriptor!=null) ? descriptor.GetValue(chart) : null;
			if(changeSvc!=null)
				changeSvc.OnComponentChanging(chart,descriptor);
			chart.ResetTableColumns();
			if(changeSvc!=null)
				changeSvc.OnComponentChanged(chart,descriptor,oldValue,(descriptor!=null) ? descriptor.GetValue(chart) : null);
			designer.UpdateDesignTimeHtml();
		}
		/// <summary>
		/// Like FirstVisibleTime, this reads the chart directly and writes through its property
		/// descriptor.
		/// </summary>
		public bool RowHeadersVisible {
			get {
				return chart.RowHeadersVisible;
			}
			set {
				PropertyDescriptor prop = GetPropertyByName("RowHeadersVisible");
				prop.SetValue(chart,value);
			}
		}
		private ControlDesigner designer;
	}
}
