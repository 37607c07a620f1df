using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Shared;
using System.Xml.XPath;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Collection containing the fields of the grid.
    /// </summary>
    public class FieldCollection : ObjectCollection, IXPathDataNavigableParent, IXPathDataNavigableObject, IXPathDataNavigableChild, IVisibleItemsEnumerable
    {
        BaseGrid _grid;
        Hashtable _xmlAttributes;
        IXPathDataNavigable _xml;

        VisibleItemsEnumerator __visItemsEnumtr;
        VisibleItemsEnumerator __visEnumrtr;

        #region Constructors

        /// <summary>
        /// Contructs a collection of GridField objects.
        /// </summary>
        public FieldCollection()
        {
        }

        /// <summary>
        /// Constructs a collection of GridField objects.
        /// </summary>
        /// <param name="ownerGrid"></param>
        public FieldCollection( BaseGrid ownerGrid )
        {
            // A grid-less collection made by the default constructor leaves Grid null; the
            // visible-items enumerator then shows only visible items.
            _grid = ownerGrid;

            //Make sure to start tracking viewstate
            if ( ( (IStateManager)ownerGrid.RunBot ).IsTrackingViewState ) 
                ( (IStateManager)this ).TrackViewState();
        }

        #endregion Constructors
        #region Properties

        protected internal BaseGrid Grid
        {
            get
            {
                return _grid;
            }
        }

        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public virtual ControlDataField this[ int index ]
        {
            get
            {
                // An index out of range returns null instead of throwing, so callers must check
                // for null.
                if ( index >= this.Count || index < 0 )
                    return null;

                return this.InnerList[index] as ControlDataField;
            }
        }

        public virtual bool HasItemTemplates
        {
            get
            {
                return false;
            }
        }

        protected internal override ICollectionObject CreateCollectionObject( string objectType )
        {
            //This method is called when building the grid from viewstate outside the designer
            //The xpath generator doesn't permit '.' dots so we replaced it with '~'
            objectType = objectType.Replace( '~', '.' );

            Type t = Type.GetType( objectType );

            if ( t == null )
            {
                // Only this one type name gets a search of the loaded assemblies when Type.GetType
                // fails; any other unresolved name throws.
                if ( objectType == "Infragistics.Web.UI.GridControls.BoundCheckBoxField" )
                {
                    //So since its not found we will try looping each loaded assembly and trying to find the type
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach ( Assembly asm in assemblies )
                    {
                        // The search is limited to assemblies whose full name contains
                        // "Infragistics", and the first match wins.
                        if ( asm.FullName.Contains( "Infragistics" ) )
                        {
                            t = asm.GetType( objectType );
                            if ( t != null )
                                break;
                        }
                    }
                }
                else
                {
                    //Currently all the objects are available in the local Infragistics.Web assembly, so unless new dynamic
                    //objects get an exception cannot be thrown
                    throw new NotSupportedException();
                }
            }

            // If the type is still unresolved here, t is null and CreateInstance throws
            // ArgumentNullException.
            object col = Activator.CreateInstance( t );

            // Returns null when the created type does not implement ICollectionObject.
            return col as ICollectionObject;
        }

        #endregion Properties
        #region Methods

        public virtual int Add( ControlDataField item )
        {
            // Keys must be non-empty and unique, because FromKey and FromIDPair depend on them to
            // find a field.
            if ( String.IsNullOrEmpty( item.Key))
                throw new NotSupportedException(SR.GetString("WDG_FC_NoKey"));

            // The duplicate check is linear, so adding n fields costs O(n²) comparisons in all.
            for ( int i = 0; i < this.Count; i++ )
            {
                if ( item.Key == this[i].Key )
                    throw new NotSupportedException( String.Format(SR.GetString("WDG_FC_UniqueKey"), item.Key));
            }

            int result = this.InternalAdd( item );

            ( (ICollectionObject)item ).OnAddedToCollection( this );
            return result;
        }

        /// <summary>
        /// Insert skips the key checks that Add performs, so it can leave empty or duplicate keys
        /// in the collection.
        /// </summary>
        public virtual int Insert( int index, ControlDataField item )
        {
            int result = this.InternalInsert( index, item );

            ( (ICollectionObject)item ).OnAddedToCollection( this );

            return result;
        }

        public virtual ControlDataField FromKey( string key )
        {
            for ( int i = 0; i < this.Count; i++ )
            {
                if ( this[i].Key == key )
                    return this[i];
            }

            return null;
        }

        public virtual ControlDataField FromIDPair( IDPair idPair )
        {
            object[] keys = idPair.Key;
            // A column is named by at most one key; with a compound key this throws, rather than
            // matching on the first part.
            if ( keys != null && keys.Length > 1 )
                throw new ArgumentException(SR.GetString("WDG_FC_ColCompoundKey"));

            if ( keys != null )
            {
                string key = keys[0] as string;
                if ( !String.IsNullOrEmpty( key ) )
                    return this.FromKey( key );
            }

            // The index is used only when the key is absent or empty; an index out of range yields
            // null through the indexer.
            if ( idPair.Index != -1 )
                return this[idPair.Index];

            return null;
        }

        /// <summary>
        /// Returns a column in the grid's collection that has its visible index 
        /// the same as the one passed in.
        /// </summary>
        /// <param name="visibleIndex">The visible index of the grid column.</param>
        /// <returns>Returns <see cref="ControlDataField"/> object that has its visible index
        /// the same as the one passed in.
        /// </returns>
        public virtual ControlDataField FromVisibleIndex( int visibleIndex )
        {
            for ( int i = 0; i < this.Count; i++ )
            {
                if ( this[i].VisibleIndexResolved == visibleIndex )
                    return this[i];
            }

            return null;
        }

        protected internal string ResolveUniqueKey( string key )
        {
            // Adds underscores until the key is free; for example, if "A" and "_A" are taken, "A"
            // resolves to "__A".
            for ( ControlDataField col = FromKey( key ); col != null; col = FromKey( key ) )
                key = "_" + col.Key;

            return key;
        }

        //Made this method public for the Buttonbase. The buttonbase
        //needs to be able to show only on the far left.. so we need a method to know which 
        //one is the first by most left one(visually)
        public ControlDataField GetFirstVisbleColumn()
        {
            //If a user has the first column hidden at design time, then we cant just say
            //it will always be the second column, so the loop begins at 0
            for ( int i = 0; i < this.Count; i++ )
            {
                // Returns the field whose resolved visible index is 0, whatever its position in
                // the list, or null when none has that index.
                if (this[i].VisibleIndexResolved == 0)
                    return this[i];
            }

            //We know we will always find besides when they have implemented the grid
            //wrong.. Look ou implementors.
            return null;
        }

        protected override void OnClear()
        {
            base.OnClear();
        }

        #endregion Methods

        #region IXPathDataNavigableParent Members

        protected internal System.Collections.Hashtable XmlAttributes
        {
            get
            {
                if ( _xmlAttributes == null )
                    _xmlAttributes = new Hashtable();

                return _xmlAttributes;
            }
        }

        private void GenerateAttributes( Hashtable attributes )
        {
            // Tests the field directly, because reading XmlAttributes would allocate an empty
            // table.
            if ( this._xmlAttributes != null )
            {
                foreach ( object k in this.XmlAttributes.Keys )
                {
                    attributes[k] = this.XmlAttributes[k];
                }
            }
        }

        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        IXPathDataNavigable IXPathDataNavigableObject.Xml
        {
            get
            {
                if ( this._xml == null )
                {
                    IXPathDataNavigableObject firstChild = ((IXPathDataNavigableParent)this).GetFirstChild() as IXPathDataNavigableObject;
                    IXPathDataNavigableObject firstParentChild = ((IXPathDataNavigableParent)_grid).GetFirstChild() as IXPathDataNavigableObject;
                    IXPathDataNavigableObject nextSibling = ((IXPathDataNavigableParent)_grid).GetNextSibling( this ) as IXPathDataNavigableObject;
                    IXPathDataNavigableObject prevSibling = ((IXPathDataNavigableParent)_grid).GetPrevSibling( this ) as IXPathDataNavigableObject;

                    this._xml = new XPathDataNavigable( this, "Fields", this.Grid, firstChild, firstParentChild,
                        nextSibling, prevSibling, new XpathGenerateAttributes( this.GenerateAttributes ) );
                }

                return _xml;
            }
        }

        void IXPathDataNavigableObject.Reset()
        {
            this._xml = null;
            this.__visItemsEnumtr = null;
            this.__visEnumrtr = null;
        }

        private VisibleItemsEnumerator VisItemsEnumtr
        {
            get
            {
                if ( __visItemsEnumtr == null )
                    __visItemsEnumtr = new VisibleItemsEnumerator( this, ( this.Grid == null ) || !this.Grid.RunBot.DesignMode );

                return __visItemsEnumtr;
            }
        }

        VisibleItemsEnumerator IVisibleItemsEnumerable.GetEnumerator()
        {
            // Every call resets and returns the same shared instance, so two callers enumerating
            // at the same time disturb each other.
            VisItemsEnumtr.Reset();
            return VisItemsEnumtr;
        }

        #endregion

        #region IXPathDataNavigableChild Members

        IXPathDataNavigableParent IXPathDataNavigableChild.Parent
        {
            get
            {
                return this._grid;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int IXPathDataNavigableChild.ChildIndex
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        private VisibleItemsEnumerator VisEnumrtr
        {
            get
            {
                if ( __visEnumrtr == null )
                    __visEnumrtr = ( (IVisibleItemsEnumerable)this ).GetEnumerator();

                return this.__visEnumrtr;
            }
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetFirstChild()
        {
            IXPathDataNavigableChild result = null;
            if ( this.Count > 0 )
            {
                if ( this.VisEnumrtr.MoveNext() )
                    result = this.VisEnumrtr.Current as IXPathDataNavigableChild;
            }

            return result;
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetNextSibling( IXPathDataNavigableChild item )
        {
            // When the caller asks for the sibling of the item just visited, this fast path
            // advances one step without rescanning.
            if ( this.VisEnumrtr.Current == item )
            {
                this.VisEnumrtr.MoveNext();
            }
            else
            {
                this.VisEnumrtr.Reset();

                while ( this.VisEnumrtr.MoveNext() )
                {
                    if ( this.VisEnumrtr.Current == item )
                        break;
                }

                //We have gone past the end. Dont call MoveNext() again
                if ( this.VisEnumrtr.Current != null )
                {
                    this.VisEnumrtr.MoveNext();
                }
            }

            return this.VisEnumrtr.Current as IXPathDataNavigableChild;
        }

        IXPathDataNavigableChild IXPathDataNavigableParent.GetPrevSibling( IXPathDataNavigableChild item )
        {
            this.VisEnumrtr.Reset();

            IXPathDataNavigableChild result = null;

            while ( this.VisEnumrtr.MoveNext() )
            {
                if ( this.VisEnumrtr.Current == item )
                    break;

                result = this.VisEnumrtr.Current as IXPathDataNavigableChild;
            }

            // A null Current means the item was never found, so there is no previous sibling.
            if ( this.VisEnumrtr.Current == null )
                result = null;

            return result;
        }
    }
}
