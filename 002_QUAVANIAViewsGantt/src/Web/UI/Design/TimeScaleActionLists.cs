/*
 * Provides design-time support for the web Gantt controls: smart-tag action lists, designers, and
 * converters that turn component names into typed references. GanttSheetActionList edits and
 * resets bar styles. It brackets each change with component-change notifications so the host
 * records it, then refreshes the preview. The Activity classes swap in a converter that narrows
 * the row controller to IActivityRowController. CalendarViewDesigner keeps the GanttModel name as
 * a data-binding expression. It resolves that name against the site container when initialized,
 * when the member changes, and before each render, then moves its four change handlers onto the
 * resolved model so model edits redraw the design-time HTML.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;

using Data = QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	using Gantt = QUAVANIA.Views.Gantt.Windows.Forms;

	/// <summary>
	/// Overrides RowController only to attach a narrower converter; both accessors forward to the
	/// base property unchanged.
	/// </summary>
	internal class ActivitySheetActionList : GanttSheetActionList
	{
		public ActivitySheetActionList(GanttSheet ctrl, GanttSheetDesigner designer) : base(ctrl, designer) {}
		/// <summary>
		/// Replaces the base RowControllerConverter attribute, so this property resolves references
		/// against Gantt.IActivityRowController instead.
		/// </summary>
		[TypeConverter(typeof(ActivityRowControllerConverter))]
		public override string RowController
		{
			get { return base.RowController; }
			set { base.RowController = value; }
		}
	}
	internal class ActivitySheetDesigner : GanttSheetDesigner
	{
		/// <summary>
		/// Passes this designer in, so RowController reads and writes on the action list go to this
		/// designer's property.
		/// </summary>
		public override GanttSheetActionList CreateActionList()
		{
			return new ActivitySheetActionList((GanttSheet)this.Component, this);
		}
		protected override Type GetRowControllerConverterType()
		{
			return typeof(ActivityRowControllerConverter);
		}
	}
	/// <summary>
	/// Supplies the activity row controller interface as the component type that the base reference
	/// converter works with.
	/// </summary>
	internal class ActivityRowControllerConverter : Internal.ObjectReferenceConverter
	{
		protected override Type GetComponentType()
		{
			return typeof(Gantt.IActivityRowController);
		}
	}

	/// <summary>
	/// Used by CalendarViewDesigner's shadowed GanttModel property, which holds a component name
	/// rather than the model object.
	/// </summary>
	internal class GanttModelConverter : Internal.ObjectReferenceConverter
	{
		protected override Type GetComponentType()
		{
			return typeof(IGanttModel);
		}
	}

	internal class GanttSheetActionList : DesignerActionList
	{
		private GanttSheet chart;
		private GanttSheetDesigner designer;
		/// <summary>
		/// Created on first use and then kept, so later edits reuse the same dialog instance for
		/// the life of this action list.
		/// </summary>
		private Gantt.ActivityBarStylesDialog editor;

		public GanttSheetActionList(GanttSheet ctrl, GanttSheetDesigner designer) : base(ctrl)
		{
			chart = ctrl;
			this.designer = designer;
		}
		/// <summary>
		/// The dialog works on the control's live ActivityBarStyles collection. Nothing is applied
		/// unless the user closes it with OK.
		/// </summary>
		public void EditBarStyle()
		{
			GanttSheet ctrl = (GanttSheet)this.Component;
			if (editor == null)
			{
				editor = new Gantt.ActivityBarStylesDialog();
			}
			Gantt.ActivityBarStyleCollection coll = ctrl.ActivityBarStyles;
			editor.Styles = coll;
			if (editor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				System.ComponentModel.PropertyDescriptor pd = System.ComponentModel.TypeDescriptor.GetProperties(ctrl)["ActivityBarStyles"];
				System.ComponentModel.Design.IComponentChangeService changeS = (System.ComponentModel.Design.IComponentChangeService)this.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
				// Without a change service the styles are still applied, but no changing or
				// changed notifications are raised.
				if (changeS != null)
				{
					// Raised before the modification so the host can record the prior state of
					// ActivityBarStyles.
					changeS.OnComponentChanging(ctrl, pd);
				}
				Gantt.GanttSheet.SetDesignTimeBarStyles(ctrl, coll, editor.Styles);
				if (changeS != null)
				{
					// The same collection reference is passed as both old and new value.
					changeS.OnComponentChanged(ctrl, pd, coll, coll);
				}
				// Bar styles affect rendering, so the preview is regenerated after the styles are
				// set.
				designer.UpdateDesignTimeHtml();
			}

		}
		/// <summary>
		/// Throws ArgumentException, naming the property, when the chart exposes no property with
		/// that name.
		/// </summary>
		private System.ComponentModel.PropertyDescriptor GetPropertyByName(string propName)
		{
			System.ComponentModel.PropertyDescriptor prop;
			prop = System.ComponentModel.TypeDescriptor.GetProperties(chart)[propName];
			if (prop == null) throw new ArgumentException("Matching HierarchyChart property not found!", propName);
			return prop;
		}
		/// <summary>
		/// Property items bind by name to FirstVisibleTime and RowController on this action list.
		/// Method items call EditBarStyle and ResetDefaultBarStyle by name, and the true flag also
		/// offers them as designer verbs.
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			items.Add(new DesignerActionPropertyItem("RowController", "Connect To", "Data", "Sets the row controller component."));
			items.Add(new DesignerActionPropertyItem("FirstVisibleTime", "Set Date", "Appearance", "Sets the first visible date"));
			items.Add(new DesignerActionMethodItem(this, "EditBarStyle", "Edit Bar Style...", "Appearance", true ));
			items.Add(new DesignerActionMethodItem(this, "ResetDefaultBarStyle", "Reset Default Bar Styles", "Appearance", true ));
			return items;
		}
		public void ResetDefaultBarStyle()
		{
			System.ComponentModel.PropertyDescriptor pd = System.ComponentModel.TypeDescriptor.GetProperties(chart)["ActivityBarStyles"];
			System.ComponentModel.Design.IComponentChangeService changeS = (System.ComponentModel.Design.IComponentChangeService)this.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			// The collection is captured before the reset and is reported as both old and new
			// value.
			Gantt.ActivityBarStyleCollection oldColl = chart.ActivityBarStyles;
			if (changeS != null)
			{
				changeS.OnComponentChanging(chart, pd);
			}
			chart.ResetActivityBarStyles();
			if (changeS != null)
			{
				changeS.OnComponentChanged(chart, pd, oldColl, oldColl);
			}

		}
		public DateTime FirstVisibleTime
		{
			get
			{
				return chart.FirstVisibleTime;
			}
			set
			{
				// Goes through the PropertyDescriptor instead of assigning chart.FirstVisibleTime
				// directly, so the designer's change notifications fire for a sited component.
				this.GetPropertyByName("FirstVisibleTime").SetValue(chart, value);
			}
		}
		[TypeConverter(typeof(RowControllerConverter))]
		public virtual string RowController
		{
			get { return (string) designer.RowController;}
			set 
			{
				// Writes through the designer's descriptor, so the value lands in whatever
				// RowController property the designer exposes.
				PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(designer)["RowController"];
				descriptor.SetValue(this.designer, value);
			}
		}

	}

	internal class CalendarViewDesigner : ControlDesigner
	{
		public CalendarViewDesigner()
		{
			// Tells the framework to ask for design-time HTML only after the page has finished
			// loading.
			this.SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);
		}
		/// <summary>
		/// Built lazily by ActionLists and cached for later calls.
		/// </summary>
		private DesignerActionListCollection actionLists = null;
		/// <summary>
		/// Makes ctrl.GanttModel match the component named by the GanttModel binding. If the
		/// current model is not a sited component and no name resolves, it returns and leaves the
		/// model alone. If the named and current models differ, it removes handlers from a sited
		/// old model, assigns the new one, and hooks the four handlers when it is non-null. For
		/// example, clearing the name while a sited model is set removes its handlers and sets
		/// GanttModel to null.
		/// </summary>
		internal void CheckGanttModelReference()
		{
			string name = this.GanttModel;
			CalendarView ctrl = this.Component as CalendarView;

			// Yields null when the name is empty, when no container component has that name, or
			// when that component is not an IGanttModel.
			IGanttModel grid = ((name == null || name.Length == 0) ? null : this.Component.Site.Container.Components[name] as IGanttModel);

			bool unknownModel = (!(ctrl.GanttModel is System.ComponentModel.IComponent) || ((System.ComponentModel.IComponent)ctrl.GanttModel).Site == null);
			if (unknownModel && grid == null) return;

			// The reference check stops repeated calls with an unchanged model from attaching
			// duplicate handlers.
			if (ctrl.GanttModel != grid)
			{
				if (!unknownModel)
				{
					ctrl.GanttModel.ActivitiesChanged -= new QUAVANIA.Views.Gantt.Data.ActivitiesChangeEventHandler(GanttModel_ActivitiesChanged);
					ctrl.GanttModel.ReservationsChanged -= new QUAVANIA.Views.Gantt.Data.ReservationsChangeEventHandler(GanttModel_ReservationsChanged);
					ctrl.GanttModel.ConstraintsChanged -= new QUAVANIA.Views.Gantt.Data.ConstraintsChangeEventHandler(GanttModel_ConstraintsChanged);
					ctrl.GanttModel.ResourcesChanged -= new QUAVANIA.Views.Gantt.Data.ResourcesChangeEventHandler(GanttModel_ResourcesChanged);
				}
				ctrl.GanttModel = grid;
				if (grid != null)
				{
					ctrl.GanttModel.ActivitiesChanged += new QUAVANIA.Views.Gantt.Data.ActivitiesChangeEventHandler(GanttModel_ActivitiesChanged);
					ctrl.GanttModel.ReservationsChanged += new QUAVANIA.Views.Gantt.Data.ReservationsChangeEventHandler(GanttModel_ReservationsChanged);
					ctrl.GanttModel.ConstraintsChanged += new QUAVANIA.Views.Gantt.Data.ConstraintsChangeEventHandler(GanttModel_ConstraintsChanged);
					ctrl.GanttModel.ResourcesChanged += new QUAVANIA.Views.Gantt.Data.ResourcesChangeEventHandler(GanttModel_ResourcesChanged);
				}
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CalendarView ctrl = this.Component as CalendarView;
				if (ctrl != null && ctrl.GanttModel != null)
				{
					// Removing with new delegate instances works because delegates with the same
					// target and method compare equal.
					ctrl.GanttModel.ActivitiesChanged -= new QUAVANIA.Views.Gantt.Data.ActivitiesChangeEventHandler(this.GanttModel_ActivitiesChanged);
					ctrl.GanttModel.ReservationsChanged -= new QUAVANIA.Views.Gantt.Data.ReservationsChangeEventHandler(this.GanttModel_ReservationsChanged);
					ctrl.GanttModel.ConstraintsChanged -= new QUAVANIA.Views.Gantt.Data.ConstraintsChangeEventHandler(this.GanttModel_ConstraintsChanged);
					ctrl.GanttModel.ResourcesChanged -= new QUAVANIA.Views.Gantt.Data.ResourcesChangeEventHandler(this.GanttModel_ResourcesChanged);
				}
			}
			base.Dispose (disposing);
		}
		/// <summary>
		/// All four model change handlers just regenerate the preview.
		/// </summary>
		private void GanttModel_ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
		{
			this.UpdateDesignTimeHtml();
		}

		private void GanttModel_ConstraintsChanged(object sender, ConstraintsChangeEventArgs e)
		{
			this.UpdateDesignTimeHtml();
		}

		private void GanttModel_ReservationsChanged(object sender, ReservationsChangeEventArgs e)
		{
			this.UpdateDesignTimeHtml();
		}

		private void GanttModel_ResourcesChanged(object sender, ResourcesChangeEventArgs e)
		{
			this.UpdateDesignTimeHtml();
		}

		public override string GetDesignTimeHtml()
		{
			// Resolves the model first, so the preview renders against the currently named model.
			this.CheckGanttModelReference();
			return base.GetDesignTimeHtml();
		}
		public override string GetPersistenceContent()
		{
			CalendarView ctrl = this.Component as CalendarView;
			System.IO.StringWriter sw = new System.IO.StringWriter();
			// The persisted inner content is only the BarStyles collection, written as markup
			// through an HtmlTextWriter.
			QUAVANIA.Views.Internal.PropertyDescriptorUtil.WriteCollection(new HtmlTextWriter(sw), ctrl, "BarStyles");
			return sw.ToString();
		}
		public override void Initialize(IComponent component)
		{
			base.Initialize (component);
			CalendarView ctrl = component as CalendarView;
			// Ends the inner control's initialization if it is still open, before the model
			// reference is resolved.
			if (ctrl.InnerControl.IsInitializing())
			{
				ctrl.InnerControl.EndInit();
			}
			CheckGanttModelReference();

		}
		public override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Only a change to the GanttModel member triggers re-resolution. A null Member,
			// meaning the whole component changed, is skipped.
			if (e.Member != null && e.Member.Name.Equals("GanttModel"))
			{
				this.OnGanttModelChanged();
			}
			base.OnComponentChanged (sender, e);
		}
		internal void OnGanttModelChanged()
		{
			this.CheckGanttModelReference();
		}
		/// <summary>
		/// Shadows GanttModel with a string-typed property on this designer, so the grid edits the
		/// binding name through GanttModelConverter. Shadows BarStyles with the designer's
		/// property, keeping its attributes, so the designer's ResetBarStyles and
		/// ShouldSerializeBarStyles apply.
		/// </summary>
		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			base.PreFilterProperties (properties);
			PropertyDescriptor prop = (PropertyDescriptor)properties["GanttModel"];
			if (prop != null)
			{
				System.ComponentModel.AttributeCollection attrs = prop.Attributes;
				// Sized one larger so the converter attribute can be appended after the copied
				// ones.
				System.Attribute[] newattrs = new System.Attribute[attrs.Count+1];
				attrs.CopyTo(newattrs, 0);
				newattrs[attrs.Count] = new TypeConverterAttribute(typeof(GanttModelConverter));
				prop = TypeDescriptor.CreateProperty(this.GetType(), "GanttModel", typeof(string), newattrs);
				properties["GanttModel"] = prop;
			}
			prop = (PropertyDescriptor)properties["BarStyles"];
			if (prop != null)
			{
				System.ComponentModel.AttributeCollection attrs = prop.Attributes;
				System.Attribute[] newattrs = new System.Attribute[attrs.Count];
				attrs.CopyTo(newattrs, 0);
				prop = TypeDescriptor.CreateProperty(this.GetType(), "BarStyles", typeof(Gantt.CalendarViewBarStyleCollection), newattrs);
				properties["BarStyles"] = prop;
			}
		}
		public void ResetBarStyles() // to make the "ResetBarStyles" shadow property
		{
			((CalendarView)this.Component).ResetBarStyles();
			// Resetting changes what is rendered, so the preview is rebuilt.
			this.UpdateDesignTimeHtml();
		}
		public bool ShouldSerializeBarStyles() // to make the "ResetBarStyles" shadow property
		{
			return ((CalendarView)this.Component).ShouldSerializeBarStyles();
		}

		internal class CalendarViewActionList : DesignerActionList
		{
			private CalendarView chart;
			private ControlDesigner designer;
			public CalendarViewActionList(CalendarView ctrl, ControlDesigner designer) : base(ctrl) 
			{
				chart = ctrl;
				this.designer = designer;
			}
			/// <summary>
			/// Each column of the chosen row is matched by name to a CalendarView property, and
			/// columns matching no property are skipped. A DBNull or empty value resets the
			/// property. Any other value is converted from its string form, and conversion or set
			/// failures are ignored for that property only.
			/// </summary>
			private void AutoFormat()
			{
				CalendarView _chart = (CalendarView)this.Component;
				Gantt.Design.CalendarAutoFormatDialog dlg = new Gantt.Design.CalendarAutoFormatDialog(_chart.InnerControl);
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					System.Data.DataRow row = dlg.SelectedData;
					if (row != null)
					{
						IDesignerHost host = (IDesignerHost)this.Component.Site.GetService(typeof(IDesignerHost));
						DesignerTransaction trans = null;
						// Descriptors come from the CalendarView type but are applied to the
						// _chart instance.
						PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(typeof(CalendarView));
						try
						{
							if (host != null) 
							{
								// Groups all property changes into one "Auto Format" transaction
								// when a designer host is available.
								trans = host.CreateTransaction("Auto Format");
							}
							foreach (System.Data.DataColumn col in row.Table.Columns)
							{
								object val = row[col];
								PropertyDescriptor prop = descriptors[col.ColumnName];
								if (prop != null)
								{
									if (System.Convert.IsDBNull(val) || val.ToString().Length == 0) 
									{
										prop.ResetValue(_chart);
									}
									else 
									{
										try 
										{
											object converted = prop.Converter.ConvertFromString(val.ToString());
											prop.SetValue(_chart, converted);
										} catch (Exception)
										{
											// ignore
										}
									}
								}
							}
						}
						finally
						{
							if (trans != null) 
							{
								// Committed in finally, so changes made before an exception are
								// still kept as one unit.
								trans.Commit();
							}
						}
					}
				}
			}
			private void EditBarStyles()
			{
				// Opens the editor for the chart's BarStyles property, passing the designer as
				// context.
				QUAVANIA.Views.Internal.EditorServiceContext.EditValue(this.designer, this.chart, "BarStyles");
			}
			private System.ComponentModel.PropertyDescriptor GetPropertyByName(string propName)
			{
				System.ComponentModel.PropertyDescriptor prop;
				prop = System.ComponentModel.TypeDescriptor.GetProperties(chart)[propName];
				// Throws ArgumentException naming the property when CalendarView lacks it.
				if (prop == null) throw new ArgumentException("Matching CalendarView property not found!", propName);
				return prop;
			}
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				// FirstVisibleDate binds by name to the property below. The AutoFormat and
				// EditBarStyles items call the private methods above by name.
				items.Add(new DesignerActionPropertyItem("FirstVisibleDate", "Set Date", "Appearance", "Sets the first visible date displayed by the control"));
				items.Add(new DesignerActionMethodItem(this, "AutoFormat", "Auto Format...", "Action", true));
				items.Add(new DesignerActionMethodItem(this, "EditBarStyles", "Edit Bar Styles...", "Action", true));
				return items;
			}

			public DateTime FirstVisibleDate
			{
				get
				{
					return chart.FirstVisibleDate;
				}
				set
				{
					// Set through the descriptor so change notifications fire for the sited chart.
					this.GetPropertyByName("FirstVisibleDate").SetValue(chart, value);
				}
			}
			public Data.IGanttModel GanttModel
			{
				get { return (Data.IGanttModel) chart.GanttModel;}
				set 
				{
					// Writes through the chart's GanttModel descriptor rather than the designer's
					// string property.
					this.GetPropertyByName("GanttModel").SetValue(this.chart, value);
				}
			}
		}
		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				// Created once on first request and then returned from the cache.
				if (this.actionLists == null)
				{
					this.actionLists = new System.ComponentModel.Design.DesignerActionListCollection();
					this.actionLists.Add(new CalendarViewActionList((CalendarView) this.Component, this));
				}
				return this.actionLists;
			}
		}

		public Gantt.CalendarViewBarStyleCollection BarStyles
		{
			get
			{
				return ((CalendarView)this.Component).BarStyles;
			}
		}
		/// <summary>
		/// Holds the name as the expression of a "GanttModel" data binding and returns an empty
		/// string when there is none. Setting "gm1" creates or updates a binding typed IGanttModel
		/// with expression "gm1", and CheckGanttModelReference then looks up the component named
		/// gm1. A null or empty value removes the binding.
		/// </summary>
		public string GanttModel
		{
			get
			{
				System.Web.UI.DataBinding binding = (System.Web.UI.DataBinding)this.DataBindings["GanttModel"];
				if (binding != null)
				{
					return binding.Expression;
				}

				return String.Empty;
			}
			set
			{
				if (value == null || value.Length == 0) 
				{
					this.DataBindings.Remove("GanttModel");
				}
				else 
				{
					System.Web.UI.DataBinding binding = (System.Web.UI.DataBinding)this.DataBindings["GanttModel"];
					if (binding == null) 
					{
						binding = new System.Web.UI.DataBinding("GanttModel", typeof(IGanttModel), value);
					}
					else 
					{
						binding.Expression = value;
					}
					this.DataBindings.Add(binding);
				}
				// Re-resolves and rewires the model before telling the designer that the
				// GanttModel binding changed.
				this.OnGanttModelChanged();
				this.OnBindingsCollectionChanged("GanttModel");
			}
		}
	}
}
