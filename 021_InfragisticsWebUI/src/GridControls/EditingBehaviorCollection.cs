using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.GridControls
{
	#region Event Arguments

	/// <summary>
	/// Event arautments for editing events.
	/// </summary>
	public class EditingEventArgs : System.EventArgs
	{
		#region Public Properties

		/// <summary>
		/// Gets the ID of the row being edited.
		/// </summary>
		public IDPair RowID { get { return _rowID; } }

		/// <summary>
		/// Gets or sets a value indicating whether the operation is cancelled or it will be continued.
		/// </summary>
		public bool Cancel { get { return _cancel; } set { _cancel = value; } }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the EditingEventArgs class.
		/// </summary>
		public EditingEventArgs(IDPair rowID)
		{
			// The ID is stored as given. RowAddingEventArgs passes null here, so RowID can be
			// null.
			_rowID = rowID;
		}
		#endregion

		#region Private Members
		private IDPair _rowID;
		/// <summary>
		/// Starts false, so the operation goes ahead unless a handler sets Cancel to true.
		/// </summary>
		private bool _cancel;
		#endregion
	}

	/// <summary>
	/// Event arautments for edited events.
	/// </summary>
	public class EditedEventArgs : System.EventArgs
	{
		#region Public Properties

		/// <summary>
		/// Gets the ID of the row that was edited.
		/// </summary>
		public IDPair RowID { get { return _rowID; } }

		/// <summary>
		/// Gets the exception that occured while updating/deleting/adding the row.
		/// </summary>
		public System.Exception Exception { get { return _exception; } }

		/// <summary>
		/// Gets or sets a bool value that specifies whether the exception occured during updating/deleting/adding has been handled or not and should no longer be considered by the grid.
		/// </summary>
		public bool ExceptionHandled { get { return _exceptionHandled; } set { _exceptionHandled = value; } }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the EditedEventArgs class.
		/// </summary>
		public EditedEventArgs(IDPair rowID, System.Exception exception)
		{
			_rowID = rowID;
			// Exception may be null when the add, update or delete succeeded. Handlers should
			// check it before reading its members.
			_exception = exception;
		}
		#endregion

		#region Private Members

		private IDPair _rowID;
		private System.Exception _exception;
		/// <summary>
		/// Starts false, so the grid still treats the exception as its own unless a handler marks
		/// it handled.
		/// </summary>
		private bool _exceptionHandled;

		#endregion
	}

	/// <summary>
	/// Row updating event arguments to be passed to an UpdatingHandler
	/// </summary>
	/// <remarks>
	/// <seealso cref="UpdatingHandler"/>
	/// </remarks>
	public class RowUpdatingEventArgs : EditingEventArgs
	{
		#region Public Properties + fields

		/// <summary>
		/// Gets the row being updated
		/// </summary>
		public GridRecord Row { get { return _row; } }

		/// <summary>
		/// Gets the new values specified by the user for every field it checks
		/// </summary>
		public System.Collections.Hashtable Values { get { return _values; } }

		/// <summary>
		/// Gets the values the fields had before performing the update
		/// </summary>
		public System.Collections.Hashtable OldValues { get { return _oldValues; } }

		private GridRecord _row;
		private System.Collections.Hashtable _values;
		private System.Collections.Hashtable _oldValues;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RowUpdatingEventArgs class.
		/// </summary>
		public RowUpdatingEventArgs(GridRecord row, System.Collections.Hashtable values, System.Collections.Hashtable oldValues)
			: base(row.IDPair)
		{
			// The row is dereferenced in the base call for its IDPair before this body runs, so a
			// null row throws before any field is set.
			_row = row;
			// Values and OldValues are kept as the given references. Changes made by a handler to
			// these tables act on the caller's tables.
			_values = values;
			_oldValues = oldValues;
		}
		#endregion
	}

	/// <summary>
	/// RowUpdatedEventArgs to be passed to an UpdatedHandler
	/// </summary>
	/// <remarks>
	/// <seealso cref="UpdatedHandler"/>
	/// </remarks>
	public class RowUpdatedEventArgs : EditedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RowUpdatedEventArgs class.
		/// </summary>
		public RowUpdatedEventArgs(IDPair rowID, Exception exception)
			: base(rowID, exception)
		{
		}
		#endregion
	}


	/// <summary>
	/// Row Deleting event argumnets  being passed to a DeletingHandler
	/// </summary>
	/// <remarks>
	/// <seealso cref="DeletingHandler"/>
	/// </remarks>
	public class RowDeletingEventArgs : System.EventArgs
	{
		#region Public Properties

		/// <summary>
		/// gets the row being deleted
		/// </summary>
		public GridRecord Row { get{ return _row;} }
		
		/// <summary>
		/// Gets or sets a value indicating whether the deleting operation is cancelled or it will be continued
		/// </summary>
		public bool Cancel { get{ return _cancel;} set{_cancel = value;} }
		
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RowDeletingEventArgs class.
		/// </summary>
		public RowDeletingEventArgs(GridRecord row)
		{
			// This class derives straight from EventArgs, not EditingEventArgs. It has no RowID,
			// and its own Cancel is the only way to stop the delete.
			_row = row;
		}
		#endregion

		private GridRecord _row;
		/// <summary>
		/// Starts false, so the delete proceeds unless a handler cancels it.
		/// </summary>
		private bool _cancel;	
	}

	/// <summary>
	/// RowDeletedEventsArgs to be passed to a DeletedHandler
	/// </summary>
	/// <remarks>
	/// <seealso cref="DeletedHandler"/>
	/// </remarks>
	public class RowDeletedEventArgs : EditedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RowDeletedEventArgs class.
		/// </summary>
		public RowDeletedEventArgs(IDPair rowID, Exception exception)
			: base(rowID, exception)
		{
		}
		#endregion
	}

	/// <summary>
	/// RowAddingEventArgs to be passed to a RowAddingHandler
	/// </summary>
	/// <remarks>
	/// <seealso cref="RowAddingHandler"/>
	/// </remarks>
	public class RowAddingEventArgs : EditingEventArgs
	{
		#region Public Properties + Fields

		/// <summary>
		/// Gets the values specified by the user.
		/// </summary>
		public System.Collections.Hashtable Values { get{ return _values;} }
		
		#endregion

		/// <summary>
		/// These are the only data for a new row. The base gets a null ID, so RowID is always null
		/// in this event.
		/// </summary>
		private System.Collections.Hashtable	_values;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RowAddingEventArgs class.
		/// </summary>
		public RowAddingEventArgs(System.Collections.Hashtable values)
			: base(null)
		{
			// The table is stored by reference, not copied.
			_values = values;
		}
		#endregion
	}

	/// <summary>
	/// RowAddedEventArgs to be passed to a RowAddedHandler
	/// </summary>
	/// <remarks>
	/// <seealso cref="RowAddedHandler"/>
	/// </remarks>
	public class RowAddedEventArgs : EditedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RowAddedEventArgs class.
		/// </summary>
		public RowAddedEventArgs(IDPair rowID, Exception exception)
			: base(rowID, exception)
		{
		}
		#endregion
	}

	#endregion

	/// <summary>
	/// Collection of behaviors for the editing functionality.
	/// </summary>
	public class EditingBehaviorCollection : GridBehaviorCollection
    {
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EditingBehaviorCollection"/> class.
		/// </summary>
		public EditingBehaviorCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EditingBehaviorCollection"/> class.
		/// </summary>
		public EditingBehaviorCollection(EditingCore editingBehavior, System.Web.UI.WebControls.WebControl controlMain)
		{
			// Only this constructor sets the owning EditingCore and the main control. The
			// parameterless one leaves EditingBehavior null until the setter is used.
			this._editingBehavior = editingBehavior;
			this.ControlMain = controlMain;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the <see cref="EditingCore"/> behavior that owns this collection.
		/// </summary>
		public EditingCore EditingBehavior
		{
			get { return this._editingBehavior; }
			set { this._editingBehavior = value; }

		}

		/// <summary>
		/// Gets a reference to the <see cref="RowDeleting"/>.
		/// </summary>
		[LocalizedDescription("LD_WDG_P_Deleting")]
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowDeleting RowDeleting
		{
			get 
			{
				// The lookup runs only while the cached field is null. Once a RowDeleting is
				// found, later calls return that same instance without searching again. If none is
				// present, each access searches again and returns null.
				if (_deleting == null)				
				{
					_deleting = this.GetBehavior<RowDeleting>();
				}
				return this._deleting; 
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="RowAdding"/>.
		/// </summary>
		[LocalizedDescription("LD_WDG_P_AddNewRow")]
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowAdding RowAdding
		{
			get 
			{
				// Same lazy pattern as RowDeleting: the first non-null result of GetBehavior is
				// cached for the life of this collection, and a missing behavior gives null.
				if (_rowAdding == null)				
				{
					_rowAdding = this.GetBehavior<RowAdding>();
				}
				return this._rowAdding; 
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="CellEditing"/>.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CellEditing CellEditing
		{
			get 
			{
				// Cached on first successful lookup. A null result is not cached, so the search
				// repeats until a CellEditing behavior exists.
				if (_cellEditing == null)				
				{
					_cellEditing = this.GetBehavior<CellEditing>();
				}
				return this._cellEditing; 
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="RowEditingTemplate"/>.
		/// </summary>
		[LocalizedDescription("LD_WDG_P_RowEditTemplate")]
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowEditingTemplate RowEditTemplate
		{
			get 
			{
				// Cached on first successful lookup. Callers must handle null when no
				// RowEditingTemplate behavior has been added.
				if (_rowEditTemplate == null)				
				{
					_rowEditTemplate = this.GetBehavior<RowEditingTemplate>();
				}
				return this._rowEditTemplate; 
			}
		}

		#endregion

		#region Fields

		private EditingCore _editingBehavior;
		private RowDeleting _deleting;
		private RowAdding _rowAdding;
		private CellEditing _cellEditing;
		private RowEditingTemplate _rowEditTemplate;

		#endregion
    }
}
