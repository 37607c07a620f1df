using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace Allabex.WCF.Services
{
    /// <summary>
    /// Under Mono 6.8 a service host opened in a service domain after another service domain
    /// that had opened one was unloaded crashes the runtime (SIGSEGV in the listener's accept),
    /// unless the domain that stays (the manager's) has opened a host first. Run opens and
    /// closes one host on a free loopback port; the manager calls it once at start.
    /// </summary>
    public static class ServiceHostWarmUp
    {
        [ServiceContract]
        public interface IWarmUp
        {
            [OperationContract]
            void Ping();
        }

        public class WarmUp : IWarmUp
        {
            public void Ping() { }
        }

        public static void Run()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ServiceHost host = new ServiceHost(typeof(WarmUp), new Uri(string.Format("http://127.0.0.1:{0}/WarmUp", port)));
            host.AddServiceEndpoint(typeof(IWarmUp), new BasicHttpBinding(), string.Empty);
            host.Open();
            host.Close();
        }
    }
}
