/*
 * Empty class with no members, declared in the QUAVANIA.Views.Gantt namespace.
 */
namespace QUAVANIA.Views.Gantt {
    class NamespaceDoc {
    }
}
