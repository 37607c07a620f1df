using System;
using System.Windows.Forms;
using Allabex.WCF.Common.Configuration;

namespace Allabex.WCF.Services.Forms
{
    /// <summary>
    /// Окно сервиса: the service's and its settings' events call the overridables below.
    /// </summary>
    public class ServiceFormBase : Form
    {
        public BaseServiceServer Service { get; private set; }

        /// <summary>
        /// A window made after its service started shows the start as well.
        /// </summary>
        internal void Attach(BaseServiceServer service)
        {
            AssignService(service);
            if (service.State == ServiceState.Started)
                Service_Started(service, EventArgs.Empty);
        }

        protected virtual void AssignService(BaseServiceServer service)
        {
            Service = service;
            service.Started += Service_Started;
            service.Stoped += Service_Stoped;
            service.ClientConnected += Service_ClientConnected;
            service.ClientDisconnected += Service_ClientDisconnected;
            service.ServiceError += Service_ServiceError;
            XmlSettings settings = service.ServiceConfigurator.Settings;
            settings.SaveError += ServiceSettings_SaveError;
            settings.Changed += ServiceSettings_Changed;
        }

        protected virtual void Service_Started(object sender, EventArgs args) { }

        protected virtual void Service_Stoped(object sender, EventArgs args) { }

        protected virtual void Service_ClientConnected(object sender, ConnectionEventArgs args) { }

        protected virtual void Service_ClientDisconnected(object sender, ConnectionEventArgs args) { }

        protected virtual void Service_ServiceError(object sender, ServiceErrorEventArgs args) { }

        protected virtual void ServiceSettings_SaveError(object sender, SettingsErrorEventArgs e) { }

        protected virtual void ServiceSettings_Changed(object sender, EventArgs e) { }

        /// <summary>
        /// Closing by the user only hides the window, so the service keeps it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
