/*
 * Serves resources embedded in two listed assemblies to browsers, either as static files under
 * temp/static or through the WebResourceHelper.axd handler. GetWebResourceUrl first looks for a
 * cached copy named from the App_Code version, assembly and resource. If there is none, it gets
 * the stream from Load, writes it to that file and returns the file's URL. If anything fails,
 * CreateWebResourceUrl packs the request into one base64 query parameter instead. ProcessRequest
 * decodes that parameter and calls WriteResourceToOutputStream, which answers 304 or streams the
 * content, expanding placeholders in text. Application state holds each assembly's sorted list of
 * resource names, keyed by full assembly name.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Web;
using System.Security;
using System.Text;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using Allabex.Core.Logging;
using Allabex.Core.ResourcesHelper;
using Allabex.Core.Utils;

namespace Allabex.Core.WebResources
{
    /// <summary>
    /// Handles requests for WebResourceHelper.axd and offers static helpers that pages call to
    /// build resource URLs. IsReusable returns true, so one instance may serve many requests; its
    /// only instance field is the read-only buffer size.
    /// </summary>
    public class WebResourceHelper : IHttpHandler
    {
        /// <summary>
        /// Chunk size used when copying content to the response in WriteResourceToOutputStream.
        /// </summary>
        private readonly int bufferSize = 1024;

        // The assemblies whose resources the site's pages hand out (GetWebResourceUrl, GetAssociatedImageUrl).
        private static readonly string[] servedAssemblies = { "Allabex.Core.WebResources", "Allabex.Core.Resources" };

        #region IHttpHandler Members

        public void ProcessRequest(HttpContext context)
        {
            string assembly = null;
            string resourceName = null;
            string extension = null;
            string timeStamp = null;
            string format = null;
            var b_format = false;
            // The query string carries one base64 value built by CreateWebResourceUrl; a missing p
            // decodes to an empty string, so no keys get set.
            var encodedData = DecodeFrom64(context.Request.QueryString["p"]);

            string key;
            string value;

            // Each entry has the form k=value: the first character is the key and everything after
            // the second character is the value, so "a=Foo.dll" gives key "a" and value "Foo.dll".
            // The leading '&' yields an empty entry that RemoveEmptyEntries drops; unknown keys
            // are ignored and a later duplicate overwrites an earlier one.
            foreach (var q in encodedData.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                key = q.Substring(0, 1);
                value = q.Substring(2);

                switch (key.ToLower())
                {
                    case "a":
                        assembly = value;
                        break;
                    case "r":
                        resourceName = value;
                        break;
                    case "e":
                        extension = value;
                        break;
                    case "t":
                        timeStamp = value;
                        break;
                    case "f":
                        format = value;
                        break;
                }
            }

            // The flag arrives as bool.ToString() text ("True" or "False"); unparsable text leaves
            // b_format false.
            if (!string.IsNullOrEmpty(format))
            {
                bool.TryParse(format, out b_format);
            }
            
            Loggers.Main.InfoFormat(
                " assembly={0} resourceName{1}extension{2}timeStamp{3}m_format{4}"
                , assembly.ToString()
                , resourceName
                , extension
                , timeStamp
                , b_format);

            // cache is passed as true, so a full response from this path gets public caching
            // headers.
            WriteResourceToOutputStream(context, assembly, resourceName, extension, timeStamp, true, b_format);
            // Response.End stops further processing, so nothing else is appended after the
            // resource.
            context.Response.End();
        }

        public bool IsReusable
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Resolves a resource to a stream and a content type. The pseudo-extension "ext" draws an
        /// image through ResourceHelper.ExtractAssociatedImage rather than reading an assembly.
        /// Otherwise the assembly must be in servedAssemblies, and the resource is matched exactly,
        /// then through AssemblyFindResource, then replaced by a fixed warning icon name. That name
        /// must appear in the sorted manifest list. substitute is always returned true, and
        /// exceptions reach the caller unchanged.
        /// </summary>
        public static Stream Load(string assembly, string resourceName, string extension, out string contentType, out bool substitute)
        {
            try
            {
                contentType = ContentType.TextHtml;
                substitute = true;

                if (String.Compare(extension, "ext", true) == 0)
                {
                    // The image is left with the stream position at its end;
                    // WriteResourceToOutputStream resets the position before copying non-text
                    // content.
                    var memoryStream = new MemoryStream();
                    contentType = ContentType.ImageJpeg;
                    var i = ResourceHelper.ExtractAssociatedImage(resourceName);
                    i.Save(memoryStream, ImageFormat.Png);
                    return memoryStream;
                }

                Assembly loadedAssembly;

                // Only the simple name from the display name is checked, so version, culture and
                // key token do not affect acceptance.
                if (Array.IndexOf(servedAssemblies, new AssemblyName(assembly).Name) < 0)
                    throw new ArgumentException(string.Format("The assembly '{0}' serves no web resources", assembly), assembly);

                try
                {
                    // When loading by name cannot find the file, ReflectionHelper.GetAssembly is
                    // asked for the same name.
                    loadedAssembly = Assembly.Load(assembly);
                }
                catch (FileNotFoundException)
                {
                    loadedAssembly = ReflectionHelper.GetAssembly(assembly);
                }

                // Asserts an empty file permission only around reading the assembly file's
                // creation time; the finally block reverts it so it does not outlive this step.
                var fileRegion = new FileIOPermission(PermissionState.None);
                fileRegion.Assert();

                long timeTicks;

                try
                {
                    var location = new Uri(loadedAssembly.CodeBase);
                    timeTicks = File.GetCreationTimeUtc(location.LocalPath).Ticks;
                }
                finally
                {
                    CodeAccessPermission.RevertAssert();
                }

                // The first request for an assembly fills this cache, sorted case-insensitively so
                // the BinarySearch below can use the same comparer.
                var names = HttpContext.Current.Application[loadedAssembly.FullName] as string[];

                if (names == null)
                {
                    names = loadedAssembly.GetManifestResourceNames();
                    Array.Sort(names, CaseInsensitiveComparer.Default);
                    HttpContext.Current.Application[loadedAssembly.FullName] = names;
                }

                if (names.Length > 0)
                {
                    string fullName = null;
                    if (ResourceHelper.AssemblyContainsResource(loadedAssembly, resourceName))
                    {
                        fullName = resourceName;
                    }
                    else
                    {
                        fullName = ResourceHelper.AssemblyFindResource(loadedAssembly, resourceName, extension);
                    }

                    // An unresolved name falls back to a fixed icon name, which still has to be in
                    // this assembly's manifest list to be served.
                    if (fullName == null)
                        fullName = "Allabex.Core.Resources.icons.warning.png";
                    

                    // BinarySearch gives a negative value when the name is absent, which leads to
                    // the "does not contain" exception below.
                    int j = Array.BinarySearch(names, fullName, CaseInsensitiveComparer.Default);

                    if (j > -1)
                    {
                        Stream stream = new MemoryStream();
                        
                        // The extension, not the resource, picks the content type; the match is
                        // case-sensitive, so "PNG" lands in the default TextHtml branch.
                        switch (extension)
                        {
                            case "ico":
                            case "png":
                            case "jpeg":
                            case "bmp":
                            case "gif":
                                contentType = ContentType.ImageJpeg;
                                // Image extensions are re-encoded as PNG and rewound so readers
                                // start at the first byte.
                                var i = ResourceHelper.LoadImage(loadedAssembly, fullName, true);
                                i.Save(stream, ImageFormat.Png);
                                stream.Position = 0;
                                break;
                            case "js":
                                contentType = ContentType.TextJavascript;
                                stream = ResourceHelper.LoadStream(loadedAssembly, fullName);
                                break;
                            case "dll":
                                contentType = ContentType.ApplicationActiveX;
                                stream = ResourceHelper.LoadStream(loadedAssembly, fullName);
                                break;
                            case "css":
                                contentType = ContentType.TextCss;
                                stream = ResourceHelper.LoadStream(loadedAssembly, fullName);
                                break;
                            default:
                                contentType = ContentType.TextHtml;
                                stream = ResourceHelper.LoadStream(loadedAssembly, fullName);
                                break;
                        }

                        return stream;
                    }
                    throw new ArgumentException(string.Format("The assembly '{0}' does not contain a resource called '{1}'", assembly, resourceName), resourceName);
                }
                throw new ArgumentException(string.Format("The assembly '{0}' contains no resources", assembly), assembly);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the ETag value by hashing the UTF-8 bytes with MD5 and turning the digest back
        /// into a string with UTF-8, so equal input gives equal tag text.
        /// </summary>
        public string Md5GetHash(string strChange)
        {
            byte[] ps = Encoding.UTF8.GetBytes(strChange);
            MD5 md5 = new MD5CryptoServiceProvider();
            string hash = Encoding.UTF8.GetString(md5.ComputeHash(ps));

            return hash;
        }

        /// <summary>
        /// "ext" makes Load draw the image for this file extension, and the cached copy is stored
        /// as a .png.
        /// </summary>
        public static string GetAssociatedImageUrl(string extension)
        {
            return GetWebResourceUrl("Allabex.Core.WebResources.dll", extension, "ext");
        }

        /// <summary>
        /// ASCII encoding turns non-ASCII characters into '?', so only ASCII text round-trips
        /// through DecodeFrom64; "Hi" encodes to "SGk=".
        /// </summary>
        public static string EncodeTo64(string toEncode)
        {
            if (string.IsNullOrEmpty(toEncode))
                return string.Empty;

            var toEncodeAsBytes = Encoding.ASCII.GetBytes(toEncode);
            var returnValue = Convert.ToBase64String(toEncodeAsBytes);

            return returnValue;
        }

        public static string DecodeFrom64(string encodedData)
        {
            if (string.IsNullOrEmpty(encodedData))
                return string.Empty;

            // Throws FormatException when the text is not valid base64.
            var encodedDataAsBytes = Convert.FromBase64String(encodedData);
            var returnValue = Encoding.ASCII.GetString(encodedDataAsBytes);

            return returnValue;
        }

        private static string version = Assembly.Load("App_Code").GetName().Version.ToString().Replace('.', '_');

        public static string GetWebResourceUrl(string assemblyName, string resourceName, string extension)
        {
            return GetWebResourceUrl(assemblyName, resourceName, extension, false);
        }

        /// <summary>
        /// Copies from into to in 4096-byte chunks, starting at from's current position. If nothing
        /// was written, it decodes an image from from and saves it into to as PNG.
        /// </summary>
        public static void Write(Stream from, Stream to)
        {
            byte[] bytes = new byte[4096];

            int n = 0;
            while ((n = from.Read(bytes, 0, bytes.Length)) > 0)
                to.Write(bytes, 0, n);

            if (to.Length.Equals(0))
            {
                var i = Image.FromStream(from);

                if (i != null)
                {
                    i.Save(to, ImageFormat.Png);
                }
            }
        }

        /// <summary>
        /// Returns the URL of a static copy under
        /// ~/temp/static/{version}/{assembly}/{resource}.{extension}, creating the copy on first
        /// use. For example, "Allabex.Core.Resources.dll", "logo" and "png" with version 1_0_0_0
        /// give temp/static/1_0_0_0/Allabex_Core_Resources_dll/logo.png. Any exception switches to
        /// a handler URL, and format is used only there.
        /// </summary>
        public static string GetWebResourceUrl(string assemblyName, string resourceName, string extension, bool format)
        {
            // A null or empty resource name gives an empty URL.
            if (string.IsNullOrEmpty(resourceName))
                return string.Empty;

            try
            {
                var assemblyPath = assemblyName.Replace('.', '_');

                // The template's backslashes become the platform separator; "ext" is stored as png
                // because Load renders those images as PNG.
                var cachingPath = string.Format(@"{0}\temp\static\{1}\{2}\{3}.{4}".Replace('\\', Path.DirectorySeparatorChar)
                , AppDomain.CurrentDomain.BaseDirectory
                , version
                ,assemblyPath
                ,resourceName
                , extension == "ext" ? "png" : extension);

                // An existing file is reused without checking its content; it is replaced only
                // when the version folder changes.
                if (File.Exists(cachingPath))
                {
                    string result = new System.Web.UI.Page().ResolveClientUrl(VirtualPathUtility.ToAbsolute(string.Format("~/temp/static/{0}/{1}/{2}.{3}", version, assemblyPath, resourceName, extension == "ext" ? "png" : extension)));

                    return result;
                }

                // get assemblyName
                var assemblyFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\bin\\".Replace('\\', Path.DirectorySeparatorChar) + assemblyName;

                Assembly assemblyObject = null;

                try
                {
                    // Loads the assembly from bin by file name; if that file is missing,
                    // ReflectionHelper.GetAssembly is tried with the same name.
                    assemblyObject = Assembly.LoadFrom(assemblyFilePath);
                }
                catch (FileNotFoundException)
                {
                    assemblyObject = ReflectionHelper.GetAssembly(assemblyName);
                }

                // The version and assembly folder must exist before File.Create can create the
                // file.
                if(!Directory.Exists(string.Format(@"{0}\temp\static\{1}\{2}".Replace('\\', Path.DirectorySeparatorChar), AppDomain.CurrentDomain.BaseDirectory, version, assemblyPath)))
                    Directory.CreateDirectory(string.Format(@"{0}\temp\static\{1}\{2}".Replace('\\', Path.DirectorySeparatorChar), AppDomain.CurrentDomain.BaseDirectory, version, assemblyPath));

                // A failed write removes the partial file, so the next call makes it again; a file
                // that another request is still writing makes File.Create throw and is left alone.
                var fileStream = File.Create(cachingPath);
                try
                {
                    using (fileStream)
                    {
                        string contentType;
                        bool subsitution;

                        // Passes the full display name to Load, whose allow-list check compares
                        // only the simple name.
                        using (var stream = Load(assemblyObject.GetName().ToString(), resourceName, extension, out contentType, out subsitution))
                        {
                            Write(stream, fileStream);
                        }
                    }
                }
                catch (Exception)
                {
                    File.Delete(cachingPath);
                    throw;
                }

                // Builds the client URL from the same path pieces used for cachingPath.
                string result1 = new System.Web.UI.Page().ResolveClientUrl(VirtualPathUtility.ToAbsolute(string.Format("~/temp/static/{0}/{1}/{2}.{3}", version, assemblyPath, resourceName, extension == "ext" ? "png" : extension)));

                return result1;
            }
            catch (Exception)
            {
                // get assemblyName
                var assemblyFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\bin\\".Replace('\\', Path.DirectorySeparatorChar) + assemblyName;

                // Fallback path: loads the assembly again in the same two ways, then builds a
                // handler URL instead of a static file URL.
                Assembly assemblyObject = null;

                try
                {
                    assemblyObject = Assembly.LoadFrom(assemblyFilePath);
                }
                catch (FileNotFoundException)
                {
                    assemblyObject = ReflectionHelper.GetAssembly(assemblyName);
                }

                var assembly = assemblyObject.GetType();

                var location = new Uri(assemblyObject.CodeBase);
                DateTime lastWriteTime = File.GetCreationTimeUtc(location.LocalPath);
                // The timestamp is the assembly file's UTC creation time formatted with the
                // current culture; WriteResourceToOutputStream parses it back with
                // Convert.ToDateTime and DateTime.Parse.
                string resourceUrl = CreateWebResourceUrl(assemblyObject.GetName().ToString(), resourceName, extension, lastWriteTime.ToString(), format);

                return resourceUrl;
            }
        }

        /// <summary>
        /// Saves a caller-supplied image once as ~/temp/static/{resourceName}.png and returns its
        /// URL; later calls with the same name return the existing file and ignore the image passed
        /// in.
        /// </summary>
        public static string GetWebResourceUrl(string resourceName, Image image)
        {
            var cachingPath = string.Format(@"{0}\temp\static\{1}.{2}".Replace('\\', Path.DirectorySeparatorChar),
                                               AppDomain.CurrentDomain.BaseDirectory,
                                               resourceName,
                                               "png");

            if (File.Exists(cachingPath))
            {
                string r1 = new System.Web.UI.Page().ResolveClientUrl(VirtualPathUtility.ToAbsolute(string.Format("~/temp/static/{0}.{1}", resourceName, "png")));
                return r1;
            }

            if (!Directory.Exists(string.Format(@"{0}\temp\static\".Replace('\\', Path.DirectorySeparatorChar), AppDomain.CurrentDomain.BaseDirectory)))
                Directory.CreateDirectory(string.Format(@"{0}\temp\static\".Replace('\\', Path.DirectorySeparatorChar), AppDomain.CurrentDomain.BaseDirectory));

            image.Save(cachingPath);

            string r22 = new System.Web.UI.Page().ResolveClientUrl(VirtualPathUtility.ToAbsolute(string.Format("~/temp/static/{0}.{1}", resourceName, "png")));

            return r22;
        }

        /// <summary>
        /// Packs the parameters into one base64 p value. Resource "a.js" gives
        /// "&amp;a=...&amp;r=a.js&amp;e=js&amp;t=...&amp;f=False" before encoding, and
        /// ProcessRequest splits it back on '&amp;', so values must not contain '&amp;'.
        /// </summary>
        internal static string CreateWebResourceUrl(string assemblyName, string resourceName, string extension, string timeStamp, bool format)
        {
            // Resolves the handler path against the application root.
            string relativeWebResourceUrl = VirtualPathUtility.ToAbsolute("~/WebResourceHelper.axd");

            string r = relativeWebResourceUrl.ToString()
                    + "?p="
                    + EncodeTo64("&a=" + assemblyName
                                 + "&r=" + resourceName
                                 + "&e=" + extension
                                 + "&t=" + timeStamp
                                 + "&f=" + format);

            return r;
        }

        // helper method for writing resources to Http output stream, ala WebResource.axd
        private void WriteResourceToOutputStream( HttpContext context, string assembly,string resourceName, string extension, string timeStamp, bool cache, bool format)
      {
         // Loads the resource, then either answers 304 when If-Modified-Since is not older than
         // timeStamp or copies the content to the response, expanding placeholders first for text
         // types.
         string contentType;
         bool substitute;

         using(Stream content = Load( assembly, resourceName, extension, out contentType, out substitute))
         {
            HttpResponse response = context.Response;

            response.ContentType = contentType;

            string noneMatch = context.Request.Headers["If-None-Match"];
            string modifiedSince = context.Request.Headers["If-Modified-Since"];

            // Both dates are compared in UTC, and a client date equal to or later than timeStamp
            // gives 304 with the same caching headers as a full response. An unparsable client
            // date only writes a trace message, and the full content is sent.
            if (!string.IsNullOrEmpty(modifiedSince))
            {
               try
               {
                  DateTime validateDate = Convert.ToDateTime(modifiedSince);

                  DateTime validatedDateUtc = validateDate.ToUniversalTime();
                  DateTime serverDateUtc = Convert.ToDateTime(timeStamp);

                  if (DateTime.Compare(validatedDateUtc, serverDateUtc.ToUniversalTime()) >= 0)
                  {
                     response.CacheControl = "Public";
                     response.Cache.SetExpires(DateTime.Now.AddMinutes(60));
                     response.Cache.SetCacheability(HttpCacheability.Public);
                     response.Cache.SetLastModified(DateTime.Parse(timeStamp));
                     response.Cache.SetETag(this.Md5GetHash(assembly + resourceName + extension));

                     response.StatusCode = 304;
                     response.StatusDescription = "Not Modified";
                     response.End();
                     return;
                  }
               }
               catch (FormatException)
               {
                  if (context.Trace.IsEnabled)
                     context.Trace.Write(assembly + resourceName + extension + "The header value for If-Modified-Since = " + modifiedSince + " could not be converted to a System.DateTime.");
               }

            }
            else
            {
               // Without the request header, the timestamp is echoed as a response header under
               // the If-Modified-Since name.
               response.AddHeader("If-Modified-Since", timeStamp);
            }

            byte[] buffer = new byte[bufferSize];
            int l;

            // Load always returns substitute true, so every content type beginning with "text"
            // goes through placeholder expansion.
            if(substitute && contentType.ToLower().StartsWith("text"))
            {
                    // The MemoryStream wraps a fixed array of content.Length bytes, so it cannot
                    // grow past the resource size, and ToArray returns that whole array.
                    byte[] bytes = new byte[content.Length];
                    using( MemoryStream substituteContent = new MemoryStream(bytes))
                    {
                        while((l = content.Read(buffer, 0, bufferSize)) > 0)
                        {
                            substituteContent.Write(buffer, 0, l);
                        }

                        // Decodes with the response encoding so that the re-encoding below uses
                        // the same one.
                        string convertedContent = HttpContext.Current.Response.ContentEncoding.GetString(substituteContent.ToArray());
                        // Matches placeholders such as <%= WebResourceHelper(img/a.png) %>, with
                        // optional spaces, and captures the text inside the parentheses.
                        // WebResourceEvaluator, built from the assembly and timestamp, supplies
                        // the replacement for each match.
                        Regex pattern = new Regex(@"<%\s*=\s*WebResourceHelper\(\s*(?<fileName>[^)]+)\)\s*%>", RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.Multiline);

                        convertedContent = pattern.Replace(convertedContent, new MatchEvaluator(new WebResourceEvaluator(assembly, timeStamp).Evaluator));

                        if (format)
                        {
                            convertedContent = convertedContent.Replace("url(", string.Format("url({0}{1}/", HttpContext.Current.Request.Url.AbsoluteUri.Substring(0, HttpContext.Current.Request.Url.AbsoluteUri.IndexOf(HttpContext.Current.Request.Url.AbsolutePath)), HttpContext.Current.Request.ApplicationPath));
                        }
                        using( MemoryStream convertedContentStream = new MemoryStream(HttpContext.Current.Response.ContentEncoding.GetBytes(convertedContent)))
                        {
                            convertedContentStream.Seek(0, SeekOrigin.Begin);
                            // The do-while also writes the final zero-length read, which adds no
                            // bytes.
                            do
                            {
                                l = convertedContentStream.Read(buffer, 0, bufferSize);
                                response.OutputStream.Write(buffer, 0, l);
                            } while(l > 0);
                        }
                    }
            }
            else
            {
                // Rewinds so that streams left at their end, such as the PNG re-encodings from
                // Load, are sent from the start.
                content.Position = 0;
                
                do
                {
                    l = content.Read(buffer, 0, bufferSize);
                    response.OutputStream.Write(buffer, 0, l);
                } while(l > 0);

            }

            // Runs after the body is written and marks it publicly cacheable for 60 minutes, with
            // Last-Modified from timeStamp and an ETag from the MD5 of assembly, resource name and
            // extension.
            if( cache)
            {
                response.CacheControl = "Public";
                response.Cache.SetExpires( DateTime.Now.AddMinutes( 60));
                response.Cache.SetCacheability( HttpCacheability.Public);
                response.Cache.SetLastModified(DateTime.Parse(timeStamp));
                response.Cache.SetETag(this.Md5GetHash(assembly + resourceName + extension));
                response.Cache.SetAllowResponseInBrowserHistory(true);
            }
         }
      }        
      
   }
}
