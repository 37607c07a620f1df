/*
 * Handles application-wide startup and request steps. At startup it sets the ru-RU culture,
 * creates the logger, and adds the site's Bin and Temp folders to the process PATH and TEMP. On
 * each request, AcquireRequestState sends secure requests to the http form of the URL. It sends
 * .aspx requests without a "UserSession" entry to the login page, except the login, logo, message
 * and not-found pages. PreRequestHandlerExecute then compresses page output. When a session ends,
 * the ConnectionSettings stored under "UserSession" are used to disconnect the user through
 * RegController.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using AjaxPro;
using System.Web.Hosting;
using System.IO;
using Allabex.Core;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;

public class Global : System.Web.HttpApplication
{

    /// <summary>
    /// The culture set here applies to the thread that builds this instance. Application_Start sets
    /// it again on its own thread.
    /// </summary>
    public Global()
    {
        InitializeComponent();

        BeginRequest += new EventHandler(Global_BeginRequest);
        System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("ru-RU");
    }

    /// <summary>
    /// Runs once session state has been acquired, which is why the UserSession check can be made
    /// here.
    /// </summary>
    private void Application_AcquireRequestState(object sender, EventArgs e)
    {
        HttpContext context = HttpContext.Current;
        // Response.Redirect ends the request by default, so a secure request never reaches the
        // session check. The target is the same URL with https: replaced by http:.
        if (context.Request.IsSecureConnection)
            context.Response.Redirect(this.Request.Url.ToString().Replace("https:", "http:"));

        string sCurrentPath = context.Request.RawUrl.ToLower();
        // Only the lowercased file name is tested, so folder names and the query string play no
        // part. The fallback covers a null result from GetFileName.
        string sCurrentFile = (Path.GetFileName(context.Request.FilePath) ?? string.Empty).ToLower();

        // Requests for the login, logo, message and not-found pages pass without a session, so a
        // user can sign in and errors can be shown. Any other .aspx request needs one.
        if (sCurrentFile.IndexOf(".aspx") != -1 && sCurrentFile.IndexOf("login.aspx") == -1 && sCurrentFile.IndexOf("logo.aspx") == -1 && sCurrentFile.IndexOf("showmessagepage.aspx") == -1 && sCurrentFile.IndexOf("notfound.aspx") == -1)
        {            
            // Session is null for handlers without session state, which is treated the same as not
            // being logged in.
            if (HttpContext.Current.Session != null && HttpContext.Current.Session["UserSession"] != null)
            {
                return;
            }
            else
            {
                if (HttpContext.Current.AllErrors == null || (HttpContext.Current.AllErrors != null && HttpContext.Current.AllErrors.Length == 0 ))
                {
                    // The lowercased raw URL, query string included, is appended as the ReturnUrl
                    // parameter.
                    this.Response.Redirect("~/login.aspx?ReturnUrl=" + sCurrentPath);
                    return;
                }
                else if (HttpContext.Current.AllErrors != null && HttpContext.Current.AllErrors.Length != 0)
                {
                    // If errors are already recorded for the request, the user goes to
                    // NotFound.aspx instead of the login page.
                    this.Response.Redirect("~/NotFound.aspx");
                }

               
            }

            

        }        
    }

    /// <summary>
    /// Runs just before the handler executes, when CurrentHandler is known, so compression is
    /// applied only to Page handlers.
    /// </summary>
    protected void Application_PreRequestHandlerExecute(Object sender, EventArgs e)
    {
        HttpApplication app = sender as HttpApplication;
        if (null == app) return;
        string acceptEncoding = app.Request.Headers["Accept-Encoding"];
        Stream respStream = app.Response.Filter;
        // Если не страница запрошена или это вариант Асинхронных запросов. Фильтрация не производиться
        if (!(app.Context.CurrentHandler is System.Web.UI.Page)
            || !(app.Request["HTTP_X_MICROSOFTAJAX"] == null)) return;
        // Requests with an X-MicrosoftAjax header were excluded just above through the request's
        // server variables. Without an Accept-Encoding header, the response is sent uncompressed.
        if (string.IsNullOrEmpty(acceptEncoding)) return;
        acceptEncoding = acceptEncoding.ToLower();

        // Deflate is chosen whenever it is listed. For example, "gzip, deflate" gives deflate,
        // "gzip" alone gives gzip, and "*" gives deflate. The new stream wraps the existing
        // filter, so that filter still runs.
        if (acceptEncoding.Contains("deflate") || acceptEncoding == "*")
        {
            app.Response.Filter =  new System.IO.Compression.DeflateStream(respStream,
                System.IO.Compression.CompressionMode.Compress);
            app.Response.AppendHeader("Content-Encoding", "deflate");
        }else if(acceptEncoding.Contains("gzip"))
        {
            app.Response.Filter = new System.IO.Compression.GZipStream(respStream,
                System.IO.Compression.CompressionMode.Compress);
            app.Response.AppendHeader("Content-Encoding", "gzip");
        }
    }

    void Global_BeginRequest(object sender, EventArgs e)
    {
        
    }

    #region Application state

    protected void Application_Start(object sender, EventArgs e)
    {
        // Set on the startup thread only. The logger is created next with the configured level, so
        // nothing is logged before that point.
        System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("ru-RU");

        var logLevel = Allabex.Core.Configuration.SystemSettings.Instance.LogLevel;
        Allabex.Core.Logging.Loggers.CreateDefaultLogger(logLevel);

        // Bin is appended only if a case-insensitive search does not already find it in PATH, so a
        // restart in the same process does not keep growing it. The change affects this process
        // only.
        if (System.Environment.GetEnvironmentVariable("PATH").ToUpper().IndexOf(HostingEnvironment.MapPath("~/Bin").ToUpper()) == -1)
        {
            string systemPath = System.Environment.GetEnvironmentVariable("PATH") + Path.PathSeparator + HostingEnvironment.MapPath("~/Bin") + Path.DirectorySeparatorChar;
            System.Environment.SetEnvironmentVariable("PATH", systemPath, EnvironmentVariableTarget.Process); 
        }

        // Temp, with a trailing separator, is put in front of the current TEMP. A missing TEMP
        // counts as empty both for the check and when building the value.
        if ((System.Environment.GetEnvironmentVariable("TEMP") ?? "").ToUpper().IndexOf(HostingEnvironment.MapPath("~/Temp").ToUpper()) == -1)
        {
            string systemPath = HostingEnvironment.MapPath("~/Temp") + Path.DirectorySeparatorChar + Path.PathSeparator + System.Environment.GetEnvironmentVariable("TEMP");
            System.Environment.SetEnvironmentVariable("TEMP", systemPath, EnvironmentVariableTarget.Process); 
        }

        Allabex.Core.Logging.Loggers.Main.Info(string.Format("Текущая UI культура {0}", System.Threading.Thread.CurrentThread.CurrentUICulture.Name));
        Allabex.Core.Logging.Loggers.Main.Info(string.Format("PATH: {0}", System.Environment.GetEnvironmentVariable("PATH")));
        Allabex.Core.Logging.Loggers.Main.Info(string.Format("TEMP: {0}", System.Environment.GetEnvironmentVariable("TEMP")));
        Allabex.Core.Logging.Loggers.Main.Info("Application_Start");
    }

    protected void Session_Start(object sender, EventArgs e)
    {

    }

    protected void Application_BeginRequest(object sender, EventArgs e)
    {

    }

    protected void Application_EndRequest(object sender, EventArgs e)
    {

    }

    protected void Application_AuthenticateRequest(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Every error is logged. HttpExceptions other than 404 are cleared, so ASP.NET's own error
    /// handling does not run for them. 404s and all other exception types keep the default
    /// handling.
    /// </summary>
    protected void Application_Error(object sender, EventArgs e)
    {
        Exception lastError = Server.GetLastError();
        
        Allabex.Core.Logging.Loggers.Main.Error("Ошибка в системе - [0]", lastError);
        if (lastError is HttpException && ((HttpException)lastError).GetHttpCode() != 404)
        {

            Server.ClearError();
        }
    }

    protected void Session_End(object sender, EventArgs e)
    {
        // Вызвать функцию, чтобы удалить данные из таблицы reg
        // и прервать соединение с БД.
        SessionOnEnd(sender, e);
    }
    /// <summary>
    /// During Session_End there is usually no HttpContext, so the session is taken from the
    /// application instance. Inside a request, the current context's session is used instead.
    /// </summary>
    protected void SessionOnEnd(object sender, EventArgs e)
    {        
        ConnectionSettings connectionSettings = null;
        if ((HttpContext.Current == null)
            && (Session["UserSession"] as ConnectionSettings != null))
        {
            connectionSettings = Session["UserSession"] as ConnectionSettings;
        }
        else if (HttpContext.Current != null)
        {
            if (HttpContext.Current.Session["UserSession"] != null)
            {
                connectionSettings = HttpContext.Current.Session["UserSession"] as ConnectionSettings;
            }
        }

        Allabex.Core.Logging.Loggers.Main.Info("Session_End");

        Allabex.Core.Logging.Loggers.Main.InfoFormat("Удаляем Файлы отчетов по пути {0}, так как, не актуальные", Allabex.Core.Utils.PathHelper.TempPath);

        if (connectionSettings != null)
        {            
            try
            {
                RegController regController = new RegController(connectionSettings);

                Allabex.Core.Logging.Loggers.Main.InfoFormat("Пользователь {0} будет удален из пула через временной интервал сессий", connectionSettings.UserName);
                
                // Built from the stored settings for each ending session. Any exception is
                // swallowed so that ending the session does not fail, and the slot is cleared in
                // finally either way.
                regController.Disconnect(true);
            }
            catch (Exception)
            {
            }
            finally
            {
                Session["UserSession"] = null;
            }
        }
    }

    /// <summary>
    /// Deletes a directory tree depth first: its files, then each subdirectory recursively, then
    /// the emptied directory itself, which the non-recursive Directory.Delete needs. The target
    /// itself is removed too, and a missing target makes GetFiles throw.
    /// </summary>
    public static void ProcessDirectory(string targetDirectory)
    {
        //Получаем список файлов директории.    
        string[] fileEntries = Directory.GetFiles(targetDirectory);

        foreach (string fileName in fileEntries)
            {
            ProcessFile(fileName);
        }

        //Рекурсивно пробегаемся по всем вложенным директориям.    
        string[] subdirectoryEntries = Directory.GetDirectories(targetDirectory);
        foreach (string subdirectory in subdirectoryEntries)
        {
            ProcessDirectory(subdirectory);
        }

        //Удаляем директорию после ее полной обработки.   
        if (Directory.Exists(targetDirectory))
        {
            Directory.Delete(targetDirectory);
        }
    }

    /// <summary>
    /// Deletes one file if it exists. A missing path is ignored.
    /// </summary>
    public static void ProcessFile(string path)
    {
        //Удаляем файл, если он существует.   
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }    

    protected void Application_End(object sender, EventArgs e)
    {
        Allabex.Core.Logging.Loggers.Main.Info("Application_End");
    }       
    
    #endregion

    private void InitializeComponent()
    {
    }
};

public static class RevizorConst
{
    public static int Page_Time_Out = 120;
    public static int Map_Time_Out = 120;
}
