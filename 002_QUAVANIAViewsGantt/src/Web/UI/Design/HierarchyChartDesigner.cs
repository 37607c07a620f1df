/*
 * Supplies design-time behavior for a HierarchyChart on a web form. The chart's GanttModel and
 * TimeLine references are stored as data-binding expressions that name sibling components.
 * CheckGanttModelReference and CheckTimeLineReference resolve those names through the site's
 * container and assign the found objects to the chart. Resolution runs at Initialize, before each
 * GetDesignTimeHtml, and after either reference changes through OnComponentChanged or this
 * designer's setters. While a model is attached, the designer listens to its four change events
 * and to the chart's TimeLineChanged, and redraws through UpdateDesignTimeHtml. Dispose detaches
 * those handlers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class HierarchyChartDesigner : ControlDesigner
    {
        /// <summary>
        /// Built on the first read of ActionLists and reused afterwards, so the designer keeps a
        /// single HierarchyChartActionList.
        /// </summary>
        private DesignerActionListCollection actionLists;

        public HierarchyChartDesigner()
        {
            // Defers design-time HTML until the host has finished loading, which keeps the
            // container lookups in GetDesignTimeHtml from running against a half-loaded page.
            base.SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);
        }

        /// <summary>
        /// Looks up the GanttModel binding expression as a component name in the site's container
        /// and assigns the result to the chart. The four change-event handlers move from the old
        /// model to the new one. A missing name, or a name whose component is not an IGanttModel,
        /// yields null. A null result replaces the model only when the current model is a sited
        /// component, so a model assigned without a site is left in place.
        /// </summary>
        internal void CheckGanttModelReference()
        {
            string expression = GanttModel;
            HierarchyChart chart = Component as HierarchyChart;

            IGanttModel newGanttModel = (expression == null || expression.Length == 0) ? null : Component.Site.Container.Components[expression] as IGanttModel;
            // True when the current model is not an IComponent or has no Site; handlers are
            // removed from the old model only in the opposite case.
            bool modelDesignTimeInitialized = (!(chart.GanttModel is IComponent) || (((IComponent)chart.GanttModel).Site) == null);

            // Example: the expression names a model "Model1" in the container and the chart has no
            // model yet. The flag is true, because null is not an IComponent, but the lookup
            // succeeds, so Model1 is assigned and subscribed.
            if (!modelDesignTimeInitialized || newGanttModel != null)
            {
                // Re-assigning the same model is skipped, which keeps the handlers from being
                // subscribed twice.
                if (chart.GanttModel != newGanttModel)
                {
                    if (!modelDesignTimeInitialized)
                    {
                        chart.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.GanttModel_ActivitiesChanged);
                        chart.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(this.GanttModel_ReservationsChanged);
                        chart.GanttModel.ConstraintsChanged -= new ConstraintsChangeEventHandler(this.GanttModel_ConstraintsChanged);
                        chart.GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(this.GanttModel_ResourcesChanged);
                    }
                    chart.GanttModel = newGanttModel;
                    if (newGanttModel != null)
                    {
                        chart.GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(this.GanttModel_ActivitiesChanged);
                        chart.GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(this.GanttModel_ReservationsChanged);
                        chart.GanttModel.ConstraintsChanged += new ConstraintsChangeEventHandler(this.GanttModel_ConstraintsChanged);
                        chart.GanttModel.ResourcesChanged += new ResourcesChangeEventHandler(this.GanttModel_ResourcesChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the TimeLine binding expression the same way and assigns the result to the
        /// chart. A null result is applied only when ShouldSerializeFirstVisibleTime returns false;
        /// otherwise an empty or unmatched expression leaves the current timeline alone. No event
        /// wiring happens here, because the designer listens to the chart's own TimeLineChanged
        /// instead.
        /// </summary>
        internal void CheckTimeLineReference()
        {
            string expression = TimeLine;
            HierarchyChart chart = Component as HierarchyChart;

            ITimeLine newTimeLine = (expression == null || expression.Length == 0) ? null : Component.Site.Container.Components[expression] as ITimeLine;

            if (!chart.ShouldSerializeFirstVisibleTime() || newTimeLine != null)
            {
                if (chart.TimeLine != newTimeLine)
                {
                    chart.TimeLine = newTimeLine;
                }
            }
        }

        /// <summary>
        /// Detaches the chart and model handlers added in Initialize and CheckGanttModelReference,
        /// so a chart or model that outlives this designer no longer calls back into it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HierarchyChart chart = Component as HierarchyChart;
                chart.TimeLineChanged -= new TimeLineChangeEventHandler(this.TimeLine_TimeLineChanged);
                if (chart.GanttModel != null)
                {
                    chart.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.GanttModel_ActivitiesChanged);
                    chart.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(this.GanttModel_ReservationsChanged);
                    chart.GanttModel.ConstraintsChanged -= new ConstraintsChangeEventHandler(this.GanttModel_ConstraintsChanged);
                    chart.GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(this.GanttModel_ResourcesChanged);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Any change to the attached model's activities, constraints, reservations or resources
        /// re-renders the design surface; the event arguments are not read.
        /// </summary>
        private void GanttModel_ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
        {
            UpdateDesignTimeHtml();
        }

        private void GanttModel_ConstraintsChanged(object sender, ConstraintsChangeEventArgs e)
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
        /// Re-resolves both references before rendering, so the preview follows renamed or removed
        /// components even when no change notification reached this designer.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            CheckGanttModelReference();
            CheckTimeLineReference();

            return base.GetDesignTimeHtml();
        }

        /// <summary>
        /// Builds the control's inner markup from five collection properties, written in a fixed
        /// order through PropertyDescriptorUtil.WriteCollection into an HtmlTextWriter over an
        /// in-memory StringWriter. The returned text is the content the designer persists between
        /// the control's tags.
        /// </summary>
        public override string GetPersistenceContent()
        {
            HierarchyChart chart = Component as HierarchyChart;
            System.IO.StringWriter writer = new System.IO.StringWriter();
            HtmlTextWriter hWriter = new HtmlTextWriter(writer);

            PropertyDescriptorUtil.WriteCollection(hWriter, chart, "TableColumns");
            PropertyDescriptorUtil.WriteCollection(hWriter, chart, "TimeScaleRows");
            PropertyDescriptorUtil.WriteCollection(hWriter, chart, "ActivityBarStyles");
            PropertyDescriptorUtil.WriteCollection(hWriter, chart, "TimeGrids");
            PropertyDescriptorUtil.WriteCollection(hWriter, chart, "DateIndicators");

            return writer.ToString();
        }

        /// <summary>
        /// The base call must come first because it sets Component and its site, which the
        /// reference checks below read.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            HierarchyChart ganttControl = component as HierarchyChart;
            // If the inner control is still between BeginInit and EndInit, it is ended here so
            // that it leaves the initializing state before the references are assigned.
            if (ganttControl.InnerControl.IsInitializing)
            {
                ganttControl.InnerControl.EndInit();
            }
            // References are resolved before the TimeLineChanged handler is attached on the next
            // line; Dispose releases that handler again.
            CheckGanttModelReference();
            CheckTimeLineReference();
            ((HierarchyChart)component).TimeLineChanged += new TimeLineChangeEventHandler(this.TimeLine_TimeLineChanged);
        }

        /// <summary>
        /// Routes changes to the two reference properties, such as property-grid edits or undo,
        /// back into the resolution logic. Every change, matching or not, still reaches the base
        /// handler.
        /// </summary>
        public override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Member != null)
            {
                string memberName = e.Member.Name;
                if (memberName.Equals("GanttModel"))
                {
                    OnGanttModelChanged();
                }
                else if (memberName.Equals("TimeLine"))
                {
                    OnTimeLineChanged();
                }
            }
            base.OnComponentChanged(sender, e);
        }

        internal void OnGanttModelChanged()
        {
            CheckGanttModelReference();
        }

        internal void OnTimeLineChanged()
        {
            CheckTimeLineReference();
        }

        /// <summary>
        /// Replaces chart property descriptors with descriptors declared on this designer type, so
        /// the property grid reads and writes the designer's properties of the same name.
        /// GanttModel and TimeLine become string properties that hold the binding expression, each
        /// with a TypeConverterAttribute appended after its original attributes. The collection
        /// properties keep their attributes and types, but their ShouldSerialize and Reset methods
        /// are now found on this designer.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            PropertyDescriptor property = (PropertyDescriptor)properties["GanttModel"];
            if (property != null)
            {
                // Example: a property with 3 attributes gives an array of 4, whose index 3 holds
                // the GanttModelConverter attribute.
                Attribute[] oldAttributes = new Attribute[property.Attributes.Count];
                property.Attributes.CopyTo(oldAttributes, 0);
                Attribute[] attributes = new Attribute[property.Attributes.Count + 1];
                oldAttributes.CopyTo(attributes, 0);
                attributes[property.Attributes.Count] = new TypeConverterAttribute(typeof(QUAVANIA.Views.Gantt.Web.UI.Design.GanttModelConverter));
                property = TypeDescriptor.CreateProperty(this.GetType(), "GanttModel", typeof(string), attributes);
                properties["GanttModel"] = property;
            }
            property = (PropertyDescriptor)properties["TimeLine"];
            if (property != null)
            {
                Attribute[] attributes2 = new Attribute[property.Attributes.Count + 1];
                property.Attributes.CopyTo(attributes2, 0);
                attributes2[property.Attributes.Count] = new TypeConverterAttribute(typeof(QUAVANIA.Views.Gantt.Web.UI.Design.TimeLineConverter));
                property = TypeDescriptor.CreateProperty(this.GetType(), "TimeLine", typeof(string), attributes2);
                properties["TimeLine"] = property;
            }
            property = (PropertyDescriptor)properties["ActivityBarStyles"];
            if (property != null)
            {
                Attribute[] attrNames = new Attribute[property.Attributes.Count];
                property.Attributes.CopyTo(attrNames, 0);
                property = TypeDescriptor.CreateProperty(this.GetType(), "ActivityBarStyles", typeof(ActivityBarStyleCollection), attrNames);
                properties["ActivityBarStyles"] = property;
            }
            property = (PropertyDescriptor)properties["TimeGrids"];
            if (property != null)
            {
                Attribute[] attrNames = new Attribute[property.Attributes.Count];
                property.Attributes.CopyTo(attrNames, 0);
                property = TypeDescriptor.CreateProperty(this.GetType(), "TimeGrids", typeof(TimeGridCollection), attrNames);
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

            property = (PropertyDescriptor)properties["TableColumns"];
            if (property != null)
            {
                Attribute[] attributes = new Attribute[property.Attributes.Count];
                property.Attributes.CopyTo(attributes, 0);
                property = TypeDescriptor.CreateProperty(this.GetType(), "TableColumns", typeof(TableColumnCollection), attributes);
                properties["TableColumns"] = property;
            }
        }

        /// <summary>
        /// These Reset methods are matched by name to the descriptors created in
        /// PreFilterProperties. Each delegates to the chart and then redraws so the surface shows
        /// the restored defaults.
        /// </summary>
        public void ResetActivityBarStyles()
        {
            ((HierarchyChart)Component).ResetActivityBarStyles();
            UpdateDesignTimeHtml();
        }

        public void ResetDateIndicators()
        {
            ((HierarchyChart)Component).ResetDateIndicators();
            UpdateDesignTimeHtml();
        }

        public void ResetTableColumns()
        {
            ((HierarchyChart)Component).ResetTableColumns();
            UpdateDesignTimeHtml();
        }

        public void ResetTimeGrids()
        {
            ((HierarchyChart)Component).ResetTimeGrids();
            UpdateDesignTimeHtml();
        }

        /// <summary>
        /// Decides whether the collection is written to markup. The answer comes from the chart, so
        /// rerouting the descriptor does not change what is persisted.
        /// </summary>
        public bool ShouldSerializeActivityBarStyles()
        {
            return ((HierarchyChart)Component).ShouldSerializeActivityBarStyles();
        }

        public bool ShouldSerializeDateIndicators()
        {
            return ((HierarchyChart)Component).ShouldSerializeDateIndicators();
        }

        public bool ShouldSerializeTableColumns()
        {
            return ((HierarchyChart)Component).ShouldSerializeTableColumns();
        }

        public bool ShouldSerializeTimeGrids()
        {
            return ((HierarchyChart)Component).ShouldSerializeTimeGrids();
        }

        /// <summary>
        /// Subscribed in Initialize; any timeline change the chart reports re-renders the surface.
        /// </summary>
        private void TimeLine_TimeLineChanged(object sender, TimeLineChangeEventArgs e)
        {
            UpdateDesignTimeHtml();
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    actionLists.Add(new HierarchyChartActionList((HierarchyChart)Component, this));
                }
                return actionLists;
            }
        }

        /// <summary>
        /// Exposes the chart's collection on the designer so that the descriptor rerouted in
        /// PreFilterProperties has a getter to read.
        /// </summary>
        public ActivityBarStyleCollection ActivityBarStyles
        {
            get { return ((HierarchyChart)Component).ActivityBarStyles; }
        }

        public DateIndicatorCollection DateIndicators
        {
            get { return ((HierarchyChart)Component).DateIndicators; }
        }

        /// <summary>
        /// The value lives only in the control's DataBindings, not on the chart; the getter returns
        /// the binding's expression, or an empty string when there is no binding.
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
                // A null or empty value removes the binding, after which CheckGanttModelReference
                // detaches a sited model.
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
                    // Reached from both branches, after either creating a binding typed as
                    // IGanttModel or editing the expression of the existing one.
                    DataBindings.Add(binding);
                }
                // Resolution runs before the bindings-changed notification, so the chart already
                // holds the new model when listeners react.
                OnGanttModelChanged();
                base.OnBindingsCollectionChanged("GanttModel");
            }
        }

        public TableColumnCollection TableColumns
        {
            get { return ((HierarchyChart)Component).TableColumns; }
        }

        public TimeGridCollection TimeGrids
        {
            get { return ((HierarchyChart)Component).TimeGrids; }
        }

        /// <summary>
        /// Backed by the "TimeLine" DataBinding expression, with an empty string when unbound.
        /// </summary>
        public string TimeLine
        {
            get
            {
                DataBinding binding = DataBindings["TimeLine"];
                if (binding != null)
                {
                    return binding.Expression;
                }
                return string.Empty;
            }
            set
            {
                // Remembered so the setter can roll back if resolving the reference or the
                // notification throws.
                string currentValue = TimeLine;
                if ((value == null) || (value.Length == 0))
                {
                    DataBindings.Remove("TimeLine");
                }
                else
                {
                    DataBinding binding = DataBindings["TimeLine"];
                    if (binding == null)
                    {
                        binding = new DataBinding("TimeLine", typeof(ITimeLine), value);
                    }
                    else
                    {
                        binding.Expression = value;
                    }
                    DataBindings.Add(binding);
                }
                try
                {
                    OnTimeLineChanged();
                    base.OnBindingsCollectionChanged("TimeLine");
                }
                catch (Exception)
                {
                    // Rolls back by running this setter again with the previous expression, which
                    // also re-resolves the old timeline, then rethrows the original exception.
                    TimeLine = currentValue;
                    throw;
                }
            }
        }
    }
}
