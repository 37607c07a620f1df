using System;
using System.Collections;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// A collection of base calendars
    /// </summary>
    public class CalendarCollection : CollectionBase
    {
        /// <summary>
        /// Occurs when collection has been modified
        /// </summary>
        public event EventHandler CollectionChanged;

        /// <summary>
        /// Used only by the removal checks, to find calendars still referenced by the project, its
        /// resources or its activities.
        /// </summary>
        private ProjectSchedulingModel _model;

        /// <summary>
        /// Internal Constructor
        /// </summary>
        /// <param name="model">The model to which this set is added</param>
        internal CalendarCollection(ProjectSchedulingModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Adds a new calendar
        /// </summary>
        /// <param name="value">The calendar to add</param>
        /// <returns>The index where the calendar was added.</returns>
        public int Add(WorkCalendar value)
        {
            // Only base calendars may be stored; a non-base calendar throws before the list
            // changes.
            CheckBase(value);
            return List.Add(value);
        }

        /// <summary>
        /// Adds a range of calendars
        /// </summary>
        /// <param name="value">An array of calendars</param>
        public void AddRange(WorkCalendar[] value)
        {
            // Goes through InsertRange, so every calendar is checked as a base calendar before any
            // is appended.
            InsertRange(Count, value);
        }

        /// <summary>
        /// Adds a collection of calendars
        /// </summary>
        /// <param name="value">The calendars to add</param>
        public void AddRange(CalendarCollection value)
        {
            // The source is copied to an array first so that the shared InsertRange path checks
            // the whole set.
            WorkCalendar[] cals = new WorkCalendar[value.Count];
            value.CopyTo(cals, 0);
            InsertRange(Count, cals);
        }

        /// <summary>
        /// Walks the activity and all its descendants depth-first and stops at the first one whose
        /// own calendar is in the set.
        /// </summary>
        private bool CheckActivity(SchedulingActivity a, WorkCalendar[] cals)
        {
            if (ContainsCal(cals, a.Calendar))
                return true;
            foreach (SchedulingActivity child in a.ChildActivities)
            {
                if (CheckActivity(child, cals))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Single-calendar form of the walk above. It compares the activity's calendar directly,
        /// with no BaseCalendar step.
        /// </summary>
        private bool CheckActivity(SchedulingActivity a, WorkCalendar cal)
        {
            if (a.Calendar == cal)
                return true;
            foreach (SchedulingActivity child in a.ChildActivities)
            {
                if (CheckActivity(child, cal))
                    return true;
            }
            return false;
        }

        private void CheckBase(WorkCalendar value)
        {
            if (!value.IsBaseCalendar)
            {
                throw new ArgumentException("calendar must be a base calendar");
            }
        }

        /// <summary>
        /// Checks every element before anything is inserted, so one non-base calendar rejects the
        /// whole range and the list stays unchanged.
        /// </summary>
        private void CheckBase(WorkCalendar[] value)
        {
            for (int i = 0; i < value.Length; i++)
                CheckBase(value[i]);
        }

        /// <summary>
        /// Throws on the first kind of use it finds: project calendar, then resources, then
        /// activities. A range holding several used calendars reports only the first match.
        /// </summary>
        private void CheckRemove(WorkCalendar[] cals)
        {
            if (ContainsCal(cals, _model.Calendar))
            {
                throw new ArgumentException("Cannot remove project calendar from collection");
            }
            foreach (SchedulingResource r in _model.Resources)
            {
                if (CheckResource(r, cals))
                    throw new ArgumentException("calendar is used by a resource");
            }
            foreach (SchedulingActivity a in _model.Activities)
            {
                if (CheckActivity(a, cals))
                    throw new ArgumentException("calendar is used by an activity");
            }
        }

        /// <summary>
        /// Checks activities before resources, the reverse of the array form. A calendar used by
        /// both is reported as used by an activity here.
        /// </summary>
        private void CheckRemove(WorkCalendar cal)
        {
            if (cal == _model.Calendar)
            {
                throw new ArgumentException("Cannot remove project calendar from collection");
            }
            foreach (SchedulingActivity a in _model.Activities)
            {
                if (CheckActivity(a, cal))
                    throw new ArgumentException("calendar is used by an activity");
            }
            foreach (SchedulingResource r in _model.Resources)
            {
                if (CheckResource(r, cal))
                    throw new ArgumentException("calendar is used by a resource");
            }
        }

        /// <summary>
        /// Resources are matched through Calendar.BaseCalendar, not Calendar, so a resource counts
        /// as using a base calendar when its own calendar derives from it. Child resources are
        /// searched recursively.
        /// </summary>
        private bool CheckResource(SchedulingResource a, WorkCalendar[] cals)
        {
            if (ContainsCal(cals, a.Calendar.BaseCalendar))
                return true;
            foreach (SchedulingResource child in a.ChildResources)
            {
                if (CheckResource(child, cals))
                    return true;
            }
            return false;
        }

        private bool CheckResource(SchedulingResource a, WorkCalendar cal)
        {
            if (a.Calendar.BaseCalendar == cal)
                return true;
            foreach (SchedulingResource child in a.ChildResources)
            {
                if (CheckResource(child, cal))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether a calendar is in the collection
        /// </summary>
        /// <param name="value">The calendar to check for</param>
        public bool Contains(WorkCalendar value)
        {
            return (List.Contains(value));
        }

        /// <summary>
        /// Reference comparison, so a set holding two entries of the same calendar still matches
        /// once.
        /// </summary>
        private bool ContainsCal(WorkCalendar[] cals, WorkCalendar cal)
        {
            for (int i = 0; i < cals.Length; i++)
            {
                if (cals[i] == cal)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies this collection to an array
        /// </summary>
        /// <param name="array">The array to copy to</param>
        /// <param name="index">The index to start copying at</param>
        public void CopyTo(object[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Finds the index of a calendar
        /// </summary>
        /// <param name="value">The calendar to return the index for</param>
        public int IndexOf(WorkCalendar value)
        {
            // Find the 0 based index of the requested entry.
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Inserts a calendar at the given index
        /// </summary>
        /// <param name="index">The index to insert at</param>
        /// <param name="value">The calendar to insert</param>
        public void Insert(int index, WorkCalendar value)
        {
            CheckBase(value);
            List.Insert(index, value);
        }

        /// <summary>
        /// Inserts a range of calendars at the given index
        /// </summary>
        /// <param name="index">The index to insert at</param>
        /// <param name="value">The calendars to insert</param>
        public void InsertRange(int index, WorkCalendar[] value)
        {
            CheckBase(value);
            InnerList.InsertRange(index, value);
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the CollectionChanged event
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            OnCollectionChanged(EventArgs.Empty);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            OnCollectionChanged(EventArgs.Empty);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            OnCollectionChanged(EventArgs.Empty);
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes a calendar
        /// </summary>
        /// <param name="value">The calendar to remove</param>
        public void Remove(WorkCalendar value)
        {
            // The usage check runs whether or not the calendar is in this collection, so removing
            // an absent calendar that is still in use also throws.
            CheckRemove(value);
            List.Remove(value);
        }

        /// <summary>
        /// Removes a range of calendars
        /// </summary>
        /// <param name="index">The index of the first calendar to remove</param>
        /// <param name="count">The number of calendars to remove</param>
        public void RemoveRange(int index, int count)
        {
            // The doomed calendars are copied out before removal so they can be checked while
            // still present. If the check throws, nothing has been removed.
            WorkCalendar[] cals = new WorkCalendar[count]; 
            InnerList.CopyTo(index, cals, 0, count);
            CheckRemove(cals);
            InnerList.RemoveRange(index, count);
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// indexer
        /// </summary>
        public WorkCalendar this[int index]
        {
            get
            {
                return ((WorkCalendar)(List[index]));
            }
            set
            {
                // The new value must be a base calendar, and the one being replaced must not be in
                // use. Either check throws before the slot changes.
                CheckBase(value);
                CheckRemove((WorkCalendar)List[index]);
                List[index] = value;
            }
        }
    }
}
