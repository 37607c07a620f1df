/*
 * Gives a LoadChart its design-time behavior on a web form, building on TimeControlDesigner. The
 * chart's GanttModel is kept as a data-binding expression that names a sibling component.
 * CheckGanttModelReference looks that name up in the site's container, assigns the model to the
 * chart and moves handlers for three model change events onto it; each handler re-renders the
 * design surface. The lookup runs at Initialize, before each GetDesignTimeHtml and when GanttModel
 * changes. PreFilterProperties reroutes GanttModel, TimeGrids and DateIndicators to this designer,
 * whose Reset and ShouldSerialize methods defer to the chart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class LoadChartDesigner : TimeControlDesigner
    {
        /// <summary>
        /// Follows the same resolution steps as HierarchyChartDesigner but leaves out constraint
        /// events. A null lookup result replaces the model only when the current model is a sited
        /// component. Example: the expression is empty and the chart's model was assigned without a
        /// site. The flag is then true and the lookup yields null, so the method returns with no
        /// change.
        /// </summary>
        internal void CheckGanttModelReference()
        {
            string expression = GanttModel;
            LoadChart chart = Component as LoadChart;

            IGanttModel newGanttModel = (expression == null || expression.Length == 0) ? null : Component.Site.Container.Components[expression] as IGanttModel;
            // True when the current model is not an IComponent or has no Site; handlers are
            // removed from the old model only when this is false.
            bool modelDesignTimeInitialized = (!(chart.GanttModel is IComponent) || (((IComponent)chart.GanttModel).Site) == null);

            if (!modelDesignTimeInitialized || newGanttModel != null)
            {
                // Skipping an unchanged model keeps the handlers from being added twice.
                if (chart.GanttModel != newGanttModel)
                {
                    if (!modelDesignTimeInitialized)
                    {
                        chart.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.GanttModel_ActivitiesChanged);
                        chart.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(this.GanttModel_ReservationsChanged);
                        chart.GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(this.GanttModel_ResourcesChanged);
                    }
                    chart.GanttModel = newGanttModel;
                    if (newGanttModel != null)
                    {
                        chart.GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(this.GanttModel_ActivitiesChanged);
                        chart.GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(this.GanttModel_ReservationsChanged);
                        chart.GanttModel.ResourcesChanged += new ResourcesChangeEventHandler(this.GanttModel_ResourcesChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Each model change event only re-renders; the arguments are not read.
        /// </summary>
        private void GanttModel_ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
        {
            UpdateDesignTimeHtml();
        }

        private void GanttModel_ReservationsChanged(object sender, ReservationsChangeEventArgs e)
        {
            UpdateDesignTimeHtml();
        }

        private void GanttModel_ResourcesChanged(object sender, ResourcesChangeEventArgs e)
        {
            UpdateDesignTimeHtml();
        }

        /// <summary>
        /// Re-resolves the reference first so the preview follows renamed or deleted components.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            CheckGanttModelReference();
            return base.GetDesignTimeHtml();
        }

        /// <summary>
        /// Persists only the TimeGrids and DateIndicators collections as inner markup, in that
        /// order.
        /// </summary>
        public override string GetPersistenceContent()
        {
            LoadChart chart = Component as LoadChart;
            System.IO.StringWriter writer = new System.IO.StringWriter();
            HtmlTextWriter hWriter = new HtmlTextWriter(writer);

            PropertyDescriptorUtil.WriteCollection(hWriter, chart, "TimeGrids");
            PropertyDescriptorUtil.WriteCollection(hWriter, chart, "DateIndicators");

            return writer.ToString();
        }

        /// <summary>
        /// Base initialization sets Component and its site, which the container lookup needs.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            CheckGanttModelReference();
        }

        /// <summary>
        /// Only a change to the GanttModel member triggers re-resolution; the base handler is
        /// called in every case.
        /// </summary>
        public override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if ((e.Member != null) && e.Member.Name.Equals("GanttModel"))
            {
                OnGanttModelChanged();
            }
            base.OnComponentChanged(sender, e);
        }

        internal void OnGanttModelChanged()
        {
            CheckGanttModelReference();
        }

        /// <summary>
        /// Turns GanttModel into a string property on this designer that carries the binding
        /// expression, with a GanttModelConverter appended. The two collections keep their
        /// attributes but are now looked up on this designer, so the Reset and ShouldSerialize
        /// methods here take effect.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            PropertyDescriptor property = (PropertyDescriptor)properties["GanttModel"];
            if (property != null)
            {
                Attribute[] oldAttributes = new Attribute[property.Attributes.Count];
                property.Attributes.CopyTo(oldAttributes, 0);
                Attribute[] attributes = new Attribute[property.Attributes.Count + 1];
                oldAttributes.CopyTo(attributes, 0);
                attributes[property.Attributes.Count] = new TypeConverterAttribute(typeof(QUAVANIA.Views.Gantt.Web.UI.Design.GanttModelConverter));
                property = TypeDescriptor.CreateProperty(this.GetType(), "GanttModel", typeof(string), attributes);
                properties["GanttModel"] = property;
            }
            property = (PropertyDescriptor)properties["TimeGrids"];
            if (property != null)
            {
                Attribute[] attributes = new Attribute[property.Attributes.Count];
                property.Attributes.CopyTo(attributes, 0);
                property = TypeDescriptor.CreateProperty(this.GetType(), "TimeGrids", typeof(TimeGridCollection), attributes);
                properties["TimeGrids"] = property;
            }
            property = (PropertyDescriptor)properties["DateIndicators"];
            if (property != null)
            {
                Attribute[] attributes = new Attribute[property.Attributes.Count];
                property.Attributes.CopyTo(attributes, 0);
                property = TypeDescriptor.CreateProperty(this.GetType(), "DateIndicators", typeof(DateIndicatorCollection), attributes);
                properties["DateIndicators"] = property;
            }
        }

        /// <summary>
        /// Resets on the chart, then redraws to show the defaults.
        /// </summary>
        public void ResetDateIndicators()
        {
            ((LoadChart)Component).ResetDateIndicators();
            UpdateDesignTimeHtml();
        }

        public void ResetTimeGrids()
        {
            ((LoadChart)Component).ResetTimeGrids();
            UpdateDesignTimeHtml();
        }

        /// <summary>
        /// The persistence decision still comes from the chart.
        /// </summary>
        public bool ShouldSerializeDateIndicators()
        {
            return ((LoadChart)Component).ShouldSerializeDateIndicators();
        }

        public bool ShouldSerializeTimeGrids()
        {
            return ((LoadChart)Component).ShouldSerializeTimeGrids();
        }

        public DateIndicatorCollection DateIndicators
        {
            get { return ((LoadChart)Component).DateIndicators; }
        }

        /// <summary>
        /// Stored as the control's DataBinding expression; the getter returns an empty string when
        /// unbound.
        /// </summary>
        public string GanttModel
        {
            get
            {
                DataBinding binding = DataBindings["GanttModel"];
                if (binding != null)
                {
                    return binding.Expression;
                }
                return string.Empty;
            }
            set
            {
                // An empty value removes the binding, so the next resolution can detach a sited
                // model.
                if ((value == null) || (value.Length == 0))
                {
                    DataBindings.Remove("GanttModel");
                }
                else
                {
                    DataBinding binding = DataBindings["GanttModel"];
                    if (binding == null)
                    {
                        binding = new DataBinding("GanttModel", typeof(IGanttModel), value);
                    }
                    else
                    {
                        binding.Expression = value;
                    }
                    DataBindings.Add(binding);
                }
                // Resolves before notifying, so the chart already holds the new model when
                // listeners see the bindings change.
                OnGanttModelChanged();
                base.OnBindingsCollectionChanged("GanttModel");
            }
        }

        public TimeGridCollection TimeGrids
        {
            get { return ((LoadChart)Component).TimeGrids; }
        }
    }
}
