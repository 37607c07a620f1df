/*
 * Presents the header or footer captions of a field collection as one navigable node, fetching
 * each caption from its owning field through the subclass's GetItem. Count and indexing follow the
 * field collection one to one. Child navigation walks only the visible fields, using a cached
 * visible-items cursor taken from the fields and mapping each visited field to the caption at its
 * RenderIndex. The cursor position carries over between GetFirstChild, GetNextSibling and
 * GetPrevSibling, and Reset drops both the cursor and the cached navigable node.
 */
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Shared;
using System.Xml.XPath;

namespace Infragistics.Web.UI.GridControls
{
    public abstract class FieldCaptionCollection : IXPathDataNavigableParent, IXPathDataNavigableObject, IXPathDataNavigableChild
    {
        FieldCollection _fields;
        IXPathDataNavigable _xml;
        /// <summary>
        /// The field collection's GetEnumerator resets and returns its own single cached
        /// enumerator, so this cursor's position is shared with the field collection's navigation.
        /// </summary>
        VisibleItemsEnumerator __visEnumrtr;

        //Coming from IXPathDataNavigableChild interface
        IXPathDataNavigableParent _xmlParent;

        /// <summary>
        /// Subclasses supply the node name for the navigable node and the caption owned by the
        /// field at a given index.
        /// </summary>
        protected abstract string NodeName { get; }
        protected abstract FieldCaption GetItem( int index );

        public FieldCaptionCollection( FieldCollection fields )
        {
            _fields = fields;
        }

        protected FieldCollection Fields
        {
            get { return _fields; }
        }

        protected BaseGrid Grid
        {
            get { return this.Fields.ControlMain as BaseGrid; }
        }

        public FieldCaption this[ int index ]
        {
            get
            {
                return this.GetItem( index );
            }
        }

        public int Count
        {
            get
            {
                // Each field owns one caption of this kind, so the count is the field count,
                // hidden fields included.
                return this.Fields.Count;
            }
        }

        public int IndexOf( FieldCaption item )
        {
            // Linear search comparing by reference; returns -1 when no field owns the caption.
            for ( int i = 0; i < this.Count; i++ )
            {
                if ( this[i] == item )
                    return i;
            }

            return -1;
        }

        #region IXPathDataNavigableObject Members

        IXPathDataNavigable IXPathDataNavigableObject.Xml
        {
            get
            {
                // Built once and cached until Reset; collecting the first child and the siblings
                // moves the shared visible-fields cursor.
                if ( _xml == null )
                {
                    IXPathDataNavigableParent parent = ( (IXPathDataNavigableChild)this ).Parent;

                    IXPathDataNavigableObject firstChild = ((IXPathDataNavigableParent)this).GetFirstChild() as IXPathDataNavigableObject;
                    IXPathDataNavigableObject firstParentChild = parent.GetFirstChild() as IXPathDataNavigableObject;
                    IXPathDataNavigableObject nextSibling = parent.GetNextSibling( this ) as IXPathDataNavigableObject;
                    IXPathDataNavigableObject prevSibling = parent.GetPrevSibling( this ) as IXPathDataNavigableObject;

                    this._xml = new XPathDataNavigable( this, this.NodeName, ((IXPathDataNavigableChild)this).Parent, firstChild,
                        firstParentChild, nextSibling, prevSibling, null );
                }

                return _xml;
            }
        }

        void IXPathDataNavigableObject.Reset()
        {
            this._xml = null;
            this.__visEnumrtr = null;
        }

        #endregion

        #region IXPathDataNavigableParent Members

        private VisibleItemsEnumerator VisEnumrtr
        {
            get
            {
                if ( __visEnumrtr == null )
                    __visEnumrtr = ((IVisibleItemsEnumerable)this.Fields).GetEnumerator();

                return this.__visEnumrtr;
            }
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetFirstChild()
        {
            IXPathDataNavigableChild result = null;
            if ( this.Count > 0 )
            {
                // Advances from the cursor's current position, which is the start right after
                // GetEnumerator has reset it.
                if ( this.VisEnumrtr.MoveNext() )
                    result = this.VisEnumrtr.Current as IXPathDataNavigableChild;

                if ( result != null )
                {
                    // The cursor yields fields; the field's RenderIndex selects the matching
                    // caption.
                    result = this[( (ControlDataField)(object)result ).RenderIndex];
                }
            }

            return result;
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetNextSibling( IXPathDataNavigableChild item )
        {
            IXPathDataNavigableChild result = null;

            // When the cursor already sits on the item's owner field, one step reaches the next
            // visible field. With visible fields A, B, C and the cursor on B, asking for the
            // sibling of B's caption moves to C and returns C's caption.
            if ( this.VisEnumrtr.Current == ( (FieldCaption)(object)item ).OwnerField )
            {
                this.VisEnumrtr.MoveNext();
            }
            else
            {
                this.VisEnumrtr.Reset();

                while ( this.VisEnumrtr.MoveNext() )
                {
                    if ( this.VisEnumrtr.Current == ( (FieldCaption)(object)item ).OwnerField )
                        break;
                }

                // A null Current after the scan means the owner field was not found, so the cursor
                // is not moved again.
                if ( this.VisEnumrtr.Current != null )
                {
                    this.VisEnumrtr.MoveNext();
                }
            }

            // Past the last visible field Current is null and the result stays null.
            if ( this.VisEnumrtr.Current != null )
                result = this[( (ControlDataField)this.VisEnumrtr.Current ).RenderIndex];

            return result;
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetPrevSibling( IXPathDataNavigableChild item )
        {
            this.VisEnumrtr.Reset();

            IXPathDataNavigableChild result = null;

            while ( this.VisEnumrtr.MoveNext() )
            {
                // Rescans from the start, keeping the caption of the last field seen before the
                // item's owner field; for the first visible field nothing is kept, so the result
                // is null.
                if ( this.VisEnumrtr.Current == ( (FieldCaption)(object)item ).OwnerField )
                    break;

                result = this[( (ControlDataField)this.VisEnumrtr.Current ).RenderIndex];
            }

            // The owner field was not among the visible fields, so there is no previous sibling.
            if ( this.VisEnumrtr.Current == null )
                result = null;

            return result;
        }

        #endregion

        #region IXPathDataNavigableChild Members

        IXPathDataNavigableParent IXPathDataNavigableChild.Parent
        {
            get
            {
                // Falls back to the grid that owns the fields until a parent is assigned.
                if ( _xmlParent == null )
                    return this.Grid;

                return _xmlParent;
            }
            set
            {
                _xmlParent = value;
            }
        }

        int IXPathDataNavigableChild.ChildIndex
        {
            get { return -1; }
        }

        #endregion
    }
}
