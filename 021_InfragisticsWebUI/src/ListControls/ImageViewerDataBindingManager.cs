/*
 * Adapts WebImageViewer to the generic data-binding manager. The manager binds into the viewer's
 * Items collection and gets each new item from the viewer. It reports each bound item back to the
 * viewer as ImageItemEventArgs and takes its default field mapping from the viewer's
 * ImageItemBinding.
 */
#region Using
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

using Infragistics.Web.UI.Framework.Data;
using Infragistics.Web.UI.Framework;

#endregion // Using

namespace Infragistics.Web.UI.ListControls
{
    public class ImageViewerDataBindingManager : DataBindingManager
    {
        WebImageViewer _imageViewer;
        public ImageViewerDataBindingManager(WebControl control)
            : base(control)
        {
            // The control is expected to be a WebImageViewer. Any other control leaves this field
            // null, and every override below then fails.
            _imageViewer = control as WebImageViewer;
        }

        protected internal override IList CreateCollection(IDataObject parent)
        {
            // The parent is ignored, so all bound items land in one flat Items collection.
            return _imageViewer.Items;
        }
        protected internal override IDataObject CreateWebObject(IList collection)
        {
            ImageItemCollection ls = collection as ImageItemCollection;

            // The new item is added to the collection before it is returned for binding.
            CollectionUIObject kitem = _imageViewer.CallCreateItem();
            ls.Add(kitem as ImageItem);
            return kitem;
        }

        protected internal override void OnItemBound(IDataObject dataObject)
        {
            _imageViewer.CallOnItemBound(new ImageItemEventArgs(dataObject as ImageItem));
        }

        public override DataBinding GetDefaultBinding()
        {
            return _imageViewer.ImageItemBinding;
        }
    }
}
