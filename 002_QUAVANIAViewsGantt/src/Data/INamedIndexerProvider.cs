/*
 * Declares a contract for reading and writing object values looked up by a string name.
 */
namespace QUAVANIA.Views.Gantt.Data
{
    public interface INamedIndexerProvider
    {
        object this[ string name ]
        { get; set; }
    }
}
