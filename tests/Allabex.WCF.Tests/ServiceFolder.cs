using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Allabex.WCF.Common;
using Allabex.WCF.ServiceManager.Forms;

namespace Allabex.WCF.Tests
{
    /// <summary>
    /// The update service's contract as a client sees it.
    /// </summary>
    [ServiceContract(Name = "IUpdateService", Namespace = "http://allabex.ru/wcf/updateservice")]
    public interface IUpdateClient
    {
        [OperationContract]
        string GetLastVersion(ClientInfo client, string appName);

        [OperationContract]
        void BeginUpdate(ClientInfo client, string appName, string version);

        [OperationContract]
        void EndUpdate(ClientInfo client, string appName, string version);

        [OperationContract]
        void Disconnect(ClientInfo client);
    }

    /// <summary>
    /// A services folder in a temporary place holding one copy of the built update service,
    /// on a free loopback port. One folder serves all the tests: once loaded, the service
    /// assembly keeps the location it was first loaded from.
    /// </summary>
    public sealed class ServiceFolder : IDisposable
    {
        public ServiceFolder()
        {
            Allabex.WCF.Services.ServiceHostWarmUp.Run();
            Root = Path.Combine(Path.GetTempPath(), "allabex-wcf-" + Guid.NewGuid().ToString("N"));
            ServiceDir = Path.Combine(Root, "UpdateService");
            Directory.CreateDirectory(ServiceDir);
            string built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Services", "UpdateService");
            foreach (string file in Directory.GetFiles(built))
                File.Copy(file, Path.Combine(ServiceDir, Path.GetFileName(file)));
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string config = Path.Combine(ServiceDir, "Allabex.WCF.UpdateService.dll.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace(":8731/", ":" + Port + "/"));
        }

        public string Root { get; private set; }

        public string ServiceDir { get; private set; }

        public int Port { get; private set; }

        public string Address
        {
            get { return string.Format("http://127.0.0.1:{0}/Allabex/UpdateService", Port); }
        }

        private IUpdateClient Client()
        {
            return new ChannelFactory<IUpdateClient>(new BasicHttpBinding(), Address).CreateChannel();
        }

        /// <summary>
        /// Calls the service from a thread of its own, as a client program does. Not from the test
        /// thread: it runs the manager's window loop, and Mono's HTTP client may post the rest of a
        /// call to that loop, which the waiting call blocks until it times out.
        /// </summary>
        public void AsClient(Action<IUpdateClient> calls)
        {
            Task.Run(() => calls(Client())).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch { }
        }

        /// <summary>
        /// Calls a private member of the form, as its buttons do.
        /// </summary>
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Runs the action; the first dialog it opens is closed and its caption returned (null
        /// when none opened).
        /// </summary>
        public static string CloseDialog(Action action, Func<Form, bool> answer = null)
        {
            string caption = null;
            var before = Application.OpenForms.Cast<Form>().ToList();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, a) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Modal);
                if (dialog != null)
                {
                    timer.Stop();
                    caption = dialog.Text;
                    if (answer == null || !answer(dialog))
                        dialog.Close();
                }
            };
            timer.Start();
            action();
            timer.Stop();
            return caption;
        }

        public static void Wait(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// Reads the service's window inside the service's own AppDomain, on the window's thread.
    /// </summary>
    public class WindowProbe : MarshalByRefObject
    {
        public static WindowProbe In(AppDomain domain)
        {
            return (WindowProbe)domain.CreateInstanceFromAndUnwrap(typeof(WindowProbe).Assembly.Location, typeof(WindowProbe).FullName);
        }

        public string[] Items(Allabex.WCF.Services.BaseServiceServer service, string listName)
        {
            Form form = service.VisualContainer;
            return (string[])form.Invoke((Func<string[]>)(() =>
                ServiceFolder.Field<ListBox>(form, listName).Items.Cast<object>().Select(i => i.ToString()).ToArray()));
        }

        public int SessionCount()
        {
            Type service = Type.GetType("Allabex.WCF.UpdateService.UpdateService, Allabex.WCF.UpdateService", true);
            return ((System.Collections.IEnumerable)service.GetProperty("Sessions").GetValue(null, null)).Cast<object>().Count();
        }

        /// <summary>
        /// The navigator of the service window: its application nodes, then the versions listed
        /// for the named application after it is selected.
        /// </summary>
        public string[] Navigator(Allabex.WCF.Services.BaseServiceServer service, string appName)
        {
            Form form = service.VisualContainer;
            return (string[])form.Invoke((Func<string[]>)(() =>
            {
                Control navigator = ServiceFolder.Field<Control>(form, "appUpdatesNavigator");
                TreeView tree = ServiceFolder.Field<TreeView>(navigator, "treeAppList");
                ListBox versions = ServiceFolder.Field<ListBox>(navigator, "listVersions");
                TreeNode app = tree.Nodes[0].Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == appName);
                if (app != null)
                    tree.SelectedNode = app;
                return tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text)
                    .Concat(versions.Items.Cast<object>().Select(v => "v" + v)).ToArray();
            }));
        }

        /// <summary>
        /// Points the navigator at the given updates folder, scrolls its tree to the end and
        /// selects the node then at the top: that node's text, then the versions listed.
        /// </summary>
        public string[] TopNodeOfScrolledNavigator(Allabex.WCF.Services.BaseServiceServer service, string updatesDir)
        {
            Form form = service.VisualContainer;
            return (string[])form.Invoke((Func<string[]>)(() =>
            {
                Control navigator = ServiceFolder.Field<Control>(form, "appUpdatesNavigator");
                navigator.GetType().GetProperty("UpdatesDir").SetValue(navigator, updatesDir, null);
                navigator.GetType().GetMethod("Activate").Invoke(navigator, null);
                TreeView tree = ServiceFolder.Field<TreeView>(navigator, "treeAppList");
                ListBox versions = ServiceFolder.Field<ListBox>(navigator, "listVersions");
                tree.TopNode = tree.Nodes[0].LastNode;
                tree.SelectedNode = tree.TopNode;
                return new[] { tree.TopNode.Text }.Concat(versions.Items.Cast<object>().Select(v => "v" + v)).ToArray();
            }));
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
