namespace WIA
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of VideoPreviewClass: same IID as IVideoPreview, and
    /// "new VideoPreview()" creates a VideoPreviewClass.
    /// </summary>
    [ComImport, Guid("4DDC737E-B426-4FB7-AD48-7448F53E5CB6"), CoClass(typeof(VideoPreviewClass))]
    public interface VideoPreview : IVideoPreview
    {
    }
}
