/*
 * Holds the child grids beneath one ContainerGridRecord and keeps them in step with the owner
 * control's Controls collection and with view state. Inserts go through InternalInsert, which
 * gives each grid an ID built from the owning row's key and position, adds it as a child control
 * and journals the change while tracking. Clear removes the grids again. CreateCollectionObject
 * rebuilds grids, matching a band by data member and key. The explicit XPath members expose the
 * collection as a "RowIslands" node whose parent is the owning record.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Shared;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Encapsulates the properties and methods of a child grid collection object.
    /// </summary>
    public class ContainerGridCollection : ObjectCollection, IXPathDataNavigableParent, IXPathDataNavigableChild, IXPathDataNavigableObject
    {
        /// <summary>
        /// Owning record; its OwnerControl supplies the main grid, the bands and the Controls
        /// collection.
        /// </summary>
        private ContainerGridRecord _owner;
        /// <summary>
        /// Lazily built XPath node, cached after first use.
        /// </summary>
        private IXPathDataNavigable _xml;

        /// <summary>
        /// Creates a collection of child grids owned by the specified record.
        /// </summary>
        public ContainerGridCollection(ContainerGridRecord owner)
            : base()
        {
            _owner = owner;
            // A collection created after the owner control has started tracking view state starts
            // tracking at once, so its later changes are recorded.
            if (((IStateManager)Owner.OwnerControl).IsTrackingViewState)
                ((IStateManager)this).TrackViewState();
        }

        protected internal ContainerGridRecord Owner { get { return _owner; } }

        /// <summary>
        /// Changes are recorded in the container-grid journal.
        /// </summary>
        protected override ViewStateJournal CreateViewStateJournal()
        {
            return new ContainerGridViewStateJournal();
        }

        protected internal override ICollectionObject CreateCollectionObject(string objectType)
        {
            // Creates a grid with no band.
            ContainerGrid cs = new ContainerGrid(Owner.OwnerControl.MainGrid, this, null);
            return cs;
        }

        protected internal ICollectionObject CreateCollectionObject(string objectType, string DataMember, string Key)
        {
            // A band is looked up only when the owner control has a band and either has child
            // bands or is self-referencing; otherwise the bandless overload is used.
            if (Owner.OwnerControl.HasBand && (Owner.OwnerControl.Bands.Count > 0 || Owner.OwnerControl.Band.IsSelfReference))
            {
                IBand band = null;
                
                IBand b = Owner.OwnerControl.Band;
                // A self-referencing band that matches both DataMember and Key is reused for the
                // child. Otherwise the child bands are scanned, and since the loop does not stop,
                // the last match wins; no match leaves band null.
                if (b.IsSelfReference && b.DataMember == DataMember && b.Key == Key)
                {
                    band = b;
                }
                else
                {
                    for (int i = 0; i < Owner.OwnerControl.Bands.Count; i++)
                    {
                        if (Owner.OwnerControl.Bands[i].DataMember == DataMember && Owner.OwnerControl.Bands[i].Key == Key)
                        {
                            band = Owner.OwnerControl.Bands[i];
                        }

                    }
                }
                ContainerGrid cs = new ContainerGrid(Owner.OwnerControl.MainGrid, this, band);
                return cs;
            }
            else
                return this.CreateCollectionObject(objectType);
        }

        /// <summary>
        /// Clears all ContainerGrid objects from the collection.
        /// </summary>
        public override void Clear()
        {
            // Each grid's editor providers are cleared and the grid is removed from the owner
            // control's Controls before the list is emptied.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].HasEditorProviders)
                    this[i].EditorProviders.Clear();
                Owner.OwnerControl.Controls.Remove(this[i]);
            }
            base.Clear();
        }

        /// <summary>
        /// Adds a ContainerGrid object to the collection.
        /// </summary>
        /// <param name="item"></param>
        public void Add(ContainerGrid item)
        {
            // Marks the collection dirty only while view state is being tracked.
            this.InternalAdd(item);
            if (((IStateManager)this).IsTrackingViewState)
                this.SetDirty();
        }

        /// <summary>
        /// Inserts a ContainerGrid object into the collection at the specified position.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="collectionObject"></param>
        protected internal override int InternalInsert(int index, ICollectionObject collectionObject)
        {
            bool collectionChanged = false;
            // A null object throws before anything changes.
            if (collectionObject == null)
                throw new ArgumentNullException(SR.GetString("LE_ArgumentNullException"), "collectionObject");

            OnInsert(index, collectionObject);
            // An index of -1 appends, and the index becomes the new last position.
            if (index == -1)
            {
                InnerList.Add(collectionObject);
                index = InnerList.Count - 1;
            }
            else
            {
                // A positional insert shifts the later items, so all IDs are rebuilt below.
                collectionChanged = true;
                InnerList.Insert(index, collectionObject);
                    
            }
            collectionObject.OnAddedToCollection(this);
            Control c = collectionObject as Control;
            if (c != null)
            {
                // After an insert in the middle of the list, every ID is recomputed. An append
                // only names the new grid from the owner row's trimmed key and its index; for
                // example, key "7" at index 2 gives "7_2".
                if (collectionChanged)
                {
                    this.ReCreateIds();
                }
                else
                {
                    ((ContainerGrid)collectionObject).SetID(this.Owner.IDPair.KeyString.Trim() + "_" + index.ToString());
                }
                // The control is added to the owner control's Controls at the same index.
                Owner.OwnerControl.Controls.AddAt(index, c);
            }

            // While tracking, the new object tracks its own state and is marked dirty.
            if (((IStateManager)this).IsTrackingViewState)
            {
                ((IStateManager)collectionObject).TrackViewState();
                collectionObject.SetDirty();
            }

            this.OnInsertComplete(index, collectionObject);
            if (((IStateManager)this).IsTrackingViewState)
            {
                // Records the insert at this index in the view state journal, tagged "t".
                ViewStateJournal.AddRecord(index, "t", collectionObject);
            }

            return index;
        }

        /// <summary>
        /// Container grids get the parent row's trimmed key plus "_" plus their position; other
        /// UIObjects with a template have their template container ID set to their full address.
        /// </summary>
        private void ReCreateIds()
        {
            for (int i = 0; i < Count; i++)
            {
                ContainerGrid cg = GetItem(i) as ContainerGrid;
                if (cg != null)
                {
                    cg.SetID(cg.ParentRow.IDPair.KeyString.Trim() + "_" + i.ToString());
                    
                }
                else
                {
                    UIObject o = GetItem(i) as UIObject;
                    if (o != null)
                    {
                        if (o.HasTemplate)
                        {
                            o.TemplateContainer.ID = o.FullAddress;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the 0-bazed index of the ContainerGrid object if found. Otherwise, -1.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(ContainerGrid item)
        {
            // Returns -1 when the grid is absent.
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Returns the ContainerGrid object with the specified band key if found. Otherwise, null.
        /// </summary>
        /// <param name="bandKey"></param>
        /// <returns></returns>
        public ContainerGrid this[string bandKey]
        {
            get
            {
                // Returns the first grid whose band key equals bandKey (case-sensitive); grids
                // without a band are skipped.
                foreach (ContainerGrid csg in InnerList)
                {
                    if (csg.HasBand && csg.Band.Key.Equals(bandKey))
                        return csg;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets an item in the collection by zero-based index.
        /// </summary>
        public new ContainerGrid this[int index]
        {
            get
            {
                // The cast throws if the stored item is not a ContainerGrid.
                return (ContainerGrid)InnerList[index];
            }
        }
        /// <summary>
        /// Returns the ContainerGrid object with the specified data member if found. Otherwise, null.
        /// </summary>
        /// <param name="dataMember"></param>
        /// <returns></returns>
        public ContainerGrid FindByDataMember(string dataMember)
        {
            // Returns the first match by case-sensitive Equals, or null when there is none.
            foreach (ContainerGrid csg in InnerList)
            {
                if (csg.DataMember.Equals(dataMember))
                    return csg;
            }
            return null;
        }
        /// <summary>
        /// Returns the ContainerGrid object with the specified key if found. Otherwise, null.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ContainerGrid FindByKey(string key)
        {
            foreach (ContainerGrid csg in InnerList)
            {
                if (csg.Key.Equals(key))
                    return csg;
            }
            return null;
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetFirstChild()
        {
            if (Count > 0)
                return this[0];
            return null;
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetNextSibling(IXPathDataNavigableChild item)
        {
            // An item not in the collection gives index 0, so the first grid is returned.
            int index = IndexOf(item as ContainerGrid) + 1;
            if (index < Count)
                return this[index];
            return null;
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetPrevSibling(IXPathDataNavigableChild item)
        {
            // Returns null for the first item or for one not in the collection.
            int index = IndexOf(item as ContainerGrid) - 1;
            if (index >= 0)
                return this[index];
            return null;
        }

        IXPathDataNavigable IXPathDataNavigableObject.Xml
        {
            get
            {
                // Built once on first access from the owner's sibling links and this collection's
                // first child, then cached; later changes to the collection do not rebuild it.
                if (_xml == null)
                {
                    IXPathDataNavigableParent parent = ((IXPathDataNavigableChild)this).Parent;
                    IXPathDataNavigableObject firstChild = ((IXPathDataNavigableParent)this).GetFirstChild() as IXPathDataNavigableObject;
                    IXPathDataNavigableObject firstSibling = parent.GetFirstChild() as IXPathDataNavigableObject;
                    IXPathDataNavigableObject nextSibling = parent.GetNextSibling(this) as IXPathDataNavigableObject;
                    IXPathDataNavigableObject prevSibling = parent.GetPrevSibling(this) as IXPathDataNavigableObject;
                    _xml = new XPathDataNavigable((IXPathDataNavigableObject)this, "RowIslands", Owner, firstChild, firstSibling, nextSibling, prevSibling, null);
                }

                return _xml;
            }
        }

        void IXPathDataNavigableObject.Reset()
        {
            // Reset, like the Parent setter, is not supported and throws.
            throw new NotSupportedException();
        }

        IXPathDataNavigableParent IXPathDataNavigableChild.Parent
        {
            get
            {
                return Owner;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int IXPathDataNavigableChild.ChildIndex
        {
            // A fixed child index of 1 under the owning record.
            get { return 1; }
        }
    }
}
