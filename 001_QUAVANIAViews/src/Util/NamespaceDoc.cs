using System.Windows.Forms;

namespace QUAVANIA.Views.Util
{
	/// <summary>
	/// This class is intentionally empty except comments. It is the place to
	/// put comments that are not entirely related to a particular member of
	/// the namespace, but rather of the namespace in whole.
	/// </summary>
	class NamespaceDoc
	{
	}
}
