/*
 * Abstract Gantt data model that holds activities, resources, constraints between activities, and
 * reservations linking an activity to a resource. It also keeps flat ID lookup tables for
 * activities and resources. Each kind of edit passes through a pair of protected methods.
 * On...Changing raises the public, cancellable event and then validates, throwing on bad input.
 * On...Changed updates the ID tables, in-model flags and back-references, cascades deletions, and
 * then raises the public Changed event. BeginUpdate and EndUpdate nest a counter that holds back
 * public events. Cycle checks can overlay proposed links, parents and children, so a change is
 * validated before it is committed.
 */
namespace QUAVANIA.Views.Gantt.Data {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing.Design;
    using QUAVANIA.Views.Internal.Collections;

    /// <summary>
    /// The raw data model for a Gantt chart.
    /// </summary>
    public abstract class BaseGanttModel : MarshalByValueComponent, IGanttModel, ISupportInitialize, IPropertyDescriptorProvider {
        /// <summary>
        /// Flat lookup from ID string to activity, covering activities at every nesting depth.
        /// OnActivitiesAdded fills it, OnActivitiesDeleted empties it, OnActivityIDChanged rekeys
        /// it, and FindActivity reads it.
        /// </summary>
        private readonly Hashtable _activityIDs = new Hashtable();
        private BaseActivityCollection _activities;
        private string _activityPrefix = "A";
        private CustomPropertyDescriptorCollection _activityProperties;
        private CustomPropertyDescriptorCollection _constraintProperties;
        private BaseConstraintCollection _constraints;
        private bool _ensureValidConstraints = true;
        /// <summary>
        /// Counter behind generated activity IDs. It only grows, so a number is never handed out
        /// twice, even after the activity that held it is removed.
        /// </summary>
        private long _nextActivityID;
        /// <summary>
        /// Counter behind generated resource IDs, with the same only-growing rule as the activity
        /// counter.
        /// </summary>
        private long _nextResourceID;
        private CustomPropertyDescriptorCollection _reservationProperties;
        private BaseReservationCollection _reservations;
        /// <summary>
        /// Flat lookup from ID string to resource at any depth, maintained by the resource add,
        /// delete and rekey paths and read by FindResource.
        /// </summary>
        private readonly Hashtable _resourceIDs = new Hashtable();
        private CustomPropertyDescriptorCollection _resourceProperties;
        private BaseResourceCollection _resources;
        private string _resourcePrefix = "R";
        /// <summary>
        /// Nesting depth of BeginUpdate calls. While it is nonzero the public events are held back,
        /// but the internal bookkeeping in the On...Changed methods still runs.
        /// </summary>
        private int _updating;
        public bool SortResourses = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseGanttModel"/> class.
        /// </summary>
        protected BaseGanttModel() {
            // Each collection is built with a reference to this model. Each custom property list
            // is subscribed here, so adding or removing a custom property raises the matching
            // Changed event.
            _activities = new BaseActivityCollection(this);
            _activityProperties = new CustomPropertyDescriptorCollection(typeof(BaseActivity));
            _activityProperties.CollectionChanged += this.ActivityPropertyChanged;

            _resources = new BaseResourceCollection(this);
            _resourceProperties = new CustomPropertyDescriptorCollection(typeof(BaseResource));
            _resourceProperties.CollectionChanged += this.ResourcePropertyChanged;

            _constraints = new BaseConstraintCollection(this);
            _constraintProperties = new CustomPropertyDescriptorCollection(typeof(BaseConstraint));
            _constraintProperties.CollectionChanged += this.ConstraintPropertyChanged;

            _reservations = new BaseReservationCollection(this);
            _reservationProperties = new CustomPropertyDescriptorCollection(typeof(BaseReservation));
            _reservationProperties.CollectionChanged += this.ReservationPropertyChanged;
        }

        /// <summary>
        /// Occurs when activities have changed in the Gantt model.
        /// </summary>
        [Description("Occurs when activities have changed in the Gantt model.")]
        [Category("Activities")]
        public event ActivitiesChangeEventHandler ActivitiesChanged;

        /// <summary>
        /// Occurs when activities are changing in the Gantt model.
        /// </summary>
        [Category("Activities")]
        [Description("Occurs when activities are changing in the Gantt model.")]
        public event ActivitiesChangeEventHandler ActivitiesChanging;

        /// <summary>
        /// Occurs when constraints have changed in the Gantt model.
        /// </summary>
        [Category("Constraints")]
        [Description("Occurs when constraints have changed in the Gantt model.")]
        public event ConstraintsChangeEventHandler ConstraintsChanged;

        /// <summary>
        /// Occurs when constraints are changing in the Gantt model.
        /// </summary>
        [Description("Occurs when constraints are changing in the Gantt model.")]
        [Category("Constraints")]
        public event ConstraintsChangeEventHandler ConstraintsChanging;

        /// <summary>
        /// Occurs when reservations have changed in the Gantt model.
        /// </summary>
        [Category("Reservations")]
        [Description("Occurs when reservations have changed in the Gantt model.")]
        public event ReservationsChangeEventHandler ReservationsChanged;

        /// <summary>
        /// Occurs when reservations are changing in the Gantt model.
        /// </summary>
        [Category("Reservations")]
        [Description("Occurs when reservations are changing in the Gantt model.")]
        public event ReservationsChangeEventHandler ReservationsChanging;

        /// <summary>
        /// Occurs when resources have changed in the Gantt model.
        /// </summary>
        [Category("Resources")]
        [Description("Occurs when resources have changed in the Gantt model.")]
        public event ResourcesChangeEventHandler ResourcesChanged;

        /// <summary>
        /// Occurs when resources are changing in the Gantt model.
        /// </summary>
        [Category("Resources")]
        [Description("Occurs when resources are changing in the Gantt model.")]
        public event ResourcesChangeEventHandler ResourcesChanging;

        /// <summary>
        /// A change to the custom activity property list is reported as a generic activities change
        /// with a fresh argument object. It goes through OnActivitiesChanged, so it is also held
        /// back during an update.
        /// </summary>
        private void ActivityPropertyChanged(object sender, EventArgs e) {
            this.OnActivitiesChanged(new ActivitiesChangeEventArgs());
        }

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        public virtual void BeginInit() {
            // Initialization is treated as one update batch, so setup code placed between
            // BeginInit and EndInit produces no public events until EndInit.
            this.BeginUpdate();
        }

        /// <summary>
        /// Begins the update.
        /// </summary>
        public virtual void BeginUpdate() {
            // Calls nest. Every BeginUpdate needs its own EndUpdate before public events flow
            // again; for example, two Begins followed by one End still leave the model updating.
            _updating++;
        }

        private void CheckCyclicConstraints() {
            // Both sets are shared across all starting constraints. An activity fully explored
            // from one constraint is therefore skipped when reached again from the next, so the
            // sweep walks each activity once.
            HashSet currentPath = new HashSet();
            HashSet alreadyVisited = new HashSet();
            foreach (IConstraint constraint in _constraints) {
                // Starting from every constraint's source reaches every activity that has an
                // outgoing constraint, which covers every edge in the graph.
                CheckCyclicConstraints(constraint.FromActivity, null, null, null, currentPath, alreadyVisited);
            }
        }

        /// <summary>
        /// Checks only what is reachable from one activity, with pending links overlaid and fresh
        /// visit sets.
        /// </summary>
        private void CheckCyclicConstraints(IActivity activity, Hashtable newLinks) {
            CheckCyclicConstraints(activity, newLinks, null, null, new HashSet(), new HashSet());
        }

        /// <summary>
        /// Entry used when an activity's parent or children are about to change. newParents gives
        /// the proposed parent per activity and newChildren the proposed child list per parent;
        /// both take precedence over the current tree during the walk.
        /// </summary>
        internal static void CheckCyclicConstraints(IActivity activity, Hashtable newLinks, Hashtable newParents,
            Hashtable newChildren) {
            CheckCyclicConstraints(activity, newLinks, newParents, newChildren, new HashSet(), new HashSet());
        }

        /// <summary>
        /// Depth-first search over the constraint graph. currentPath holds activities on the
        /// current descent and alreadyVisited holds activities whose whole reachable set was shown
        /// to be free of cycles. The optional maps overlay uncommitted links, parents and children;
        /// a null map means the real model is used.
        /// </summary>
        private static void CheckCyclicConstraints(IActivity activity, Hashtable newLinks, Hashtable newParents,
            Hashtable newChildren, HashSet currentPath, HashSet alreadyVisited) {
            // A finished activity reaches no cycle, so it is not explored again.
            if (alreadyVisited.Contains(activity)) {
                return;
            }
            // Meeting an activity already on the current descent means the path has come back to
            // itself. For example, with A->B and B->A, the walk from A puts A on the path, moves
            // to B, finds A again and throws.
            if (currentPath.Contains(activity)) {
                throw new BadConstraintPathException("Cyclic constraint detected !");
            }
            currentPath.Add(activity);
            // An activity with children, real or proposed, is not followed through its own
            // constraints here. Its children are visited instead, and each leaf picks up the
            // summary's constraints in the branch below.
            ICollection children = GetChildActivities(activity, newChildren);
            if (children.Count != 0) {
                foreach (IActivity child in children) {
                    CheckCyclicConstraints(child, newLinks, newParents, newChildren, currentPath, alreadyVisited);
                }
            }
            else {
                // For a leaf, successors are gathered from the leaf itself and from each of its
                // ancestors. A constraint leaving a summary activity therefore counts as leaving
                // every leaf under it.
                HashSet parents = new HashSet();
                HashSet items = new HashSet();
                IActivity currentParent = activity;
                while (currentParent != null) {
                    foreach (IConstraint constraint in currentParent.FromConstraints) {
                        items.Add(constraint.ToActivity);
                    }
                    // newLinks adds targets of constraints that are being validated but are not
                    // yet committed, keyed by their source activity.
                    if (newLinks != null) {
                        ICollection arrayList = newLinks[currentParent] as ICollection;
                        if (arrayList != null) {
                            foreach (IActivity activity2 in arrayList) {
                                items.Add(activity2);
                            }
                        }
                    }
                    // A proposed parent from newParents replaces the real parent when the activity
                    // has an entry there, even if that entry is null.
                    currentParent = GetParentActivity(currentParent, newParents);
                    // A repeated ancestor means the proposed parent chain loops, and this is
                    // reported as a cycle as well. The chain ends by adding null once; the loop
                    // stops right after, so that entry cannot repeat.
                    if (parents.Contains(currentParent)) {
                        throw new BadConstraintPathException("Cyclic constraint detected !");
                    }
                    parents.Add(currentParent);
                }
                foreach (IActivity activity3 in items) {
                    CheckCyclicConstraints(activity3, newLinks, newParents, newChildren, currentPath, alreadyVisited);
                }
            }
            // Marking the activity finished and popping it from the path happen only when nothing
            // was thrown; after a throw the sets are abandoned along with the walk.
            alreadyVisited.Add(activity);
            currentPath.Remove(activity);
        }

        private void CheckDuplicateReservations() {
            foreach (IReservation reservation in _reservations) {
                IActivity activity = reservation.Activity;
                IResource resource = reservation.Resource;
                foreach (IReservation reservation2 in activity.Reservations) {
                    if (reservation2.Resource.ID == resource.ID) {
                        throw new InvalidOperationException("The same reservation is located twice in the model !");
                    }
                }
            }
        }

        /// <summary>
        /// A change to the custom constraint property list is reported as a generic constraints
        /// change through OnConstraintsChanged.
        /// </summary>
        private void ConstraintPropertyChanged(object sender, EventArgs e) {
            this.OnConstraintsChanged(new ConstraintsChangeEventArgs());
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        public virtual void EndInit() {
            // Closes the batch opened by BeginInit, releasing the held-back events if it was the
            // outermost level.
            this.EndUpdate();
        }

        /// <summary>
        /// Ends the update.
        /// </summary>
        public virtual void EndUpdate() {
            // The guard ignores an EndUpdate without a matching BeginUpdate, so the counter never
            // goes negative.
            if (_updating > 0) {
                int num = --_updating;
                // Only the outermost EndUpdate signals. It raises four Changed events, one per
                // kind, each with a fresh argument object, so listeners get one notice per kind
                // after a batch instead of one per edit.
                if (num == 0) {
                    this.OnActivitiesChanged(new ActivitiesChangeEventArgs());
                    this.OnResourcesChanged(new ResourcesChangeEventArgs());
                    this.OnConstraintsChanged(new ConstraintsChangeEventArgs());
                    this.OnReservationsChanged(new ReservationsChangeEventArgs());
                }
            }
        }

        /// <summary>
        /// Finds an activity by its identifier.
        /// </summary>
        /// <param name="id">The identifier of the activity to find.</param>
        /// <returns>The activity with the specified identifier; or null if not found.</returns>
        public IActivity FindActivity(string id) {
            // Hashtable's indexer returns null for a missing key, which gives the null result. A
            // null id makes Hashtable throw ArgumentNullException.
            return (IActivity)_activityIDs[id];
        }

        /// <summary>
        /// Finds a constraint by the identifier of its source and destination activities.
        /// </summary>
        /// <param name="fromActivityID">The identifier of the source activity.</param>
        /// <param name="toActivityID">The identifier of the destination activity.</param>
        /// <returns>The constraint with the specified source and destination activities; or null if not found.</returns>
        public IConstraint FindConstraint(string fromActivityID, string toActivityID) {
            // Both IDs are resolved through the lookup table first, and either one being unknown
            // gives null.
            IActivity fromActivity = this.FindActivity(fromActivityID);
            if (fromActivity != null) {
                IActivity toActivity = this.FindActivity(toActivityID);
                if (toActivity == null) {
                    return null;
                }
                // The side with fewer constraints is scanned. For example, a source with 10
                // outgoing constraints and a target with 2 incoming ones leads to scanning the 2
                // incoming for the source; the first match is returned.
                if (fromActivity.FromConstraints.Count <= toActivity.ToConstraints.Count) {
                    foreach (IConstraint constraint in fromActivity.FromConstraints) {
                        if (constraint.ToActivity == toActivity) {
                            return constraint;
                        }
                    }
                }
                else {
                    foreach (IConstraint constraint2 in toActivity.ToConstraints) {
                        if (constraint2.FromActivity == fromActivity) {
                            return constraint2;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a reservation by the identifier of its activity and resource.
        /// </summary>
        /// <param name="activityID">The identifier of the activity.</param>
        /// <param name="resourceID">The identifier of the resource.</param>
        /// <returns>The reservation with the specified activity and resource; or null if not found.</returns>
        public IReservation FindReservation(string activityID, string resourceID) {
            // Both IDs are resolved first, and an unknown activity or resource gives null.
            IActivity activity = this.FindActivity(activityID);
            if (activity != null) {
                IResource resource = this.FindResource(resourceID);
                if (resource == null) {
                    return null;
                }
                // As in FindConstraint, the shorter reservation list is scanned and the first
                // match is returned. For example, an activity with 1 reservation against a
                // resource with 40 scans just 1 entry.
                if (activity.Reservations.Count <= resource.Reservations.Count) {
                    foreach (IReservation reservation in activity.Reservations) {
                        if (reservation.Resource == resource) {
                            return reservation;
                        }
                    }
                }
                else {
                    foreach (IReservation reservation2 in resource.Reservations) {
                        if (reservation2.Activity == activity) {
                            return reservation2;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a resource by its identifier.
        /// </summary>
        /// <param name="id">The identifier of the resource to find.</param>
        /// <returns>The resource with the specified identifier; or null if not found.</returns>
        public IResource FindResource(string id) {
            // Same lookup as FindActivity, over the resource table; a missing key gives null.
            return (IResource)_resourceIDs[id];
        }

        /// <summary>
        /// Returns the proposed child list for the activity when newChildren has an entry for it,
        /// otherwise the real children.
        /// </summary>
        private static ICollection GetChildActivities(IActivity activity, Hashtable newChildren) {
            if ((newChildren != null) && newChildren.Contains(activity)) {
                return (newChildren[activity] as ICollection);
            }
            return activity.ChildActivities;
        }

        /// <summary>
        /// Filters the custom descriptors for baseType by attrs. A descriptor lacking an attribute
        /// of a filter's type survives only if the filter attribute is its own type's default. A
        /// descriptor carrying such an attribute survives only if Match returns true.
        /// </summary>
        private ICollection GetCustomProperties(Type baseType, Attribute[] attrs) {
            ICollection collection = this.GetCustomPropertyDescriptorCollection(baseType);
            // With no filter the list is returned unchanged. An unrecognized baseType yields null.
            if ((collection != null) && (attrs != null)) {
                // Removals go to a copy because the source collection is being enumerated.
                ArrayList list = new ArrayList(collection);
                foreach (PropertyDescriptor descriptor in collection) {
                    foreach (Attribute attribute in attrs) {
                        Attribute attribute2 = descriptor.Attributes[attribute.GetType()];
                        if (attribute2 == null) {
                            if (!attribute.IsDefaultAttribute()) {
                                list.Remove(descriptor);
                            }
                        }
                        else if (!attribute.Match(attribute2)) {
                            list.Remove(descriptor);
                        }
                    }
                }
                // A new collection is built only when something was filtered out; otherwise the
                // original instance is returned.
                if (list.Count != collection.Count) {
                    collection = new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
                }
            }
            return collection;
        }

        /// <summary>
        /// The keys are the interface types, so callers pass IActivity, IResource, IConstraint or
        /// IReservation as baseType rather than a concrete class; any other type yields null.
        /// </summary>
        private CustomPropertyDescriptorCollection GetCustomPropertyDescriptorCollection(Type baseType) {
            if (baseType == typeof(IActivity)) {
                return _activityProperties;
            }
            if (baseType == typeof(IResource)) {
                return _resourceProperties;
            }
            if (baseType == typeof(IConstraint)) {
                return _constraintProperties;
            }
            if (baseType == typeof(IReservation)) {
                return _reservationProperties;
            }
            return null;
        }

        /// <summary>
        /// Draws numbers until it finds an unregistered ID. For example, with prefix "A", counter 0
        /// and "A0" already added by the user, "A0" is tried and taken, "A1" is free and returned,
        /// and the counter ends at 2.
        /// </summary>
        private string GetNextAvailableActivityID() {
            string id;
            do {
                id = NextActivityID();
            }
            while (FindActivity(id) != null);
            return id;
        }

        /// <summary>
        /// Same search as for activities, using the resource prefix, the resource counter and the
        /// resource table.
        /// </summary>
        private string GetNextAvailableResourceID() {
            string id;
            do {
                id = NextResourceID();
            }
            while (FindResource(id) != null);
            return id;
        }

        /// <summary>
        /// Returns the proposed parent when newParents has an entry for the activity; a null entry
        /// means the activity becomes top-level. Otherwise the real parent is returned.
        /// </summary>
        private static IActivity GetParentActivity(IActivity activity, Hashtable newParents) {
            if ((newParents != null) && newParents.Contains(activity)) {
                return (newParents[activity] as IActivity);
            }
            return activity.Parent;
        }

        /// <summary>
        /// Combines the properties reflected from the concrete type with the model-wide custom
        /// properties for baseType. Reflected properties come first and custom ones are appended.
        /// When there are no custom properties, the reflected collection is returned as is.
        /// </summary>
        PropertyDescriptorCollection IPropertyDescriptorProvider.GetProperties(Type baseType, Type type, Attribute[] attrs) {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(type, attrs);
            ICollection customProperties = this.GetCustomProperties(baseType, attrs);
            if ((customProperties != null) && (customProperties.Count > 0)) {
                PropertyDescriptor[] array = new PropertyDescriptor[properties.Count + customProperties.Count];
                properties.CopyTo(array, 0);
                customProperties.CopyTo(array, properties.Count);
                properties = new PropertyDescriptorCollection(array);
            }
            return properties;
        }

        /// <summary>
        /// Moves the specified activity and its children to the specified index in the specified activity.
        /// </summary>
        /// <param name="activity">The activity to move.</param>
        /// <param name="parent">The new parent of the activity; or null to set the top-level active as parent. </param>
        /// <param name="index">The zero-based index in the parent at which the activity should be inserted. </param>
        public void MoveActivity(IActivity activity, IActivity parent, int index) {
            // The cast requires a BaseActivity. Only activities already registered with the model
            // can be moved.
            if (!((BaseActivity)activity).IsInModel) {
                throw new ArgumentException("The activity must be added to the model before being moved");
            }
            IActivity parent2 = activity.Parent;
            // Top-level activities have no parent and live in the model's own collection.
            IActivityCollection activities = (parent2 != null) ? parent2.ChildActivities : _activities;
            int num = activities.IndexOf(activity);
            // With the same parent only the order changes, so the collection's Move handles it and
            // no cycle check is needed, because the tree does not change.
            if (parent2 == parent) {
                if (num != index) {
                    ((BaseActivityCollection)activities).Move(num, index);
                }
            }
            else {
                // A move to another parent is announced through OnActivitiesChanging first. There
                // a listener may cancel, and OnMovingActivities checks cycles against the proposed
                // tree and may throw BadConstraintPathException before anything is changed.
                ActivitiesChangeEventArgs e = new ActivitiesChangeEventArgs(activity, parent2, num, parent, index);
                this.OnActivitiesChanging(e);
                if (!e.Cancel) {
                    BaseActivityCollection list = (parent2 != null) ? (parent2.ChildActivities as BaseActivityCollection) : _activities;
                    BaseActivityCollection presentations = (parent != null) ? (parent.ChildActivities as BaseActivityCollection) : _activities;
                    if (list != null) {
                        // The lists and the parent link are edited directly, and the same argument
                        // object is then passed to OnActivitiesChanged. The activity therefore
                        // keeps its ID entry, constraints and reservations; a Remove action there
                        // would unregister the subtree and delete its constraints and
                        // reservations.
                        list.InnerList.Remove(activity);
                        (activity as BaseActivity).SetParent(null);
                    }
                    if (presentations != null) {
                        // index is a position in the new parent's list. For example, index 0 makes
                        // the activity the first child of its new parent, and a null parent
                        // targets the top-level list.
                        presentations.InnerList.Insert(index, activity);
                        (activity as BaseActivity).SetParent(parent as BaseActivity);
                    }
                    // The model-level event is raised after the tree is updated. Both the old and
                    // new parent activities are then told that their child lists changed.
                    this.OnActivitiesChanged(e);
                    if (parent2 != null) {
                        (parent2 as BaseActivity).OnActivityCollectionChanged();
                    }
                    if (parent != null) {
                        (parent as BaseActivity).OnActivityCollectionChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Moves the specified resource and its children to the specified index in the specified resource.
        /// </summary>
        /// <param name="resource">The resource to move.</param>
        /// <param name="parent">The new parent of the resource; or null to set the top-level active as parent. </param>
        /// <param name="index">The zero-based index in the parent at which the resource should be inserted. </param>
        public void MoveResource(IResource resource, IResource parent, int index) {
            // The cast requires a BaseResource. A resource cannot be moved under itself or under
            // one of its own descendants.
            if (!((BaseResource)resource).IsInModel) {
                throw new ArgumentException("The resource must be added to the model before being moved");
            }
            IResource parent2 = resource.Parent;
            IResourceCollection resources = (parent2 != null) ? parent2.ChildResources : _resources;
            // Top-level resources live in the model's own collection, mirroring the activity case.
            int num = resources.IndexOf(resource);
            // With the same parent only the order changes, which the collection's Move handles.
            if (parent2 == parent) {
                if (num != index) {
                    ((BaseResourceCollection)resources).Move(num, index);
                }
            }
            else {
                // The walk climbs from the proposed parent to the root. For example, moving R
                // under its grandchild G visits G, then G's parent, then R, and throws.
                for (IResource ancestor = parent; ancestor != null; ancestor = ancestor.Parent) {
                    if (ancestor == resource) {
                        throw new ArgumentException("The resource cannot be moved under itself or one of its descendants");
                    }
                }
                // OnResourcesChanging only lets listeners cancel here; no move-specific validation
                // runs for resources.
                ResourcesChangeEventArgs e = new ResourcesChangeEventArgs(resource, parent2, num, parent, index);
                this.OnResourcesChanging(e);
                if (!e.Cancel) {
                    BaseResourceCollection presentations = (parent2 != null) ? (parent2.ChildResources as BaseResourceCollection) : _resources;
                    BaseResourceCollection presentations2 = (parent != null) ? (parent.ChildResources as BaseResourceCollection) : _resources;
                    if (presentations != null) {
                        // The lists are edited directly, as for activities, so the resource keeps
                        // its ID entry and reservations.
                        presentations.InnerList.Remove(resource);
                        (resource as BaseResource).SetParent(null);
                    }
                    if (presentations2 != null) {
                        presentations2.InnerList.Insert(index, resource);
                        (resource as BaseResource).SetParent(parent as BaseResource);
                    }
                    // Only the model-level Changed event is raised; unlike MoveActivity, no
                    // per-parent notification follows.
                    this.OnResourcesChanged(e);
                }
            }
        }

        /// <summary>
        /// Creates a new Gantt activity.
        /// </summary>
        /// <returns>The newly created activity.</returns>
        public abstract IActivity NewActivity();

        /// <summary>
        /// Creates a new Gantt constraint.
        /// </summary>
        /// <param name="fromActivity">The source activity of the constraint.</param>
        /// <param name="toActivity">The destination activity of the constraint.</param>
        /// <param name="type">The kind of constraint.</param>
        /// <returns>The newly created constraint.</returns>
        public abstract IConstraint NewConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type);

        /// <summary>
        /// Creates a new Gantt reservation.
        /// </summary>
        /// <param name="activity">The activity to reserve.</param>
        /// <param name="resource">The resource for the reservation.</param>
        /// <returns>The newly created reservation.</returns>
        public abstract IReservation NewReservation(IActivity activity, IResource resource);

        /// <summary>
        /// Creates a new Gantt resource.
        /// </summary>
        /// <returns>The newly created resource.</returns>
        public abstract IResource NewResource();

        /// <summary>
        /// Post-increment means the number used is the value before the increment, so the first
        /// generated ID is "A0" with the default prefix.
        /// </summary>
        private string NextActivityID() {
            long num = _nextActivityID++;
            // Concatenating a long uses its default text form; for example, prefix "T" and counter
            // 7 give "T7".
            return (_activityPrefix + num);
        }

        /// <summary>
        /// Same scheme as NextActivityID, using the resource prefix and counter.
        /// </summary>
        private string NextResourceID() {
            long num = _nextResourceID++;
            return (_resourcePrefix + num);
        }

        /// <summary>
        /// Registers each activity and then its subtree, depth-first with the parent before its
        /// children. Hashtable.Add throws ArgumentException for a key already present, so IDs must
        /// already have been vetted by OnAddingActivities.
        /// </summary>
        private void OnActivitiesAdded(ICollection activities) {
            foreach (BaseActivity activity in activities) {
                _activityIDs.Add(activity.ID, activity);
                // The in-model flag is set before the overridable hook runs, so an override
                // already sees the activity as part of the model.
                activity.SetInModel(true);
                this.OnActivityAdded(activity);
                if (activity.ChildActivities.Count != 0) {
                    this.OnActivitiesAdded(activity.ChildActivities);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="ActivitiesChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ActivitiesChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnActivitiesChanged(ActivitiesChangeEventArgs e) {
            // Bookkeeping runs even while updating, so the lookup tables stay current inside a
            // batch; only the public event is held back.
            if (e.Action == ActivitiesAction.Remove) {
                this.OnActivitiesDeleted(e.Children);
            }
            else if (e.Action == ActivitiesAction.Add) {
                this.OnActivitiesAdded(e.Children);
            }
            else if ((e.Action == ActivitiesAction.Change) && (e.Property == "ID")) {
                // An ID change rekeys the lookup table using the old and new values carried by the
                // argument object.
                this.OnActivityIDChanged(e.Activity, e.OldValue as string, e.Value as string);
            }
            // The public event fires after bookkeeping, so handlers see the updated tables and
            // flags.
            if (!this.IsUpdating && (this.ActivitiesChanged != null)) {
                this.ActivitiesChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ActivitiesChanging"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ActivitiesChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnActivitiesChanging(ActivitiesChangeEventArgs e) {
            // Listeners run before validation. A listener that cancels skips validation entirely.
            // While updating no listener is called, so nothing can cancel and validation always
            // runs.
            if (!this.IsUpdating && (this.ActivitiesChanging != null)) {
                this.ActivitiesChanging(this, e);
                if (e.Cancel) {
                    return;
                }
            }
            // The Move check is a separate if, so a move is checked for cycles and the Add or ID
            // branches below are then still considered.
            if (e.Action == ActivitiesAction.Move) {
                this.OnMovingActivities(e.Activity, e.OldParent, e.NewParent);
            }
            if (e.Action == ActivitiesAction.Add) {
                this.OnAddingActivities(e.Children);
            }
            else if ((e.Action == ActivitiesAction.Change) && (e.Property == "ID")) {
                this.OnActivityIDChanging(e.OldValue as string, e.Value as string);
            }
        }

        /// <summary>
        /// Removing activities also removes every constraint touching them and every reservation on
        /// them, including those of all descendants.
        /// </summary>
        private void OnActivitiesDeleted(IActivity[] activities) {
            // A HashSet is used for constraints because a constraint between two removed
            // activities is found from both ends. For example, deleting A and B with A->B collects
            // that constraint once.
            HashSet constraints = new HashSet(_constraints.Count);
            ArrayList reservations = new ArrayList(_reservations.Count);
            this.OnActivitiesDeleted(activities, constraints, reservations);
            if (constraints.Count != 0) {
                IConstraint[] constraintsToRemove = new IConstraint[constraints.Count];
                constraints.CopyTo(constraintsToRemove, 0);
                // Constraint removal is batched into one call after the whole walk has collected
                // everything.
                _constraints.RemoveConstraints(constraintsToRemove, false);
            }
            if (reservations.Count != 0) {
                IReservation[] reservationsToRemove = (IReservation[])reservations.ToArray(typeof(IReservation));
                // Reservations collected from the removed subtree are removed in one batch call as
                // well.
                _reservations.RemoveReservations(reservationsToRemove, false);
            }
        }

        /// <summary>
        /// Recursive collector that unregisters each activity, clears its in-model flag and runs
        /// the hook before gathering the constraints and reservations that touch it.
        /// </summary>
        private void OnActivitiesDeleted(ICollection activities, HashSet constraints, ArrayList reservations) {
            foreach (BaseActivity activity in activities) {
                _activityIDs.Remove(activity.ID);
                activity.SetInModel(false);
                this.OnActivityRemoved(activity);
                foreach (IConstraint constraint in activity.FromConstraints) {
                    constraints.Add(constraint);
                }
                foreach (IConstraint constraint2 in activity.ToConstraints) {
                    constraints.Add(constraint2);
                }
                foreach (IReservation reservation in activity.Reservations) {
                    reservations.Add(reservation);
                }
                // Children are processed after their parent, so the whole subtree leaves the ID
                // table.
                if (activity.ChildActivities.Count != 0) {
                    this.OnActivitiesDeleted(activity.ChildActivities, constraints, reservations);
                }
            }
        }

        /// <summary>
        /// Called when an activity has been added to the model.
        /// </summary>
        /// <param name="activity">The activity that has been added to the model.</param>
        protected virtual void OnActivityAdded(IActivity activity) {
        }

        /// <summary>
        /// Finds the activity by its old ID, removes the old key and stores the activity under the
        /// new one. The indexer set overwrites rather than throwing; duplicates are already
        /// rejected in OnActivityIDChanging. An unknown old ID throws.
        /// </summary>
        private void OnActivityIDChanged(IActivity notUsed, string oldId, string id) {
            IActivity activity = FindActivity(oldId);
            if (activity == null) {
                throw new InvalidOperationException("No activity with this ID has been found in the model (ID = " + oldId + " )");
            }
            _activityIDs.Remove(oldId);
            _activityIDs[id] = activity;
        }

        /// <summary>
        /// Null and empty IDs are rejected. Any ID already in the table is refused, including the
        /// activity's own current ID.
        /// </summary>
        private void OnActivityIDChanging(string oldId, string id) {
            if ((id == null) || (id.Length == 0)) {
                throw new InvalidOperationException("Cannot change activity ID : ID cannot be null !");
            }
            if (_activityIDs.ContainsKey(id)) {
                throw new InvalidOperationException("Cannot change activity ID : An activity with the same ID has already been added to the model (ID = " + id + " )");
            }
        }

        /// <summary>
        /// Called when an activity has been removed from the model.
        /// </summary>
        /// <param name="activity">The activity that has been removed from the model.</param>
        protected virtual void OnActivityRemoved(IActivity activity) {
        }

        /// <summary>
        /// Validates a batch and all its subtrees before anything is registered. Blank IDs are
        /// filled here from the generator, so activities receive their IDs during validation.
        /// </summary>
        private void OnAddingActivities(ICollection activities) {
            // The message prefix is singular for zero or one item and plural otherwise.
            string errorPrefix = (activities.Count <= 1) ? "Cannot add activity : " : "Cannot add activities : ";
            foreach (IActivity activity in activities) {
                if (activity.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The activity already belongs to a model !");
                }
                // An explicit ID is checked only against activities already registered in the
                // model.
                if ((activity.ID == null) || (activity.ID.Length == 0)) {
                    activity.ID = this.GetNextAvailableActivityID();
                }
                else if (_activityIDs.ContainsKey(activity.ID)) {
                    throw new InvalidOperationException(errorPrefix + "An activity with the same ID has already been added to the model (ID = " + activity.ID + " )");
                }
                // Children are validated with the same rules, so a whole subtree is checked before
                // it is added.
                if (activity.ChildActivities.Count != 0) {
                    this.OnAddingActivities(activity.ChildActivities);
                }
            }
        }

        /// <summary>
        /// Checks a batch of constraints before commit. Each constraint must be new and both its
        /// ends must already be in the model. When EnsureValidConstraints is on, structural checks
        /// follow.
        /// </summary>
        private void OnAddingConstraints(IConstraint[] constraints) {
            int length = constraints.Length;
            string errorPrefix = (length <= 1) ? "Cannot add constraint : " : "Cannot add constraints : ";
            // Collects the batch's edges keyed by source so the cycle walk also sees links inside
            // the batch. For example, a batch of A->B and B->A with neither committed gives A:[B]
            // and B:[A], and the walk from A throws.
            Hashtable newLinks = new Hashtable(length);
            for (int i = 0; i < length; i++) {
                IConstraint constraint = constraints[i];
                if (constraint.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The constraint already belongs to a model !");
                }
                IActivity fromActivity = constraint.FromActivity;
                IActivity toActivity = constraint.ToActivity;
                if (!fromActivity.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The source activity of the constraint is not part of the model !");
                }
                if (!toActivity.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The destination activity of the constraint is not part of the model !");
                }
                if (this.EnsureValidConstraints) {
                    // An activity cannot be constrained to its own ancestor or descendant, in
                    // either direction.
                    if (GanttModelUtil.IsAnAncestorActivity(fromActivity, toActivity)) {
                        throw new BadConstraintPathException(errorPrefix + "The source activity of the constraint cannot be an ancestor of the destination activity !");
                    }
                    if (GanttModelUtil.IsAnAncestorActivity(toActivity, fromActivity)) {
                        throw new BadConstraintPathException(errorPrefix + "The destination activity of the constraint cannot be an ancestor of the source activity !");
                    }
                    // Duplicates are detected by comparing target IDs against committed outgoing
                    // constraints of the source.
                    foreach (IConstraint constraint2 in fromActivity.FromConstraints) {
                        if (constraint2.ToActivity.ID == toActivity.ID) {
                            throw new BadConstraintPathException(errorPrefix + "Constraint already present !");
                        }
                    }
                    ArrayList list = newLinks[constraint.FromActivity] as ArrayList;
                    if (list == null) {
                        list = new ArrayList();
                        newLinks[constraint.FromActivity] = list;
                    }
                    list.Add(constraint.ToActivity);
                }
            }
            // One pair of visit sets is shared across the whole batch, so each reachable activity
            // is explored once.
            if (this.EnsureValidConstraints) {
                try {
                    HashSet alreadyVisited = new HashSet();
                    HashSet currentPath = new HashSet();
                    int num3 = constraints.Length;
                    for (int j = 0; j < num3; j++) {
                        CheckCyclicConstraints(constraints[j].FromActivity, newLinks, null, null, currentPath, alreadyVisited);
                    }
                    // The return sits inside the try. Any exception from the walk is rewrapped as
                    // a BadConstraintPathException that keeps the original message behind the
                    // batch prefix.
                    return;
                }
                catch (Exception exception) {
                    throw new BadConstraintPathException(errorPrefix + exception.Message);
                }
            }
        }

        /// <summary>
        /// Checks a batch of reservations before commit. Each reservation must be new, and both its
        /// activity and its resource must be in the model.
        /// </summary>
        private void OnAddingReservations(IReservation[] reservations) {
            string errorPrefix = (reservations.Length <= 1) ? "Cannot add reservation : " : "Cannot add reservations : ";
            foreach (IReservation reservation in reservations) {
                if (reservation.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The reservation already belongs to a model !");
                }
                IActivity activity = reservation.Activity;
                if (!activity.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The activity for the reservation is not part of the model !");
                }
                IResource resource = reservation.Resource;
                if (!resource.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The resource for the reservation is not part of the model !");
                }
                // An activity may hold at most one reservation per resource, and resources are
                // compared by ID.
                foreach (IReservation reservation2 in activity.Reservations) {
                    if (reservation2.Resource.ID == resource.ID) {
                        throw new InvalidOperationException(errorPrefix + "The same reservation already exists in the model !");
                    }
                }
            }
        }

        /// <summary>
        /// Resource counterpart of OnAddingActivities. Blank IDs are generated, explicit IDs are
        /// checked against the table, and subtrees are validated recursively.
        /// </summary>
        private void OnAddingResources(ICollection resources) {
            string errorPrefix = (resources.Count <= 1) ? "Cannot add resource : " : "Cannot add resources : ";
            foreach (IResource resource in resources) {
                if (resource.IsInModel) {
                    throw new InvalidOperationException(errorPrefix + "The resource already belongs to a model !");
                }
                if ((resource.ID == null) || (resource.ID.Length == 0)) {
                    resource.ID = this.GetNextAvailableResourceID();
                }
                else if (_resourceIDs.ContainsKey(resource.ID)) {
                    throw new InvalidOperationException(errorPrefix + "A resource with the same ID has already been added to the model (ID = " + resource.ID + " )");
                }
                if (resource.ChildResources.Count != 0) {
                    this.OnAddingResources(resource.ChildResources);
                }
            }
        }

        /// <summary>
        /// Called when a constraint has been added to the model.
        /// </summary>
        /// <param name="constraint">The constraint that has been added to the model.</param>
        protected virtual void OnConstraintAdded(IConstraint constraint) {
        }

        /// <summary>
        /// Called when a constraint has been removed from the model.
        /// </summary>
        /// <param name="constraint">The constraint that has been removed from the model.</param>
        protected virtual void OnConstraintRemoved(IConstraint constraint) {
        }

        /// <summary>
        /// Commits each constraint. It is marked in-model, added to its source's outgoing list and
        /// its target's incoming list, and then the hook runs and sees the completed links.
        /// </summary>
        private void OnConstraintsAdded(IConstraint[] constraints) {
            foreach (BaseConstraint constraint in constraints) {
                constraint.SetInModel(true);
                ((BaseReadOnlyConstraintCollection)constraint.FromActivity.FromConstraints).OnConstraintAdded(constraint);
                ((BaseReadOnlyConstraintCollection)constraint.ToActivity.ToConstraints).OnConstraintAdded(constraint);
                this.OnConstraintAdded(constraint);
            }
        }

        /// <summary>
        /// Raises the <see cref="ConstraintsChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ConstraintsChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnConstraintsChanged(ConstraintsChangeEventArgs e) {
            // Removal and addition bookkeeping run before the public event, whether or not the
            // model is updating.
            if (e.Action == ConstraintsAction.Remove) {
                this.OnConstraintsDeleted(e.Constraints);
            }
            else if (e.Action == ConstraintsAction.Add) {
                this.OnConstraintsAdded(e.Constraints);
            }
            if (!this.IsUpdating && (this.ConstraintsChanged != null)) {
                this.ConstraintsChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ConstraintsChanging"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ConstraintsChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnConstraintsChanging(ConstraintsChangeEventArgs e) {
            // As with activities, listeners may cancel before validation, and nothing can cancel
            // while updating.
            if (!this.IsUpdating && (this.ConstraintsChanging != null)) {
                this.ConstraintsChanging(this, e);
                if (e.Cancel) {
                    return;
                }
            }
            if (e.Action == ConstraintsAction.Add) {
                this.OnAddingConstraints(e.Constraints);
            }
        }

        /// <summary>
        /// Undoes OnConstraintsAdded for each constraint. It clears the flag, drops the constraint
        /// from both endpoints' lists, and then runs the hook.
        /// </summary>
        private void OnConstraintsDeleted(IConstraint[] constraints) {
            foreach (BaseConstraint constraint in constraints) {
                constraint.SetInModel(false);
                ((BaseReadOnlyConstraintCollection)constraint.FromActivity.FromConstraints).OnConstraintRemoved(constraint);
                ((BaseReadOnlyConstraintCollection)constraint.ToActivity.ToConstraints).OnConstraintRemoved(constraint);
                this.OnConstraintRemoved(constraint);
            }
        }

        /// <summary>
        /// Runs only when checking is enabled and the parent actually changes.
        /// </summary>
        private void OnMovingActivities(IActivity activity, IActivity oldParent, IActivity newParent) {
            if (this.EnsureValidConstraints && (oldParent != newParent)) {
                try {
                    // Builds the proposed tree: the activity's new parent, the old parent's
                    // children without it, and the new parent's children with it.
                    Hashtable newParents = new Hashtable();
                    newParents[activity] = newParent;
                    Hashtable newChildren = new Hashtable();
                    // The top-level list is copied too, but it is recorded only under a non-null
                    // parent, since a null parent has no map entry.
                    ArrayList arrayList = new ArrayList((oldParent != null) ? oldParent.ChildActivities : activity.GanttModel.Activities);
                    arrayList.Remove(activity);
                    if (oldParent != null) {
                        newChildren[oldParent] = arrayList;
                    }
                    arrayList = new ArrayList((newParent != null) ? newParent.ChildActivities : activity.GanttModel.Activities);
                    arrayList.Add(activity);
                    if (newParent != null) {
                        newChildren[newParent] = arrayList;
                    }
                    // For example, with constraint S->X, moving leaf X under S makes X's leaf
                    // check collect S's target X through the proposed parent. X is then met again
                    // while still on the path, and the check throws.
                    CheckCyclicConstraints(activity, null, newParents, newChildren);
                }
                catch (Exception exception) {
                    // Any failure is rewrapped with the move prefix, keeping the original message.
                    throw new BadConstraintPathException("Cannot move activity : " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Called when a reservation has been added to the model.
        /// </summary>
        /// <param name="reservation">The reservation that has been added to the model.</param>
        protected virtual void OnReservationAdded(IReservation reservation) {
        }

        /// <summary>
        /// Called when a reservation has been removed from the model.
        /// </summary>
        /// <param name="reservation">The reservation that has been removed from the model.</param>
        protected virtual void OnReservationRemoved(IReservation reservation) {
        }

        /// <summary>
        /// Moves the reservation from the old resource's list to the new one's. Either side may be
        /// null.
        /// </summary>
        private void OnReservationResourceChanged(IReservation reservation, IResource oldResource, IResource newResource) {
            if (oldResource != null) {
                ((BaseReadOnlyReservationCollection)oldResource.Reservations).OnReservationRemoved(reservation);
            }
            if (newResource != null) {
                ((BaseReadOnlyReservationCollection)newResource.Reservations).OnReservationAdded(reservation);
            }
        }

        /// <summary>
        /// The new resource must belong to this model and be in it. A null resource is accepted.
        /// </summary>
        private void OnReservationResourceChanging(IReservation reservation, IResource oldResource, IResource newResource) {
            if (newResource != null && (newResource.GanttModel != this || !newResource.IsInModel)) {
                throw new InvalidOperationException("Cannot change resource : The new resource for the reservation is not part of the model !");
            }
        }

        /// <summary>
        /// Commits each reservation. It registers with its activity and, when the resource is not
        /// null, with its resource, and then the hook runs.
        /// </summary>
        private void OnReservationsAdded(IReservation[] reservations) {
            foreach (BaseReservation reservation in reservations) {
                reservation.SetInModel(true);
                ((BaseReadOnlyReservationCollection)reservation.Activity.Reservations).OnReservationAdded(reservation);
                if (reservation.Resource != null) {
                    ((BaseReadOnlyReservationCollection)reservation.Resource.Reservations).OnReservationAdded(reservation);
                }
                this.OnReservationAdded(reservation);
            }
        }

        /// <summary>
        /// Raises the <see cref="ReservationsChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ReservationsChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnReservationsChanged(ReservationsChangeEventArgs e) {
            // Besides add and remove, a change of the Resource property re-links the reservation
            // between resource lists.
            if (e.Action == ReservationsAction.Remove) {
                this.OnReservationsDeleted(e.Reservations);
            }
            else if (e.Action == ReservationsAction.Add) {
                this.OnReservationsAdded(e.Reservations);
            }
            else if ((e.Action == ReservationsAction.Change) && (e.Property == "Resource")) {
                this.OnReservationResourceChanged(e.Reservation, e.OldValue as IResource, e.Value as IResource);
            }
            if (!this.IsUpdating && (this.ReservationsChanged != null)) {
                this.ReservationsChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ReservationsChanging"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ReservationsChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnReservationsChanging(ReservationsChangeEventArgs e) {
            if (!this.IsUpdating && (this.ReservationsChanging != null)) {
                this.ReservationsChanging(this, e);
                if (e.Cancel) {
                    return;
                }
            }
            if (e.Action == ReservationsAction.Add) {
                this.OnAddingReservations(e.Reservations);
            }
            // A separate if, checked after the add branch, applies the resource rule to property
            // changes.
            if ((e.Action == ReservationsAction.Change) && (e.Property == "Resource")) {
                this.OnReservationResourceChanging(e.Reservation, e.OldValue as IResource, e.Value as IResource);
            }
        }

        /// <summary>
        /// Undoes OnReservationsAdded for each reservation. The resource list is touched only when
        /// the reservation has a resource.
        /// </summary>
        private void OnReservationsDeleted(IReservation[] reservations) {
            foreach (BaseReservation reservation in reservations) {
                reservation.SetInModel(false);
                ((BaseReadOnlyReservationCollection)reservation.Activity.Reservations).OnReservationRemoved(reservation);
                if (reservation.Resource != null) {
                    ((BaseReadOnlyReservationCollection)reservation.Resource.Reservations).OnReservationRemoved(reservation);
                }
                this.OnReservationRemoved(reservation);
            }
        }

        /// <summary>
        /// Called when a resource has been added to the model.
        /// </summary>
        /// <param name="resource">The resource that has been added to the model.</param>
        protected virtual void OnResourceAdded(IResource resource) {
        }

        /// <summary>
        /// Resource counterpart of OnActivityIDChanged. It looks up by the old ID, moves the entry
        /// to the new key, and throws when the old ID is unknown.
        /// </summary>
        private void OnResourceIDChanged(IResource notUsed, string oldId, string id) {
            IResource resource = FindResource(oldId);
            if (resource == null) {
                throw new InvalidOperationException("No resource with this ID has been found in the model (ID = " + oldId + " )");
            }
            _resourceIDs.Remove(oldId);
            _resourceIDs[id] = resource;
        }

        /// <summary>
        /// Null or empty IDs and any ID already registered, including the resource's own current
        /// ID, are rejected.
        /// </summary>
        private void OnResourceIDChanging(string oldId, string id) {
            if ((id == null) || (id.Length == 0)) {
                throw new InvalidOperationException("Cannot change resource ID : ID cannot be null !");
            }
            if (_resourceIDs.ContainsKey(id)) {
                throw new InvalidOperationException("Cannot change resource ID : A resource with the same ID has already been added to the model (ID = " + id + " )");
            }
        }

        /// <summary>
        /// Called when a resource has been removed from the model.
        /// </summary>
        /// <param name="resource">The resource that has been removed from the model.</param>
        protected virtual void OnResourceRemoved(IResource resource) {
        }

        /// <summary>
        /// Registers each resource and then its subtree. Hashtable.Add throws on a key already
        /// present, so IDs must already be vetted by OnAddingResources.
        /// </summary>
        private void OnResourcesAdded(ICollection resources) {
            foreach (BaseResource resource in resources) {
                _resourceIDs.Add(resource.ID, resource);
                resource.SetInModel(true);
                this.OnResourceAdded(resource);
                if (resource.ChildResources.Count != 0) {
                    this.OnResourcesAdded(resource.ChildResources);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="ResourcesChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ResourcesChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnResourcesChanged(ResourcesChangeEventArgs e) {
            // Bookkeeping runs before the public event and also during updates.
            if (e.Action == ResourcesAction.Remove) {
                this.OnResourcesDeleted(e.Children);
            }
            else if (e.Action == ResourcesAction.Add) {
                this.OnResourcesAdded(e.Children);
            }
            else if ((e.Action == ResourcesAction.Change) && (e.Property == "ID")) {
                this.OnResourceIDChanged(e.Resource, e.OldValue as string, e.Value as string);
            }
            if (!this.IsUpdating && (this.ResourcesChanged != null)) {
                this.ResourcesChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ResourcesChanging"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ResourcesChangeEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnResourcesChanging(ResourcesChangeEventArgs e) {
            // Listeners may cancel before validation, except while updating.
            if (!this.IsUpdating && (this.ResourcesChanging != null)) {
                this.ResourcesChanging(this, e);
                if (e.Cancel) {
                    return;
                }
            }
            if (e.Action == ResourcesAction.Add) {
                this.OnAddingResources(e.Children);
            }
            else if ((e.Action == ResourcesAction.Change) && (e.Property == "ID")) {
                this.OnResourceIDChanging(e.OldValue as string, e.Value as string);
            }
        }

        /// <summary>
        /// Removing resources cascades only to reservations on them and their descendants;
        /// activities and constraints are left untouched.
        /// </summary>
        private void OnResourcesDeleted(IResource[] resources) {
            ArrayList reservations = new ArrayList(_reservations.Count);
            this.OnResourcesDeleted(resources, reservations);
            if (reservations.Count != 0) {
                IReservation[] reservationsToRemove = (IReservation[])reservations.ToArray(typeof(IReservation));
                _reservations.RemoveReservations(reservationsToRemove, false);
            }
        }

        /// <summary>
        /// Recursive collector that unregisters each resource and its subtree and gathers their
        /// reservations for one batch removal.
        /// </summary>
        private void OnResourcesDeleted(ICollection resources, ArrayList reservations) {
            foreach (BaseResource resource in resources) {
                _resourceIDs.Remove(resource.ID);
                resource.SetInModel(false);
                this.OnResourceRemoved(resource);
                foreach (IReservation reservation in resource.Reservations) {
                    reservations.Add(reservation);
                }
                if (resource.ChildResources.Count != 0) {
                    this.OnResourcesDeleted(resource.ChildResources, reservations);
                }
            }
        }

        /// <summary>
        /// A change to the custom reservation property list is reported as a generic reservations
        /// change.
        /// </summary>
        private void ReservationPropertyChanged(object sender, EventArgs e) {
            this.OnReservationsChanged(new ReservationsChangeEventArgs());
        }

        /// <summary>
        /// The Reset and ShouldSerialize methods follow the .NET designer naming convention for the
        /// matching Custom...Properties property and are found by reflection. They let the property
        /// grid clear the list and let serialization skip an empty list.
        /// </summary>
        private void ResetCustomActivityProperties() {
            this.CustomActivityProperties.Clear();
        }

        private void ResetCustomConstraintProperties() {
            this.CustomConstraintProperties.Clear();
        }

        private void ResetCustomReservationProperties() {
            this.CustomReservationProperties.Clear();
        }

        private void ResetCustomResourceProperties() {
            this.CustomResourceProperties.Clear();
        }

        /// <summary>
        /// A change to the custom resource property list is reported as a generic resources change.
        /// </summary>
        private void ResourcePropertyChanged(object sender, EventArgs e) {
            this.OnResourcesChanged(new ResourcesChangeEventArgs());
        }

        /// <summary>
        /// Returns true only when at least one custom activity property exists, so an empty list is
        /// not written out.
        /// </summary>
        private bool ShouldSerializeCustomActivityProperties() {
            return (this.CustomActivityProperties.Count != 0);
        }

        private bool ShouldSerializeCustomConstraintProperties() {
            return (this.CustomConstraintProperties.Count != 0);
        }

        private bool ShouldSerializeCustomReservationProperties() {
            return (this.CustomReservationProperties.Count != 0);
        }

        private bool ShouldSerializeCustomResourceProperties() {
            return (this.CustomResourceProperties.Count != 0);
        }

        /// <summary>
        /// Gets the <see cref="Activities"/> of the Gantt chart.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public IActivityCollection Activities {
            get {
                return _activities;
            }
        }

        /// <summary>
        /// Gets or sets the prefix of all identifiers of all Gantt activities in this model.
        /// </summary>
        [GanttProperty(false)]
        [Browsable(false)]
        [DefaultValue("A")]
        public string ActivityPrefix {
            get {
                return _activityPrefix;
            }
            // A null prefix becomes the default "A"; an empty string is kept and gives purely
            // numeric IDs such as "0". A new prefix affects only IDs generated later, and the
            // counter is not reset.
            set {
                if (value == null) {
                    value = "A";
                }
                _activityPrefix = value;
            }
        }

        /// <summary>
        /// Gets an enumerator on all <see cref="IActivity"/>.
        /// </summary>
        /// <remarks>Unlike <see cref="Activities"/>, all child activities are also enumerated 
        /// regardless of their depth.</remarks>
        [ReadOnly(true)]
        [Browsable(false)]
        public IEnumerable AllActivities {
            get {
                // A new wrapper is returned on each access. The model is read when enumeration
                // starts, not when the property is read.
                return new InternalEnumerable(this, false);
            }
        }

        /// <summary>
        /// Gets an enumerator on all <see cref="IResource"/>.
        /// </summary>
        /// <remarks>Unlike <see cref="Resources"/>, all child resources are also enumerated 
        /// regardless of their depth.</remarks>
        [Browsable(false)]
        [ReadOnly(true)]
        public IEnumerable AllResources {
            get {
                return new InternalEnumerable(this, true);
            }
        }

        /// <summary>
        /// Gets the <see cref="Constraints"/> of the Gantt chart.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public IConstraintCollection Constraints {
            get {
                return _constraints;
            }
        }

        /// <summary>
        /// Gets the list of custom activity properties.
        /// </summary>
        [Category("Custom Properties")]
        [Editor(typeof(Design.BaseActivityPropertyDescriptorCollectionEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The list of custom activity properties.")]
        public CustomPropertyDescriptorCollection CustomActivityProperties {
            get {
                return _activityProperties;
            }
        }

        /// <summary>
        /// Gets the list of custom constraint properties.
        /// </summary>
        [Category("Custom Properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(Design.BaseConstraintPropertyDescriptorCollectionEditor), typeof(UITypeEditor))]
        [Description("The list of custom constraint properties.")]
        public CustomPropertyDescriptorCollection CustomConstraintProperties {
            get {
                return _constraintProperties;
            }
        }

        /// <summary>
        /// Gets the list of custom reservation properties.
        /// </summary>
        [Category("Custom Properties")]
        [Editor(typeof(Design.BaseReservationPropertyDescriptorCollectionEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The list of custom reservation properties.")]
        public CustomPropertyDescriptorCollection CustomReservationProperties {
            get {
                return _reservationProperties;
            }
        }

        /// <summary>
        /// Gets the list of custom resource properties.
        /// </summary>
        [Category("Custom Properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(Design.BaseResourcePropertyDescriptorCollectionEditor), typeof(UITypeEditor))]
        [Description("The list of custom resource properties.")]
        public CustomPropertyDescriptorCollection CustomResourceProperties {
            get {
                return _resourceProperties;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the model maintains valid constraints between activities.
        /// </summary>
        [DefaultValue(true)]
        [GanttProperty(false)]
        [Description("Indicates whether the model maintains valid constraints between activities.")]
        public bool EnsureValidConstraints {
            get {
                return _ensureValidConstraints;
            }
            // Turning checking back on sweeps all existing constraints with
            // CheckCyclicConstraints, which throws BadConstraintPathException if a cycle was built
            // while checking was off. Turning it off runs no check.
            set {
                if (_ensureValidConstraints != value) {
                    _ensureValidConstraints = value;
                    if (value) {
                        this.CheckCyclicConstraints();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether people have initiated multiple change operations on this model.
        /// </summary>
        [Browsable(false)]
        public bool IsUpdating {
            get {
                // True between an outer BeginUpdate and its matching EndUpdate, at any nesting
                // depth.
                return (_updating != 0);
            }
        }

        /// <summary>
        /// Gets the <see cref="Reservations"/> of the Gantt chart.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public IReservationCollection Reservations {
            get {
                return _reservations;
            }
        }

        /// <summary>
        /// Gets or sets the prefix of all identifiers of all Gantt resources in this model.
        /// </summary>
        [DefaultValue("R")]
        [GanttProperty(false)]
        [Browsable(false)]
        public string ResourcePrefix {
            get {
                return _resourcePrefix;
            }
            set {
                // A null prefix becomes the default "R"; as with activities, a new prefix affects
                // only IDs generated later.
                if (value == null) {
                    value = "R";
                }
                _resourcePrefix = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="Resources"/> of the Gantt chart.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public IResourceCollection Resources {
            get {
                return _resources;
            }
        }

        /// <summary>
        /// Gets or sets the container object associated with the component.
        /// </summary>
        [GanttProperty(false)]
        public override ISite Site {
            // The override only carries the GanttProperty attribute; get and set defer to the base
            // component.
            get {
                return base.Site;
            }
            set {
                base.Site = value;
            }
        }

        /// <summary>
        /// One class serves both AllActivities and AllResources; the flag chooses the resource or
        /// activity enumerator. Each GetEnumerator call creates a new enumerator, so the same
        /// enumerable can be walked repeatedly.
        /// </summary>
        private class InternalEnumerable : IEnumerable {
            private BaseGanttModel _model;
            private bool _resources;

            public InternalEnumerable(BaseGanttModel model, bool resources) {
                _model = model;
                _resources = resources;
            }

            public IEnumerator GetEnumerator() {
                if (_resources) {
                    return new GanttModelUtil.ResourcesEnumerator(_model);
                }
                return new GanttModelUtil.ActivitiesEnumerator(_model);
            }
        }
    }
}
