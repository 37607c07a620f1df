/*
 * Provides the web design-time support for a GanttSheet. It keeps the sheet's row controller in
 * step with a design-time data binding named RowController, and redraws the design view when that
 * controller raises change events. The RowController string property holds the binding expression.
 * CheckRowControllerReference resolves that expression by name against the site's container on
 * Initialize, before each GetDesignTimeHtml, and whenever the RowController member changes. It
 * moves the event handlers from the old controller to the new one, and Dispose removes them.
 * PreFilterProperties routes several sheet properties through this class. GetPersistenceContent
 * writes three collections as inner markup.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using System.Windows.Forms.Design;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;
using AttributeCollection = System.ComponentModel.AttributeCollection;

namespace QUAVANIA.Views.Gantt.Web.UI.Design {
	internal class GanttSheetDesigner : TimeControlDesigner {
		/// <summary>
		/// Resolves the binding expression to a component. A null or empty expression gives a null
		/// controller, and so does a name that is absent from the container or not an
		/// IGanttRowController, because the lookup uses as. The handlers are moved only when the
		/// result differs from the sheet's current controller, so repeated calls never subscribe
		/// twice.
		/// </summary>
		internal void CheckRowControllerReference() {
			string expression = RowController;
			GanttSheet control = Component as GanttSheet;
			IGanttRowController controller = ((expression != null) && (expression.Length != 0)) ? (Component.Site.Container.Components[expression] as IGanttRowController) : null;
			if(control.RowController!=controller) {
				if(control.RowController!=null) {
					control.RowController.RowControllerChanged-=new RowControllerChangeEventHandler(RowController_RowControllerChanged);
					control.RowController.GanttModelChanged-=new EventHandler(RowController_GanttModelChanged);
				}
				control.RowController = controller;
				if(control.RowController!=null) {
					control.RowController.RowControllerChanged+=new RowControllerChangeEventHandler(RowController_RowControllerChanged);
					control.RowController.GanttModelChanged+=new EventHandler(RowController_GanttModelChanged);
				}
			}
		}
		private DesignerActionListCollection actionLists;
		public override DesignerActionListCollection ActionLists {
			get {
				if(actionLists==null) {
					actionLists = new DesignerActionListCollection();
					actionLists.Add(CreateActionList());
				}
				return actionLists;
			}
		}
		public virtual GanttSheetActionList CreateActionList() {
			return new GanttSheetActionList((GanttSheet)Component,this);
		}
		/// <summary>
		/// Unhooks from the current controller so that its events no longer hold this designer
		/// alive or call into it after disposal.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				GanttSheet control = Component as GanttSheet;
				if(control.RowController!=null) {
					control.RowController.RowControllerChanged-=new RowControllerChangeEventHandler(RowController_RowControllerChanged);
					control.RowController.GanttModelChanged-=new EventHandler(RowController_GanttModelChanged);
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Re-resolves first so that a controller added, renamed or removed since the last check is
		/// reflected in the rendered HTML.
		/// </summary>
		public override string GetDesignTimeHtml() {
			CheckRowControllerReference();
			return base.GetDesignTimeHtml();
		}
		/// <summary>
		/// Only these three collection properties are written as inner content. The order of the
		/// calls is the order of the markup produced.
		/// </summary>
		public override string GetPersistenceContent() {
			GanttSheet sheet = Component as GanttSheet;
			StringWriter output = new StringWriter();
			HtmlTextWriter writer = new HtmlTextWriter(output);
			PropertyDescriptorUtil.WriteCollection(writer,sheet,"ActivityBarStyles");
			PropertyDescriptorUtil.WriteCollection(writer,sheet,"TimeGrids");
			PropertyDescriptorUtil.WriteCollection(writer,sheet,"DateIndicators");
			return output.ToString();
		}
		protected virtual Type GetRowControllerConverterType() {
			return typeof(RowControllerConverter);
		}
		public override void Initialize(IComponent component) {
			base.Initialize(component);
			CheckRowControllerReference();
		}
		public override void OnComponentChanged(object sender,ComponentChangedEventArgs e) {
			if((e.Member!=null)&&e.Member.Name.Equals("RowController"))
				OnRowControllerChanged();
			base.OnComponentChanged(sender,e);
		}
		internal void OnRowControllerChanged() {
			CheckRowControllerReference();
		}
		/// <summary>
		/// Replaces RowController with a string-typed descriptor on this designer type, keeping the
		/// original attributes and appending the row-controller converter. For example, three
		/// original attributes become an array of four with the converter last.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties(properties);
			PropertyDescriptor prop = (PropertyDescriptor)properties["RowController"];
			if(prop!=null) {
				AttributeCollection attrs = prop.Attributes;
				Attribute[] oldAttrs = new Attribute[attrs.Count+1];
				attrs.CopyTo(oldAttrs,0);
				oldAttrs[attrs.Count] = new TypeConverterAttribute(GetRowControllerConverterType());
				prop = TypeDescriptor.CreateProperty(GetType(),"RowController",typeof(string),oldAttrs);
				properties["RowController"] = prop;
			}
			// The collections keep their attributes, but they are re-created on this designer
			// type. The grid then goes through this class's forwarding getter and its
			// ShouldSerialize and Reset methods.
			prop = (PropertyDescriptor)properties["ActivityBarStyles"];
			if(prop!=null) {
				AttributeCollection attrs = prop.Attributes;
				Attribute[] oldAttrs = new Attribute[attrs.Count];
				attrs.CopyTo(oldAttrs,0);
				prop = TypeDescriptor.CreateProperty(GetType(),"ActivityBarStyles",typeof(ActivityBarStyleCollection),oldAttrs);
				properties["ActivityBarStyles"] = prop;
			}
			prop = (PropertyDescriptor)properties["TimeGrids"];
			if(prop!=null) {
				AttributeCollection attrs = prop.Attributes;
				Attribute[] oldAttrs = new Attribute[attrs.Count];
				attrs.CopyTo(oldAttrs,0);
				prop = TypeDescriptor.CreateProperty(GetType(),"TimeGrids",typeof(TimeGridCollection),oldAttrs);
				properties["TimeGrids"] = prop;
			}
			prop = (PropertyDescriptor)properties["DateIndicators"];
			if(prop!=null) {
				AttributeCollection attrs = prop.Attributes;
				Attribute[] oldAttrs = new Attribute[attrs.Count];
				attrs.CopyTo(oldAttrs,0);
				prop = TypeDescriptor.CreateProperty(GetType(),"DateIndicators",typeof(DateIndicatorCollection),oldAttrs);
				properties["DateIndicators"] = prop;
			}
		}
		/// <summary>
		/// Each reset forwards to the sheet and then redraws, because a reset collection raises no
		/// change that would refresh the view here.
		/// </summary>
		public void ResetActivityBarStyles() {
			((GanttSheet)Component).ResetActivityBarStyles();
			UpdateDesignTimeHtml();
		}
		public void ResetDateIndicators() {
			((GanttSheet)Component).ResetDateIndicators();
			UpdateDesignTimeHtml();
		}
		public void ResetTimeGrids() {
			((GanttSheet)Component).ResetTimeGrids();
			UpdateDesignTimeHtml();
		}
		/// <summary>
		/// Both controller handlers only refresh the design view; they ignore the event data.
		/// </summary>
		private void RowController_GanttModelChanged(object sender,EventArgs e) {
			UpdateDesignTimeHtml();
		}
		private void RowController_RowControllerChanged(object sender,RowControllerChangeEventArgs e) {
			UpdateDesignTimeHtml();
		}
		public bool ShouldSerializeActivityBarStyles() {
			return ((GanttSheet)Component).ShouldSerializeActivityBarStyles();
		}
		public bool ShouldSerializeDateIndicators() {
			return ((GanttSheet)Component).ShouldSerializeDateIndicators();
		}
		public bool ShouldSerializeTimeGrids() {
			return ((GanttSheet)Component).ShouldSerializeTimeGrids();
		}
		public ActivityBarStyleCollection ActivityBarStyles {
			get {
				return ((GanttSheet)Component).ActivityBarStyles;
			}
		}
		public DateIndicatorCollection DateIndicators {
			get {
				return ((GanttSheet)Component).DateIndicators;
			}
		}
		/// <summary>
		/// Returns the expression of the RowController binding, or an empty string when no binding
		/// exists.
		/// </summary>
		public string RowController {
			get {
				DataBinding binding = DataBindings["RowController"];
				if(binding!=null)
					return binding.Expression;
				else
					return string.Empty;
			}
			// A null or empty value removes the binding. Otherwise the existing binding is
			// updated, or a new one is created with IGanttRowController as its type. The
			// controller is re-resolved at once, and bindings-changed is raised afterwards.
			set {
				if((value==null)||(value.Length==0))
					DataBindings.Remove("RowController");
				else {
					DataBinding binding = DataBindings["RowController"];
					if(binding==null)
						binding = new DataBinding("RowController",typeof(IGanttRowController),value);
					else
						binding.Expression = value;
					DataBindings.Add(binding);
				}
				OnRowControllerChanged();
				OnBindingsCollectionChanged("RowController");
			}
		}
		public TimeGridCollection TimeGrids {
			get {
				return ((GanttSheet)Component).TimeGrids;
			}
		}
	}
}
