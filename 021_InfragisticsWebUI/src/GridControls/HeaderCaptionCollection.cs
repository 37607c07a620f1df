/*
 * Header variant of the caption collection: the node is named Header and each item is the field's
 * HeaderCaption.
 */
namespace Infragistics.Web.UI.GridControls
{
    public class HeaderCaptionCollection : FieldCaptionCollection
    {
        public HeaderCaptionCollection( FieldCollection fields ) : base( fields )
        {
        }

        protected override string NodeName
        {
            get { return "Header"; }
        }

        protected override FieldCaption GetItem( int index )
        {
            return this.Fields[index].HeaderCaption;
        }
    }
}
