using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Allabex.WCF.Common;
using Allabex.WCF.Common.Configuration;
using Allabex.WCF.Services.Forms;

namespace Allabex.WCF.Services
{
    /// <summary>
    /// Сервер WCF-сервиса. The manager creates it in the service's own AppDomain, whose
    /// configuration file (the assembly file + ".config") holds the system.serviceModel section.
    /// </summary>
    public abstract class BaseServiceServer : MarshalByRefObject
    {
        private ServiceHost host;
        private Configurator configurator;
        private ServiceFormBase visualContainer;
        private Control windowThread;
        private string configuredAddress;

        public event EventHandler Started;
        public event EventHandler Stoped;
        public event ConnectionEventHandler ClientConnected;
        public event ConnectionEventHandler ClientDisconnected;
        public event ServiceErrorEventHandler ServiceError;

        /// <summary>
        /// The object that the service host serves (a singleton instance).
        /// </summary>
        protected abstract object CreateServiceInstance();

        /// <summary>
        /// Reads the service's settings from the given file.
        /// </summary>
        protected abstract XmlSettings LoadSettings(string fileName);

        /// <summary>
        /// Runs once the host is open.
        /// </summary>
        protected virtual void OnStart() { }

        /// <summary>
        /// Runs once the host is closed.
        /// </summary>
        protected virtual void OnStop() { }

        /// <summary>
        /// The service's window, or null for a service without one.
        /// </summary>
        protected virtual ServiceFormBase CreateVisualContainer()
        {
            return null;
        }

        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public virtual string DisplayName
        {
            get { return Name; }
        }

        /// <summary>
        /// Адрес: the first endpoint of the service in its configuration.
        /// </summary>
        public string Address
        {
            get
            {
                if (host != null)
                    return EndpointAddress(host);
                // A host that is not opened only reads the configuration; read once, as the
                // manager asks every half second.
                if (configuredAddress == null)
                    configuredAddress = EndpointAddress(new ServiceHost(CreateServiceInstance()));
                return configuredAddress;
            }
        }

        private static string EndpointAddress(ServiceHost serviceHost)
        {
            return serviceHost.Description.Endpoints.Count > 0 ? serviceHost.Description.Endpoints[0].Address.Uri.ToString() : string.Empty;
        }

        public ServiceState State { get; private set; }

        public bool IsVisual
        {
            get { return VisualContainer != null; }
        }

        /// <summary>
        /// The window is made on first use and kept; closing it only hides it.
        /// </summary>
        public Form VisualContainer
        {
            get
            {
                if (visualContainer == null || visualContainer.IsDisposed)
                {
                    OnWindowThread(() =>
                    {
                        visualContainer = CreateVisualContainer();
                        if (visualContainer != null)
                        {
                            visualContainer.Attach(this);
                            visualContainer.CreateControl();
                        }
                    });
                }
                return visualContainer;
            }
        }

        /// <summary>
        /// The service's windows live on a thread of the service's own AppDomain with its own
        /// message loop: the manager's loop runs in another domain and does not reach them.
        /// </summary>
        private void OnWindowThread(MethodInvoker action)
        {
            if (windowThread == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread thread = new Thread(() =>
                {
                    windowThread = new Control();
                    windowThread.CreateControl();
                    ready.Set();
                    Application.Run();
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
                // The loop ends before the manager unloads the domain, rather than being aborted
                // in the middle of a paint.
                AppDomain.CurrentDomain.DomainUnload += (s, a) =>
                {
                    windowThread.Invoke((MethodInvoker)(() =>
                    {
                        if (visualContainer != null)
                            visualContainer.Dispose();
                        Application.ExitThread();
                    }));
                    thread.Join(5000);
                };
            }
            if (windowThread.InvokeRequired)
                windowThread.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Каталог сервиса.
        /// </summary>
        public string WorkingDir
        {
            get { return Path.GetDirectoryName(GetType().Assembly.Location); }
        }

        public string AssemblyFile
        {
            get { return Path.GetFileName(GetType().Assembly.Location); }
        }

        public virtual string Version
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public virtual string Description
        {
            get
            {
                object[] attributes = GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                return attributes.Length > 0 ? ((AssemblyDescriptionAttribute)attributes[0]).Description : string.Empty;
            }
        }

        /// <summary>
        /// Full path of the service assembly.
        /// </summary>
        public string Location
        {
            get { return GetType().Assembly.Location; }
        }

        /// <summary>
        /// Settings live in "&lt;assembly name&gt;.settings.xml" beside the assembly.
        /// </summary>
        public Configurator ServiceConfigurator
        {
            get
            {
                if (configurator == null)
                    configurator = new Configurator(LoadSettings(Path.Combine(WorkingDir, Path.GetFileNameWithoutExtension(AssemblyFile) + ".settings.xml")));
                return configurator;
            }
        }

        public void Start()
        {
            try
            {
                host = new ServiceHost(CreateServiceInstance());
                host.Open();
                State = ServiceState.Started;
                OnStart();
            }
            catch (Exception ex)
            {
                if (host != null)
                    host.Abort();
                host = null;
                OnServiceError(ex);
                throw new Exception(string.Format("Не удалось запустить сервис {0}.", Name), ex);
            }
            Raise(() => { if (Started != null) Started(this, EventArgs.Empty); });
        }

        public void Stop()
        {
            if (host != null)
            {
                try
                {
                    host.Close();
                }
                catch (Exception ex)
                {
                    host.Abort();
                    OnServiceError(ex);
                }
                host = null;
            }
            State = ServiceState.Stopped;
            OnStop();
            Raise(() => { if (Stoped != null) Stoped(this, EventArgs.Empty); });
        }

        public void ShowForm()
        {
            Form form = VisualContainer;
            if (form != null)
            {
                OnWindowThread(() =>
                {
                    form.Show();
                    form.WindowState = FormWindowState.Normal;
                    form.Activate();
                });
            }
        }

        /// <summary>
        /// Edits a copy of the settings; Save and Apply copy it back and write the file.
        /// </summary>
        public DialogResult ShowConfigEditForm()
        {
            XmlSettings settings = ServiceConfigurator.Settings;
            DialogResult result = DialogResult.None;
            OnWindowThread(() =>
            {
                using (ConfigEditForm editForm = new ConfigEditForm())
                {
                    EventHandler save = (s, a) =>
                    {
                        try
                        {
                            editForm.Settings.CopyTo(settings);
                            settings.Save();
                        }
                        catch (Exception ex)
                        {
                            settings.OnSaveError(ex);
                        }
                    };
                    editForm.Text = string.Format("Настройки сервиса {0}", DisplayName);
                    editForm.SettingsChangeSave += save;
                    editForm.SettingsChangeApply += save;
                    editForm.Settings = settings.Copy();
                    result = editForm.ShowDialog();
                }
            });
            return result;
        }

        /// <summary>
        /// Runs an event on the window's thread when the window exists, since client calls and
        /// timers arrive on other threads.
        /// </summary>
        protected void Raise(MethodInvoker action)
        {
            ServiceFormBase form = visualContainer;
            if (form != null && form.IsHandleCreated && form.InvokeRequired)
                form.BeginInvoke(action);
            else
                action();
        }

        protected void OnClientConnected(ClientInfo clientInfo)
        {
            Raise(() => { if (ClientConnected != null) ClientConnected(this, new ConnectionEventArgs(clientInfo)); });
        }

        protected void OnClientDisconnected(ClientInfo clientInfo)
        {
            Raise(() => { if (ClientDisconnected != null) ClientDisconnected(this, new ConnectionEventArgs(clientInfo)); });
        }

        protected void OnServiceError(Exception exception)
        {
            Raise(() => { if (ServiceError != null) ServiceError(this, new ServiceErrorEventArgs(exception)); });
        }

        /// <summary>
        /// The manager holds the object across AppDomains for as long as it runs, so the remoting
        /// lease never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
