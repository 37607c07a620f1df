namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Decides which nodes of a tree model a TreeTable shows.
	/// </summary>
	public interface IRowFilter
	{
	}
}
