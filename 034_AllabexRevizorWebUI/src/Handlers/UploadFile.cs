/*
 * Takes a file uploaded in base64 chunks posted as XML, puts each chunk into one byte array kept
 * in the ASP.NET cache under the client's file id, and writes the whole file to the temp folder
 * once a chunk reaches the declared end. Each reply is a small JSON object: it tells the client
 * the next offset, or it reports that the upload is finished and gives the saved path. The
 * asynchronous entry point runs the same synchronous ProcessRequest on a delegate thread.
 * UploadModuleSkipKB sets the step the client is told to move by, and it is read from app settings
 * once.
 */
namespace Allabex.Revizor.Web.UI.Handlers {
    using System;
    using System.Configuration;
    using System.IO;
    using System.Web;
    using System.Web.Configuration;
    using System.Xml;
    using Allabex.Core.Logging;
    using Allabex.Core.Utils;
    using Allabex.Revizor.Web.UI.Cache;
    using Allabex.Revizor.Web.UI.Utils;
    
    /// <summary>
    /// Chunks of one upload share state only through HttpRuntime.Cache. Any request may carry any
    /// chunk, so no request needs the handler instance that served an earlier one.
    /// </summary>
    public class UploadFile : IHttpAsyncHandler {
        /// <summary>
        /// Starts true and is set to false after any failed request, so the runtime stops reusing
        /// this instance.
        /// </summary>
        bool m_reuseHandler;
        public UploadFile() {
            m_reuseHandler = true;
        }
        /// <summary>
        /// Holds the delegate started by BeginProcessRequest.
        /// </summary>
        StartDel req;
        public delegate void StartDel(HttpContext context);

        /// <summary>
        /// The value -1 means not yet read. UploadModuleSkipKB fills it in on first use, and it is
        /// shared by all instances.
        /// </summary>
        static int m_skipKB = -1;
        /// <summary>
        /// Guards only the cache write below.
        /// </summary>
        Object lck = new Object();

        public void ProcessRequest(HttpContext context) {
            try {

                HttpRequest Request = context.Request;
                HttpResponse Response = context.Response;

                // Only requests with a non-empty UploadFile header are treated as uploads. Others
                // get a plain false.
                if (!string.IsNullOrEmpty(Request.Headers["UploadFile"])) {

                    Response.Clear();


                    String guid = null;
                    string fileName = string.Empty;
                    byte[] buff = null;
                    byte[] fl = null;

                    long fileSize = -1;
                    long offset = 0;


                    XmlDocument xml;
                    XmlNamespaceManager mgr;
                    XmlNode node;

                    // Any missing element or bad number is only logged here. The range check after
                    // this block then rejects the request, because buff or the sizes keep their
                    // initial values.
                    try {
                        xml = new XmlDocument();
                        // Keeps the parser from fetching external resources named in the posted
                        // document.
                        xml.XmlResolver = null;
                        xml.Load(Request.InputStream);
                        mgr = new XmlNamespaceManager(xml.NameTable);
                        mgr.AddNamespace("a", "http://tempuri.org/");

                        node = xml.SelectSingleNode("/a:UploadData/a:sid", mgr);
                        if (node == null) {
                            throw new ArgumentException("Не получен идентификатор контрола");
                        }
                        var sid = node.InnerText;

                        node = xml.SelectSingleNode("/a:UploadData/a:Guid", mgr);
                        if (node == null) {
                            throw new ArgumentException("Не получен идентификатор файла");
                        }
                        guid = node.InnerText;

                        node = xml.SelectSingleNode("/a:UploadData/a:file", mgr);
                        if (node == null) {
                            throw new ArgumentException("Не получен контент файла");
                        }
                        // The chunk arrives as base64 text and is decoded into raw bytes.
                        buff = System.Convert.FromBase64CharArray(node.InnerText.ToCharArray(), 0, node.InnerText.Length);

                        node = xml.SelectSingleNode("/a:UploadData/a:fileSize", mgr);
                        if (node == null) {
                            throw new ArgumentException("Не получен размер файла");
                        }
                        fileSize = System.Convert.ToInt64(node.InnerText);

                        node = xml.SelectSingleNode("/a:UploadData/a:offset", mgr);
                        if (node == null) {
                            throw new ArgumentException("Не получена точка отсчета");
                        }
                        offset = System.Convert.ToInt64(node.InnerText);

                        node = xml.SelectSingleNode("/a:UploadData/a:fileName", mgr);
                        if (node == null) {
                            throw new ArgumentException("Не получено имя файла");
                        }
                        fileName = node.InnerText;
                    }
                    catch (Exception e) {
                        // For example, if the fileSize element is missing, buff is already set but
                        // fileSize stays -1, and the check below throws.
                        Loggers.Main.Error("нет параметров", e);
                    }

                    // The file is held in one array of the size the client declares: that size is bounded
                    // as a request is (httpRuntime maxRequestLength, in KB).
                    if (buff == null || fileSize < 0 || offset < 0 || offset > fileSize - buff.Length
                        || fileSize > ((HttpRuntimeSection)WebConfigurationManager.GetSection("system.web/httpRuntime")).MaxRequestLength * 1024L) {
                        // The chunk must fit inside the declared file. With fileSize 2500 and a
                        // chunk of 1000 bytes, offset 1500 is accepted but offset 2000 is
                        // rejected, since 2000 > 1500.
                        throw new ArgumentException("Некорректный размер файла или точка отсчета");
                    }

                    object o = null;

                    try {
                        // Cache lookup failures are swallowed and treated as no earlier chunk.
                        o = HttpRuntime.Cache[guid];
                    }
                    catch (Exception) {
                    }

                    // A cached entry must be the same length as the size the client declares now.
                    // Otherwise the chunk would be copied into an array of a different size.
                    if (o != null) {
                        fl = o as byte[];
                        if (fl == null || fl.LongLength != fileSize) {
                            throw new ArgumentException("Размер файла не совпадает с ранее полученным");
                        }
                        buff.CopyTo(fl, offset);
                    }
                    else {
                        // The first chunk seen for this guid allocates the whole file, so later
                        // chunks can land at any offset.
                        fl = new byte[fileSize];
                        buff.CopyTo(fl, offset);
                    }

                    lock (lck) {
                        // The array is stored again under the same key, which keeps the entry
                        // current between requests.
                        HttpRuntime.Cache[guid] = fl;
                    }

                    // This branch is taken when the chunk ends at or past the declared size. For
                    // example, fileSize 2500, offset 2000 and 500 bytes gives 2500, so it counts
                    // as the last chunk.
                    if (fileSize <= (offset + buff.Length)) {
                        HttpRuntime.Cache.Remove(guid);

                        var jsonString = new Json();
                        // fl always has fileSize bytes here, so this is "true".
                        jsonString.Add("Finish", fileSize <= fl.LongLength ? "true" : "false");
                        // The offset in the reply is advanced by the configured step, not by the
                        // number of bytes received.
                        jsonString.Add("Offset", offset + UploadModuleSkipKB);

                        // Path.GetFileName drops any folders in the client's name, so the file is
                        // written directly under TempPath.
                        var file = Path.Combine(PathHelper.TempPath, Path.GetFileName(fileName));
                        try {
                            Loggers.Main.Info(string.Format("Пробуем выгрузить файл {0} по пути {1}", fileName, file));
                            if (File.Exists(file)) {
                                Loggers.Main.Info(string.Format("Файл {0} существует по пути {1}, пробуем удалить", fileName, file));
                                // The old file is deleted before File.Create, so it is replaced
                                // and not appended to.
                                File.Delete(file);

                            }

                            using (var fileStream = File.Create(file)) {
                                fileStream.Write(fl, 0, fl.Length);
                            }

                            Loggers.Main.Info(string.Format("Файл {0} по пути {1} выгружен успешно", fileName, file));
                        }
                        catch(Exception e) {
                            // The write error goes back to the client in the reply, and the path
                            // is still added after it.
                            jsonString.Add("error", e.Message);
                            Loggers.Main.Error(string.Format("Ошибка записи файла {0} по пути {1}", fileName, file), e);
                        }


                        // The path is escaped as URI data so it can be used as one JSON value.
                        jsonString.Add("Path", Uri.EscapeDataString(file));

                        Response.Write(jsonString.ToString());
                    }
                    else {
                        // This is the reply for a chunk in the middle of the file. It gives the
                        // client the next offset and the chunk length to send.
                        var jsonString = new Json();
                        jsonString.Add("Finish", "false");
                        jsonString.Add("Offset", offset + UploadModuleSkipKB);
                        jsonString.Add("Len", UploadModuleSkipKB);

                        Response.Write(jsonString.ToString());
                    }

                    fl = null;
                    buff = null;
                }
                else {
                    // Writes the boolean false when the UploadFile header is missing.
                    Response.Write(false);
                }
                Response.Cache.SetCacheability(HttpCacheability.NoCache);
                Response.End();
            }
            catch (Exception e) {
                // After a failure this instance is marked not reusable, and the exception is
                // rethrown to the caller.
                m_reuseHandler = false;
                Loggers.Main.Error("Ошибка обработки", e);
                throw;
            }
        }

        public bool IsReusable {
            get { return m_reuseHandler; }
            set { m_reuseHandler = value; }
        }

        /// <summary>
        /// This is the step reported to the client as Offset increment and Len. It defaults to
        /// 1000.
        /// </summary>
        public static int UploadModuleSkipKB {
            get {

                // Zero counts as unset as well, so a stored 0 makes the setting be read again.
                if (m_skipKB == -1 || m_skipKB == 0) {
                    int b = 1000;
                    if (ConfigurationSettings.AppSettings != null) {
                        string v = ConfigurationSettings.AppSettings["Allabex.Core.Web.UI.Handlers.UploadFile.m_skipKB"];
                        if (!string.IsNullOrEmpty(v)) {
                            // int.Parse throws on a value that is not a number. A result that is
                            // zero or negative is replaced by 1000 below.
                            b = int.Parse(v);
                        }
                    }

                    if (b <= 0) {
                        b = 1000;
                    }
                    m_skipKB = b;
                }

                return m_skipKB;
            }
        }
        /// <summary>
        /// Runs ProcessRequest on a thread-pool thread through the delegate's BeginInvoke and hands
        /// back its IAsyncResult.
        /// </summary>
        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData) {
            req = new StartDel(ProcessRequest);
            var result = req.BeginInvoke(context, cb, extraData);
            return result;
        }

        public void EndProcessRequest(IAsyncResult result) {
            // Waits in slices of up to ten seconds until the delegate call completes.
            while (!result.IsCompleted)
                result.AsyncWaitHandle.WaitOne(10 * 1000, false);

            var del = (StartDel)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
            // EndInvoke returns the delegate's result and rethrows any exception raised in
            // ProcessRequest.
            del.EndInvoke(result);
        }
    }
}
