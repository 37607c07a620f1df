/*
 * Provides the web design-time support for a GanttTable. It binds the table's GanttModel to a
 * sited component named in a design-time data binding, and redraws the design view when that model
 * reports changes to activities, reservations, constraints or resources. The GanttModel string
 * property holds the expression. CheckGanttModelReference resolves it on Initialize, before each
 * GetDesignTimeHtml, and when the GanttModel member changes. PreFilterProperties shows it in the
 * property grid as a string with a model converter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Web.UI;
using System.Web.UI.Design;
using QUAVANIA.Views.Gantt.Data;
using AttributeCollection = System.ComponentModel.AttributeCollection;

namespace QUAVANIA.Views.Gantt.Web.UI.Design {
	internal class GanttTableDesigner : QUAVANIA.Views.Web.UI.Design.TreeTableDesigner {
		/// <summary>
		/// Acts only when the current model is a sited component or the expression names a model in
		/// the container. For example, a table holding an unsited model with an empty binding gives
		/// hasSitedModel false and model null, so nothing changes. A sited model with the
		/// expression cleared is unhooked, and GanttModel becomes null.
		/// </summary>
		internal void CheckGanttModelReference() {
			string expression = GanttModel;
			GanttTable control = this.Component as GanttTable;
			IGanttModel model = ((expression != null) && (expression.Length != 0)) ? (this.Component.Site.Container.Components[expression] as IGanttModel) : null;
			bool hasSitedModel = (control.GanttModel is IComponent) && ((IComponent)control.GanttModel).Site != null;
			if(hasSitedModel || model != null) {
				if(control.GanttModel != model) {
					// Handlers are removed only from a sited model, since that is the case in
					// which this method attached them.
					if(hasSitedModel) {
						control.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(GanttModel_ActivitiesChanged);
						control.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(GanttModel_ReservationsChanged);
						control.GanttModel.ConstraintsChanged -= new ConstraintsChangeEventHandler(GanttModel_ConstraintsChanged);
						control.GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(GanttModel_ResourcesChanged);
					}
					control.GanttModel = model;
					if(model != null) {
						control.GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(GanttModel_ActivitiesChanged);
						control.GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(GanttModel_ReservationsChanged);
						control.GanttModel.ConstraintsChanged += new ConstraintsChangeEventHandler(GanttModel_ConstraintsChanged);
						control.GanttModel.ResourcesChanged += new ResourcesChangeEventHandler(GanttModel_ResourcesChanged);
					}
				}
			}
		}
		/// <summary>
		/// All four model handlers just refresh the design view and ignore the event data.
		/// </summary>
		private void GanttModel_ActivitiesChanged(object sender,ActivitiesChangeEventArgs e) {
			UpdateDesignTimeHtml();
		}
		private void GanttModel_ConstraintsChanged(object sender,ConstraintsChangeEventArgs e) {
			UpdateDesignTimeHtml();
		}
		private void GanttModel_ReservationsChanged(object sender,ReservationsChangeEventArgs e) {
			UpdateDesignTimeHtml();
		}
		private void GanttModel_ResourcesChanged(object sender,ResourcesChangeEventArgs e) {
			UpdateDesignTimeHtml();
		}
		public override string GetDesignTimeHtml() {
			CheckGanttModelReference();
			return base.GetDesignTimeHtml();
		}
		public override void Initialize(IComponent component) {
			base.Initialize(component);
			CheckGanttModelReference();
		}
		public override void OnComponentChanged(object sender,ComponentChangedEventArgs e) {
			if((e.Member!=null)&&e.Member.Name.Equals("GanttModel"))
				OnGanttModelChanged();
			base.OnComponentChanged(sender,e);
		}
		internal void OnGanttModelChanged() {
			CheckGanttModelReference();
		}
		/// <summary>
		/// Appends the GanttModelConverter to the original attributes and retypes the property as a
		/// string on this designer type. The grid then edits the binding expression, not the model
		/// object.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties(properties);
			PropertyDescriptor prop = (PropertyDescriptor)properties["GanttModel"];
			if(prop!=null) {
				AttributeCollection attrs = prop.Attributes;
				Attribute[] oldAttrs = new Attribute[attrs.Count+1];
				attrs.CopyTo(oldAttrs,0);
				oldAttrs[attrs.Count] = new TypeConverterAttribute(typeof(GanttModelConverter));
				prop = TypeDescriptor.CreateProperty(GetType(),"GanttModel",typeof(string),oldAttrs);
				properties["GanttModel"] = prop;
			}
		}
		/// <summary>
		/// Returns the GanttModel binding expression, or an empty string when the property is
		/// unbound.
		/// </summary>
		public string GanttModel {
			get {
				DataBinding binding = DataBindings["GanttModel"];
				if(binding!=null)
					return binding.Expression;
				else
					return string.Empty;
			}
			// Null or empty removes the binding; otherwise the existing binding is reused or a new
			// one is created. The model is re-resolved before bindings-changed is raised.
			set {
				if((value==null)||(value.Length==0))
					DataBindings.Remove("GanttModel");
				else {
					DataBinding binding = DataBindings["GanttModel"];
					if(binding==null)
						binding = new DataBinding("GanttModel",typeof(IGanttModel),value);
					else
						binding.Expression = value;
					DataBindings.Add(binding);
				}
				OnGanttModelChanged();
				OnBindingsCollectionChanged("GanttModel");
			}
		}
	}
}
