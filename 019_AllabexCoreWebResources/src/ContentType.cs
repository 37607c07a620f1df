/*
 * Holds the MIME type strings that the resource loader assigns to responses, chosen by file
 * extension; the struct carries only constants and no instance state.
 */
namespace Allabex.Core.WebResources
{
    public struct ContentType
    {
        public const string ApplicationActiveX = "application/x-msdownload";
        public const string ImageBmp = "image/bmp";
        public const string ImageGif = "image/gif";
        public const string ImageJpeg = "image/jpeg";
        public const string ImagePng = "image/png";
        public const string TextComponent = "text/x-component";
        public const string TextCss = "text/css";
        public const string TextHtml = "text/html";
        public const string TextJavascript = "application/x-javascript";
        public const string TextXml = "text/xml";
    }
}
