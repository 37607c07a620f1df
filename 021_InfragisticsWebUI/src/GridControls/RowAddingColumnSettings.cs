using System;
using System.Web.UI;
namespace Infragistics.Web.UI.GridControls
{
	/// <summary>
	/// Typed collection of RowAddingColumnSetting, reachable by position or by column key.
	/// </summary>
	public class RowAddingColumnSettings : ColumnSettingCollection
	{
		#region Constructor

		public RowAddingColumnSettings( WebDataGrid grid ) : base( grid )
		{
		}

		public RowAddingColumnSettings()
		{
		}

		#endregion //Constructor

        #region Public Methods

        /// <summary>
        /// Adds a RowAddingColumnSetting object to the collection.
        /// </summary>
        /// <param name="columnSetting">The RowAddingColumnSetting object to add into the collection.</param>
        public void Add( RowAddingColumnSetting columnSetting )
        {
            this.InternalAdd( columnSetting );

            // The dirty mark is set only while view state is being tracked. Items added before
            // tracking starts are treated as markup state, not as changes to persist.
            if ( ((IStateManager)this).IsTrackingViewState )
                this.SetDirty();
        }

        /// <summary>
        /// Gets the index of RowAddingColumnSetting object within the collection.
        /// </summary>
        /// <param name="item">The RowAddingColumnSetting object to search for.</param>
        /// <returns>The zero-based index of the RowAddingColumnSetting in the collection or -1 if the item was not found.</returns>
        public int IndexOf( RowAddingColumnSetting item )
        {
            // Returns -1 when the item is not in the collection.
            return base.IndexOf( item );
        }

        /// <summary>
        /// Inserts a RowAddingColumnSetting object into the collection.
        /// </summary>
        /// <param name="index">The index at which the RowAddingColumnSetting object should be inserted.</param>
        public void Insert( int index, RowAddingColumnSetting item )
        {
            // Unlike Add, this does not mark the collection dirty, even while view state is being
            // tracked.
            base.InternalInsert( index, item );
        }

        /// <summary>
        /// Determines whether a RowAddingColumnSetting object is in the collection.
        /// </summary>
        /// <param name="item">The RowAddingColumnSetting object to locate in the collection.</param>
        /// <returns>True if the value is found; otherwise, false.</returns>
        public bool Contains( RowAddingColumnSetting item )
        {
            return base.Contains(item);
        }

        /// <summary>
        /// Removes a RowAddingColumnSetting object from the collection.
        /// </summary>
        /// <param name="item">The RowAddingColumnSetting object to be removed from the collection.</param>
        public void Remove( RowAddingColumnSetting item )
        {
            // Unlike Add, this does not mark the collection dirty, even while view state is being
            // tracked.
            this.InternalRemove( item );
        }

        #endregion //Public Methods	
    
        #region Public Properties
		
		/// <summary>
        /// Gets or sets the RowAddingColumnSetting at a certain index.
		/// </summary>
        public RowAddingColumnSetting this[int index]
		{
			get
			{
				// The cast throws if a different kind of setting was stored at this position.
				return (RowAddingColumnSetting)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

        ///<summary>
        ///Gets the RowAddingColumnSetting of the specified columnKey.
        ///</summary>
        ///<value>RowAddingColumnSetting</value>
        public RowAddingColumnSetting this[string columnKey]
        {
            get
            {
                // Returns null when no setting has this key, or when the setting is not a
                // RowAddingColumnSetting.
                return base[columnKey] as RowAddingColumnSetting;
            }
        }

        #endregion //Public Properties

		#region Base class overrides

		/// <summary>
		/// Every setting restored from state is made as a RowAddingColumnSetting bound to this
		/// grid, whatever objectType says.
		/// </summary>
		protected internal override ICollectionObject CreateCollectionObject(string objectType)
		{
			return new RowAddingColumnSetting( this.Grid );
		}

		#endregion //Base class overrides
    }
}
