namespace QUAVANIA.Views.Windows.Forms.Printing
{
    /// <summary>
    /// This namespace encapsulates basic UI elements used to interact
    /// with the application user. Focus was put on printing operations.
    /// </summary>
    internal class NamespaceDoc
    {
#pragma warning disable
        /// <summary>
        /// This class exists only to carry the namespace summary above.
        /// </summary>
        public NamespaceDoc()
        {
        }
#pragma warning restore
    }
}
