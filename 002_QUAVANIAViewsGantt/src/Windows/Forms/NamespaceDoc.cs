namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// This class doesn't really exist,
	/// it is merely a placeholder for most of the 
	/// namespace's documentation.
	/// </summary>
	class NamespaceDoc
	{
	}
}
