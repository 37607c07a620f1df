using System;
using System.Web.UI;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents a collection of ColumnGroupingSetting properties for the WebHierarchicalDataGrid or ContainerGrid controls. 
    /// </summary>
    public class ColumnGroupingSettings : ColumnSettingCollection
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ColumnGroupingSettings() : base() { }

        /// <summary>
        /// Constructor for internal use
        /// </summary>
        /// <param name="band"></param>
        public ColumnGroupingSettings(IBand band) : base()
        {
            this.Band = band;
        }

        /// <summary>
        /// Adds an item to the end of the collection. If IsTrackingViewState is true, properties changed on _item will be turned into client-side code in the PreRender event.
        /// </summary>
        /// <param name="item"></param>
        public void Add(ColumnGroupingSetting item)
        {
            this.InternalAdd(item);
            // Marking the collection dirty only while tracking lets additions made after
            // initialization persist in view state and reach the client.
            if (((IStateManager)this).IsTrackingViewState) 
                this.SetDirty();
        }

        /// <summary>
        /// Returns the 0-bazed index of the item in the collection if found. Otherwise, -1.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(ColumnGroupingSetting item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Returns the item with the matching ColumnKey from the collection, if found. Otherwise, returns null.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ColumnGroupingSetting GetColumnGroupingSetting(string key)
        {
            foreach (ColumnGroupingSetting cs in this.List)
            {
                // Matching ignores case under the current culture, so "Name" and "NAME" find the
                // same setting; the first match wins.
                if (String.Equals(cs.ColumnKey, key, StringComparison.CurrentCultureIgnoreCase))
                    return cs;
            }
            return null;
        }

        /// <summary>
        /// Inserts an item into the collection. If IsTrackingViewState is true, properties changed on _item will be turned into client-side code in the PreRender event.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, ColumnGroupingSetting item)
        {
            this.InternalInsert(index, item);
        }

        /// <summary>
        /// Returns True if the collection contains _item. Otherwise, False.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(ColumnGroupingSetting item)
        {
            return base.Contains(item);
        }

        /// <summary>
        /// Removes an item from the collection. If IsTrackingViewState is true, properties changed on _item will be turned into client-side code in the PreRender event.
        /// </summary>
        /// <param name="item"></param>
        public void Remove(ColumnGroupingSetting item)
        {
            this.InternalRemove(item);
        }

        /// <summary>
        /// Gets an item by the columnKey in the collection.
        /// </summary>
        /// <value></value>
        public new ColumnGroupingSetting this[string columnKey]
        {
            get { return base[columnKey] as ColumnGroupingSetting; }
        }

        /// <summary>
        /// Gets or sets an item in the collection by zero-bazed index.
        /// </summary>
        /// <value>_item should be of type ColumnGroupingSetting. It will not be read-only.</value>
        public new ColumnGroupingSetting this[int index]
        {
            get
            {
                return List[index] as ColumnGroupingSetting;
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Creates a new instance of an object
        /// </summary>
        /// <returns></returns>
        protected internal override ICollectionObject CreateCollectionObject(string objectType)
        {
            // The objectType argument is ignored; every restored item is a ColumnGroupingSetting.
            return new ColumnGroupingSetting();
        }
    }
}
