/*
 * Declares the action kinds and handler signatures for table column, table selection and tree
 * model change notifications.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QUAVANIA.Views.Windows.Forms
{
	public enum TableColumnsChangeAction
	{
		ColumnsCleared,
		ColumnsAdded,
		ColumnsRemoved,
		ColumnReplaced,
		ColumnMoved,
	};

	public delegate void TableColumnsChangeEventHandler( 
			object sender, TableColumnsChangeEventArgs e );

	public delegate void TableSelectionChangedEventHandler( 
			object sender, TableSelectionChangedEventArgs e );


	public enum TreeModelAction
	{
		Add,
		Delete,
		Move,
		PropertyChange,
		Reset,
		// Other names the files use for the same actions.
		InsertChildren = Add, InsertAction = Add,
		RemoveChildren = Delete, Remove = Delete, DeleteAction = Delete
	};

	public delegate void TreeModelChangeEventHandler( object sender, 
			TreeModelChangeEventArgs e );
}
