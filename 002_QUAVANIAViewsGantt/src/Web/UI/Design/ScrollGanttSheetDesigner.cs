using System;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Web.UI.Design.WebControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Collections;
using System.IO;

using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;	
using QUAVANIA.Views.Windows.Forms;
using DataBinding = System.Web.UI.DataBinding;
using DataBindingCollection = System.Web.UI.DataBindingCollection;

namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	/// <summary>
	/// Designer for the chart control: binds its TimeLine and RowController to other components on
	/// the page by name and refreshes the preview when either changes.
	/// </summary>
	internal class ScrollGanttSheetDesigner : System.Web.UI.Design.ControlDesigner
	{

		// Private member variables
		private DesignerActionListCollection actionLists;
		private bool _restoringTimeLine;
		

		#region ScrollGanttSheetDesigner construction

		public ScrollGanttSheetDesigner() : base()
		{
	
		
			// Let the designer host defer when LoadComplete happens so that
			// the TimeLine property has a value at the time GetDesignTimeHtml
			// is called.  Doing so is necessary when the TimeLine is an
			// instance of MasterTimeLine and its Render component isn't
			// 'local'.  In this cirumstance the MasterTimeLine won't be
			// available until the designer host has loaded all controls (and 
			// thus invokes their PerformDataBinding).
			SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);		
		}

		#endregion

		#region 

		internal void CheckRowControllerReference()
		{
			string rowControllerName = this.RowController;
			
			ScrollGanttSheet s = Component as ScrollGanttSheet;
			// An empty or null name clears the reference; a name that matches no component, or one
			// not implementing IGanttRowController, also yields null.
			IGanttRowController c = rowControllerName == null || rowControllerName.Length == 0 ? null : Component.Site.Container.Components[rowControllerName] as IGanttRowController;

			// Handlers move only when the reference actually changes, so repeated calls never
			// attach the same handler twice.
			if (s.RowController != c)
			{
				if (s.RowController != null)
				{
				    // Detach from the old controller before swapping, otherwise it would keep
				    // driving preview refreshes for a controller no longer in use.
				    s.RowController.RowControllerChanged -= RowController_RowControllerChanged;
				    s.RowController.GanttModelChanged   -= RowController_GanttModelChanged;
				}
				s.RowController = c;
				if (s.RowController != null)
				{
				    s.RowController.RowControllerChanged += RowController_RowControllerChanged;
				    s.RowController.GanttModelChanged += RowController_GanttModelChanged;
				}
			}					
		}

		internal void CheckTimeLineReference()
		{		
			string timeLineName = TimeLine;

			ScrollGanttSheet s = Component as ScrollGanttSheet;
			// Resolution is by component name in the same container, so renaming the timeline
			// component breaks the link until the property is set again.
			ITimeLine t = timeLineName == null || timeLineName.Length == 0 ? null : Component.Site.Container.Components[timeLineName] as ITimeLine;

			//
			//	Hack: avoid accessing TimeLine if we're holding an explicit FVT value
			//
			if (!s.ShouldSerializeFirstVisibleTime() || t != null)
			{
				// Comparing first avoids reassigning an unchanged timeline and the change events
				// that would follow.
				if (s.TimeLine != t)
				{
					s.TimeLine = t;
				}

			}
		}

		/// <summary>
		/// Overridden by the reservation and schedule designers to supply lists with their own row
		/// controller converters.
		/// </summary>
		public virtual ScrollGanttSheetActionList CreateActionList()
		{
			return new ScrollGanttSheetActionList((ScrollGanttSheet)Component, this);
		}

		//
		//	Overrides of base methods
		//
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ScrollGanttSheet ctrl = Component as ScrollGanttSheet;
													
				// Mirrors the subscriptions made in Initialize and CheckRowControllerReference;
				// any new subscription needs a matching removal here.
				ctrl.TimeLineChanged -= TimeLine_TimeLineChanged;

				if (ctrl.RowController != null)
				{
				    ctrl.RowController.RowControllerChanged -= RowController_RowControllerChanged;
				    ctrl.RowController.GanttModelChanged -= RowController_GanttModelChanged;
				}
			}

			base.Dispose(disposing);
		}

		public override string GetDesignTimeHtml()
		{		
			//
			//	Update our Comboc state to ensure we take on the first visible time
			//  of the timeLine, etc.
			//
			CheckTimeLineReference();
			// Re-resolved on every render because the referenced components may only be present
			// after the host finishes loading.
			CheckRowControllerReference();

			return base.GetDesignTimeHtml();
		}

		/// <summary>
		/// Only these four collections are written as inner content; a collection added to the
		/// control must be listed here or it is not saved.
		/// </summary>
		public override string GetPersistenceContent()
		{
			ScrollGanttSheet c = Component as ScrollGanttSheet;
			StringWriter sw = new StringWriter();
			HtmlTextWriter tw = new HtmlTextWriter(sw);
			
			PropertyDescriptorUtil.WriteCollection(tw, c, "TimeScaleRows");
			PropertyDescriptorUtil.WriteCollection(tw, c, "ActivityBarStyles");
			PropertyDescriptorUtil.WriteCollection(tw, c, "TimeGrids");
			PropertyDescriptorUtil.WriteCollection(tw, c, "DateIndicators");

			return sw.ToString();
		}

		protected virtual Type GetRowControllerConverterType()
		{
			return typeof(RowControllerConverter);
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			ScrollGanttSheet c = component as ScrollGanttSheet;
			
			// Ends a pending initialization so the inner control is usable before the timeline is
			// resolved below.
			if (c.InnerControl.IsInitializing)
			{
				c.InnerControl.EndInit();
			}

			//
			//	Update our Comboc state to ensure we take on the first visible time
			//  of the timeLine, etc.
			//
			CheckTimeLineReference();
			
			//
			//	Attach our event handlers for various properties that will be made
			//  available at DT.
			//
			c.TimeLineChanged += TimeLine_TimeLineChanged;

			// Runs after the timeline handler is attached, so the row controller link is also in
			// place once Initialize returns.
			CheckRowControllerReference();
		}


		public override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{		
			/* NOTE: unlike Windows.Forms designers (which designate lazily changing
			 * properties as those that don't render control content, but instead cause
			 * us to refresh the state of the WinForms.Comboc -- like this one does for
			 * TimeLine), the Web version expects to refresh on these events, too.
			 */
			if (e.Member != null)
			{
				string propertyName = e.Member.Name;

				if (propertyName.Equals("TimeLine"))
				{
					OnTimeLineChanged();
				}
				else if (propertyName.Equals("RowController"))
				{
					OnRowControllerChanged();
				}
			}

			// Called after the references are resolved so the base refresh sees the updated
			// control.
			base.OnComponentChanged(sender, e);
		}

		//
		//	Event handlers
		//

		internal void OnRowControllerChanged()
		{
			CheckRowControllerReference();
		}

		internal void OnTimeLineChanged()
		{
			CheckTimeLineReference();
		}

		#endregion

		#region 

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			// TimeLine is exposed as a string name on this designer, and the converter offers the
			// matching components as choices.
			PropertyDescriptor pd = (PropertyDescriptor)properties["TimeLine"];

			if (pd != null)
			{
				System.ComponentModel.AttributeCollection attributes = pd.Attributes;
				System.Attribute[] newAtts = new System.Attribute[attributes.Count + 1];

				attributes.CopyTo(newAtts, 0);

				newAtts[attributes.Count] = new TypeConverterAttribute(typeof(TimeLineConverter));

				// Created against the designer type, so the grid reads and writes the designer's
				// string property instead of the control's object property.
				pd = TypeDescriptor.CreateProperty(GetType(), "TimeLine", typeof(string), newAtts);

				properties["TimeLine"] = pd;
			}

			pd = (PropertyDescriptor)properties["RowController"];

			if (pd != null)
			{
				System.ComponentModel.AttributeCollection attributes = pd.Attributes;
				System.Attribute[] newAtts = new System.Attribute[attributes.Count + 1];

				attributes.CopyTo(newAtts, 0);

				// Converter comes from the virtual method so derived designers can limit the
				// choices to their own controller kind.
				newAtts[attributes.Count] = new TypeConverterAttribute(GetRowControllerConverterType());

				pd = TypeDescriptor.CreateProperty(GetType(), "RowController", typeof(string), newAtts);

				properties["RowController"] = pd;
			}
			
			pd = (PropertyDescriptor)properties["ActivityBarStyles"];

			if (pd != null)
			{
				System.ComponentModel.AttributeCollection attributes = pd.Attributes;
				// No attribute is added; the descriptor is only redirected to the designer's
				// property of the same name.
				System.Attribute[] newAtts = new System.Attribute[attributes.Count];

				attributes.CopyTo(newAtts, 0);

				pd = TypeDescriptor.CreateProperty(GetType(), "ActivityBarStyles", typeof(ActivityBarStyleCollection), newAtts);

				properties["ActivityBarStyles"] = pd;
			}

			pd = (PropertyDescriptor)properties["TimeGrids"];

			if (pd != null)
			{
				System.ComponentModel.AttributeCollection attributes = pd.Attributes;
				System.Attribute[] newAtts = new System.Attribute[attributes.Count];

				attributes.CopyTo(newAtts, 0);

				pd = TypeDescriptor.CreateProperty(GetType(), "TimeGrids", typeof(TimeGridCollection), newAtts);

				properties["TimeGrids"] = pd;
			}

			pd = (PropertyDescriptor)properties["DateIndicators"];

			if (pd != null)
			{
				System.ComponentModel.AttributeCollection attributes = pd.Attributes;
				System.Attribute[] newAtts = new System.Attribute[attributes.Count];

				attributes.CopyTo(newAtts, 0);

				pd = TypeDescriptor.CreateProperty(GetType(), "DateIndicators", typeof(DateIndicatorCollection), newAtts);

				properties["DateIndicators"] = pd;
			}			
		}

		/// <summary>
		/// Reset also refreshes the preview, since resetting a collection raises no event this
		/// designer listens to.
		/// </summary>
		public void ResetActivityBarStyles()
		{
			((ScrollGanttSheet)Component).ResetActivityBarStyles();
			UpdateDesignTimeHtml();
		}


		public void ResetDateIndicators()
		{
			((ScrollGanttSheet)Component).ResetDateIndicators();
			UpdateDesignTimeHtml();
		}

		public void ResetTimeGrids()
		{
			((ScrollGanttSheet)Component).ResetTimeGrids();
			UpdateDesignTimeHtml();
		}

		
		private void RowController_GanttModelChanged(object sender, EventArgs e)
		{
			UpdateDesignTimeHtml();
		}

		private void RowController_RowControllerChanged(object sender, RowControllerChangeEventArgs e)
		{
			UpdateDesignTimeHtml();
		}

		public bool ShouldSerializeActivityBarStyles()
		{
			return ((ScrollGanttSheet)Component).ShouldSerializeActivityBarStyles();
		}

		public bool ShouldSerializeDateIndicators()
		{
			return ((ScrollGanttSheet)Component).ShouldSerializeDateIndicators();
		}

		public bool ShouldSerializeTimeGrids()
		{
			return ((ScrollGanttSheet)Component).ShouldSerializeTimeGrids();
		}

		
		private void TimeLine_TimeLineChanged(object sender, TimeLineChangeEventArgs e)
		{
			UpdateDesignTimeHtml();
		}

		//
		//	Properties
		//
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached; CreateActionList is not called again for the life of this
				// designer.
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(CreateActionList());
				}

				return actionLists;
			}
		}

		public ActivityBarStyleCollection ActivityBarStyles
		{
			get
			{
				return ((ScrollGanttSheet)Component).ActivityBarStyles;
			}
		}

		public DateIndicatorCollection DateIndicators
		{
			get
			{
				return ((ScrollGanttSheet)Component).DateIndicators;
			}
		}

		public string RowController
        {
			get
			{
				// The name is kept as a data binding expression, so it is saved in the page
				// markup; no binding reads back as an empty string.
				DataBinding db = DataBindings["RowController"];

				if (db != null)
				{
					return db.Expression;
				}
				else
				{
					return string.Empty;
				}				
			}
			
			set
			{
				if (value == null || value.Length == 0)
				{
					DataBindings.Remove("RowController");
				}
				else
				{
					DataBinding db = DataBindings["RowController"];

					if (db == null)
					{
						db = new DataBinding("RowController", typeof(IGanttRowController), value);
					}
					else
					{
						db.Expression = value;
					}

					// Add is also called when the binding already existed so the changed
					// expression is recorded in the collection.
					DataBindings.Add(db);																
				}

				//
				//	Notify the control of the "set" -- important if the inbound
				//	value is the same as the currently bound name (in this case
				//  we won't get ComponentChanged events).
				//				
				OnRowControllerChanged();
				OnBindingsCollectionChanged("RowController");
			}			
		}


		public TimeGridCollection TimeGrids
		{
			get
			{
				return ((ScrollGanttSheet)Component).TimeGrids;
			}
		}

		public string TimeLine
        {
			get
			{
				DataBinding db = DataBindings["TimeLine"];

				if (db != null)
				{
					return db.Expression;
				}
				else
				{
					return string.Empty;
				}				
			}
			
			set
			{
				// Kept so a failed reference update can be rolled back below.
				string oldValue = TimeLine;

				if (value == null || value.Length == 0)
				{
					DataBindings.Remove("TimeLine");
				}
				else
				{
					DataBinding db = DataBindings["TimeLine"];

					if (db == null)
					{
						db = new DataBinding("TimeLine", typeof(ITimeLine), value);
					}
					else
					{
						db.Expression = value;
					}

					DataBindings.Add(db);																
				}

				try
				{
					//
					//	Notify the control of the "set" -- important if the inbound
					//	value is the same as the currently bound name (in this case
					//  we won't get ComponentChanged events).
					//				
					OnTimeLineChanged();
					OnBindingsCollectionChanged("TimeLine");
				}
				catch (Exception)
				{
					// Reverts through this same setter once, then rethrows the original failure.
					if (!_restoringTimeLine)
					{
						_restoringTimeLine = true;
						try
						{
							TimeLine = oldValue;
						}
						catch (Exception)
						{
						}
						finally
						{
							_restoringTimeLine = false;
						}
					}

					throw;
				}
			}			
		}

		#endregion

	}
}
