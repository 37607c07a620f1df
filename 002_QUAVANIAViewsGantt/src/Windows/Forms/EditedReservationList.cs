/*
 * Works as an IBindingList of EditedReservation rows: adds, removals, clears and replacements made
 * through CollectionBase each raise one ListChanged notification, except when an item is written
 * back into its own slot. Edits to an item's Resource or Units raise ItemChanged through
 * EditedReservationChanged. Membership is tracked through the item's Parent field, which the
 * insert hook sets to this list and the removal, replacement and clear hooks reset to null, so a
 * detached item stops reporting edits. Editing, adding and removing are allowed; sorting,
 * searching and indexes either throw NotSupportedException or report false.
 */
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    internal class EditedReservationList : CollectionBase, IBindingList
    {
        /// <summary>
        /// Shared Reset argument reused on every clear; index -1 because a reset concerns the whole
        /// list.
        /// </summary>
        ListChangedEventArgs resetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);
        public event ListChangedEventHandler ListChanged;

        public int Add(EditedReservation value)
        {
            return List.Add(value);
        }

        public EditedReservation AddNew()
        {
            return (EditedReservation)((IBindingList)this).AddNew();
        }

        /// <summary>
        /// Finds the item's position with a linear search on each call, so every property edit
        /// costs a pass over the list; an item that is not present yields index -1.
        /// </summary>
        internal void EditedReservationChanged(EditedReservation cust)
        {
            int index = List.IndexOf(cust);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        /// <summary>
        /// Parent links are removed here, before the base class empties the inner list, because
        /// afterwards the items can no longer be enumerated.
        /// </summary>
        protected override void OnClear()
        {
            foreach (object value in List)
            {
                ((EditedReservation)value).Parent = null;
            }
        }

        protected override void OnClearComplete()
        {
            OnListChanged(resetEvent);
        }

        /// <summary>
        /// From here on, Resource and Units edits on the item reach this list.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            ((EditedReservation)value).Parent = this;
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected virtual void OnListChanged(ListChangedEventArgs ev)
        {
            if ((ListChanged != null))
            {
                ListChanged(this, ev);
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((EditedReservation)value).Parent = null;
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        /// <summary>
        /// A replacement through the indexer detaches the old item, attaches the new one and
        /// reports ItemAdded at the same index; assigning the same instance does nothing.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            if ((oldValue != newValue))
            {
                EditedReservation oldobj = (EditedReservation)oldValue;
                EditedReservation newobj = (EditedReservation)newValue;
                oldobj.Parent = null;
                newobj.Parent = this;
                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }
        }

        public void Remove(EditedReservation value)
        {
            List.Remove(value);
        }

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Adds a default item with one unit and no original reservation; the insert hook sets its
        /// Parent and raises ItemAdded before the item is returned.
        /// </summary>
        object IBindingList.AddNew()
        {
            EditedReservation cust = new EditedReservation();
            List.Add(cust);
            return cust;
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new System.NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new System.NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new System.NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new System.NotSupportedException();
        }

        public EditedReservation this[int index]
        {
            get
            {
                return ((EditedReservation)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }

        bool IBindingList.AllowEdit
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.AllowNew
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.AllowRemove
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The sort state properties throw instead of returning defaults, while SupportsSorting
        /// reports false.
        /// </summary>
        bool IBindingList.IsSorted
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.SupportsSearching
        {
            get
            {
                return false;
            }
        }

        bool IBindingList.SupportsSorting
        {
            get
            {
                return false;
            }
        }
    }
}
