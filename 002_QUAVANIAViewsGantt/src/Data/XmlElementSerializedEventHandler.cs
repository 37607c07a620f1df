/*
 * Declares the handler signature for events that carry XmlElementSerializedEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Data
{
    public delegate void XmlElementSerializedEventHandler( object sender, XmlElementSerializedEventArgs e );
}
