/*
 * Footer variant of the caption collection: the node is named Footer and each item is the field's
 * FooterCaption.
 */
namespace Infragistics.Web.UI.GridControls
{
    public class FooterCaptionCollection : FieldCaptionCollection
    {
        public FooterCaptionCollection( FieldCollection fields ) : base( fields )
        {
        }

        protected override string NodeName
        {
            get { return "Footer"; }
        }

        protected override FieldCaption GetItem( int index )
        {
            return this.Fields[index].FooterCaption;
        }
    }
}
