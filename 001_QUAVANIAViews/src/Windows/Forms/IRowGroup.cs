namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Groups the rows of a TreeTable.
	/// </summary>
	public interface IRowGroup
	{
	}
}
