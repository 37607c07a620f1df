/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace QUAVANIA.Views.Gantt.Web.UI
{
	internal class NamespaceDoc
	{
	}
}
