/*
 * Empty internal class with no members and no state.
 */
using System.Windows.Forms;

namespace QUAVANIA.Views.Util.Collections
{
	class NamespaceDoc
	{
	}
}
