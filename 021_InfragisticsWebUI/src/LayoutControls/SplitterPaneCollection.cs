using System;
using System.Web.UI;
using System.ComponentModel;

namespace Infragistics.Web.UI.LayoutControls
{
	/// <summary>
	/// A strongly typed collection of <see cref="SplitterPane"/> objects.
	/// </summary>
	[ToolboxItem( false )]
    public class SplitterPaneCollection : LayoutPaneCollection
	{
		#region Internal properties

		internal WebSplitter WebSplitter
		{
			get
			{
				// This returns null when the owner control is not a WebSplitter.
				return this.ControlMain as WebSplitter;
			}
		}

		#endregion

		/// <summary>
		/// Creates and adds new <see cref="SplitterPane"/> object to the collection.
		/// </summary>
		/// <returns>Returns the newly added<see cref="SplitterPane"/> object.</returns>
		public SplitterPane Add( )
		{
			// The cast assumes that CreateLayoutPane produces a SplitterPane in this collection.
			SplitterPane pane =  ( SplitterPane ) this.CreateLayoutPane( );
			// The new pane is appended at the end of the collection and returned to the caller.
			this.Add( pane );

			return pane;
		}

		/// <summary>
        /// Adds a<see cref="SplitterPane"/> object to the end of the collection.
		/// </summary>
		/// <param name="pane">The<see cref="SplitterPane"/> object to add to the end of the collection.</param>
		public void Add( SplitterPane pane)     
		{
			// All adds and inserts go through the base InternalAdd and InternalInsert, so
			// base-class bookkeeping is kept.
			this.InternalAdd( pane );
		}

		/// <summary>
        /// Inserts a <see cref="SplitterPane"/> object into the collection at the specified index.
		/// </summary>
		/// <param name="index">The location in the collection where you want to add the <see cref="SplitterPane"/> object.</param>
		/// <param name="pane">The<see cref="SplitterPane"/> object to insert. The object can be <b>null</b>.</param>
		public void Insert( int index, SplitterPane pane )
		{
			this.InternalInsert( index, pane );
		}
		
		/// <summary>
        /// Removes the specified <see cref="SplitterPane"/> object from the collection.
		/// </summary>
		/// <param name="pane">The<see cref="SplitterPane"/> object to remove from the collection.</param>
        public void Remove( SplitterPane pane )
		{
			base.Remove( pane );
		}

		/// <summary>
        /// Determines the index of a<see cref="SplitterPane"/> object in the collection.
		/// </summary>
		/// <param name="pane">The<see cref="SplitterPane"/> object for which to return the index.</param>
		/// <returns>An integer value that represents the position of a<see cref="SplitterPane"/> object in the collection.</returns>
		public int IndexOf( SplitterPane pane )
		{
			return base.IndexOf( pane );
		}

		/// <summary>
        /// Determines whether a<see cref="SplitterPane"/> object is in the collection.
		/// </summary>
		/// <param name="pane">The<see cref="SplitterPane"/> to verify.</param>
		/// <returns>true if the pane is in the collection; otherwise, false.</returns>
        public bool Contains( SplitterPane pane )
		{
			return base.Contains( pane );
		}

		/// <summary>
        /// A <see cref="SplitterPane"/> object at the specified index.
		/// </summary>
        public SplitterPane this[ int index ]
		{
			get
			{
                // The cast throws if a pane of another type was placed in the base list.
                return ( SplitterPane ) base[ index ];
			}
			set
			{
				base[ index ] = value;
			}
		}
	}
}
