/*
 * Hosts a window that lists loaded services, each held in a ServiceDomain, and lets the user load,
 * start, stop, show, configure and unload them. On startup the Load event runs LoadServices, which
 * scans the services directory, applies saved auto-start flags and binds the list to
 * serviceBindingSource; every grid, navigator and menu action reads the selected entry through
 * CurrentServiceDomain. A 500 ms timer resets the bindings so state changes appear, and each
 * ListChanged this raises runs RefreshControls to enable and relabel buttons and menu items.
 * Closing the window only hides it to the tray icon; Exit saves auto-start info when enabled,
 * unloads all services and ends the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Allabex.WCF.Common;
using Allabex.WCF.Common.Configuration;
using Allabex.WCF.Services;
using Allabex.WCF.Services.Forms;
using Allabex.WCF.ServiceManager.Properties;

namespace Allabex.WCF.ServiceManager.Forms
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the list is empty, so every action that uses it checks for null first.
        /// Mono's BindingSource.Current throws instead while the position is still -1 after a
        /// new list is set, hence the position test.
        /// </summary>
        private ServiceDomain CurrentServiceDomain
        {
            get { return serviceBindingSource.Position < 0 ? null : (ServiceDomain)serviceBindingSource.Current; }
        }

        /// <summary>
        /// Exposes the shared AppSettings.Current instance, so every read and write in this form
        /// goes to the same settings object that Save persists.
        /// </summary>
        public AppSettings AppSettings
        {
            get { return AppSettings.Current; }
        }

        /// <summary>
        /// Hands out the binding source itself; adding or removing through it raises ListChanged
        /// and so refreshes the toolbar state just as the form's own edits do.
        /// </summary>
        public BindingSource Services
        {
            get { return serviceBindingSource; }
        }

        /// <summary>
        /// Opens the application settings dialog modally, wired so that Save, Apply and Cancel each
        /// act on the live settings.
        /// </summary>
        public void ShowConfigEditForm()
        {
            // Snapshot taken before any edit; Save compares its ServicesDir with the new one, and
            // Cancel copies it back, which also undoes anything Apply already saved.
            AppSettings oldSettings = (AppSettings)AppSettings.Copy();
            using (ConfigEditForm editForm = new ConfigEditForm())
            {
                editForm.Text = "Настройки программы";
                editForm.SettingsChangeSave += (s, a) => SaveAppSettings((AppSettings)editForm.Settings, oldSettings);
                editForm.SettingsChangeApply += (s, a) => ApplyAppSettings((AppSettings)editForm.Settings);
                editForm.SettingsChangeCancel += (s, a) => RestoreAppSettings(oldSettings);
                // The dialog edits its own copy, so the live settings change only when one of the
                // three handlers copies into them.
                editForm.Settings = AppSettings.Copy();
                editForm.ShowDialog(this);
            }
        }

        #region Events handling

        /// <summary>
        /// Services are loaded once, when the form first loads.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            LoadServices();
        }

        /// <summary>
        /// A close by the user is cancelled and turned into a minimize, which MainForm_Resize turns
        /// into hiding, leaving the tray icon as the way back. Other reasons, such as
        /// Application.Exit from Exit(), are let through.
        /// </summary>
        private void MainForm_Closing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Minimizing hides the window so it leaves the taskbar; ShowMainForm brings it back and
        /// sets Normal, which falls through here with no action.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            switch (WindowState)
            {
                case FormWindowState.Minimized:
                    Hide();
                    break;

                case FormWindowState.Normal:
                    break;

                case FormWindowState.Maximized:
                    break;
            }
        }

        /// <summary>
        /// Fires for list edits and for every ResetBindings, including the timer's twice-a-second
        /// reset, so toolbar and menu state track the current row and its service state.
        /// </summary>
        private void serviceBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            RefreshControls();
        }

        /// <summary>
        /// Shared by the toolbar button and the context menu item; toggles the selected service by
        /// its state. A state other than Started or Stopped does nothing, and failures are reported
        /// by the start and stop helpers.
        /// </summary>
        private void ServiceStartStop_Click(object sender, System.EventArgs e)
        {
            if (CurrentServiceDomain != null)
            {
                switch (CurrentServiceDomain.State)
                {
                    case ServiceState.Started:
                        StopCurrentService();
                        break;

                    case ServiceState.Stopped:
                        StartCurrentService();
                        break;
                }
            }
        }

        /// <summary>
        /// Also run by a double-click on a grid row; services that are not visual are ignored
        /// without a message.
        /// </summary>
        private void ServiceShow_Click(object sender, System.EventArgs e)
        {
            if (CurrentServiceDomain != null)
            {

                if (CurrentServiceDomain.IsVisual)
                    CurrentServiceDomain.Service.ShowForm();
            }
        }

        /// <summary>
        /// Lets the user pick one service folder, starting in the configured services directory;
        /// the folder goes to LoadService, which refuses one already loaded.
        /// </summary>
        private void tbiServiceLoad_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "Загрузить сервис из каталога:";
            dialog.ShowNewFolderButton = false;
            dialog.SelectedPath = AppSettings.ServicesDir;
            if (dialog.ShowDialog() == DialogResult.OK)
                LoadService(dialog.SelectedPath);
        }

        /// <summary>
        /// Tries every service in turn; a failure in one is swallowed so the rest still start. The
        /// grid catches up on the next timer tick rather than here.
        /// </summary>
        private void tbiStartAll_Click(object sender, System.EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            foreach (ServiceDomain serviceDomain in serviceBindingSource)
            {
                try
                {
                    serviceDomain.Start();
                }
                catch (Exception)
                { }
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Same pattern as start-all: each stop failure is ignored and the loop moves on.
        /// </summary>
        private void tbiStopAll_Click(object sender, System.EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            foreach (ServiceDomain serviceDomain in serviceBindingSource)
            {
                try
                {
                    serviceDomain.Stop();
                }
                catch (Exception)
                { }
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shows the hidden forms of visual services whose container is a ServiceFormBase; other
        /// containers are skipped, and a form that throws on Show is passed over without a message.
        /// </summary>
        private void tbiShowAll_Click(object sender, EventArgs e)
        {
            foreach (ServiceDomain serviceDomain in serviceBindingSource.List)
            {
                if (serviceDomain.IsVisual)
                {
                    if (serviceDomain.Service.VisualContainer is ServiceFormBase)
                    {
                        var formBase = (Form)serviceDomain.Service.VisualContainer;
                        if (!formBase.Visible)
                        {
                            try
                            {
                                formBase.Show();
                            }
                            catch
                            { }
                        }
                    }
                }
            }
        }

        private void tbiSettings_Click(object sender, System.EventArgs e)
        {
            ShowConfigEditForm();
        }

        private void tbiAbout_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog(this);
        }

        private void tbiExit_Click(object sender, System.EventArgs e)
        {
            Exit();
        }

        /// <summary>
        /// Re-reads all row values from the service objects every 500 ms, as set in the designer,
        /// because services change state without notifying the binding source; the ListChanged this
        /// raises also reruns RefreshControls.
        /// </summary>
        private void Timer_Tick(object sender, System.EventArgs e)
        {
            serviceBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// A right-click first moves the current position to the clicked row, so the menu's
        /// actions, which all go through CurrentServiceDomain, work on that row rather than the
        /// earlier selection.
        /// </summary>
        private void gridServiceList_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                serviceBindingSource.Position = e.RowIndex;
                serviceContextMenu.Show(Control.MousePosition);
            }
        }

        private void gridServiceList_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            ServiceShow_Click(sender, e);
        }

        private void gridServiceList_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(((DataGridView)sender).RowHeadersDefaultCellStyle.ForeColor))
            {
                // Row numbers are 1-based: index 0 is drawn as "1". The 15 and 4 pixel offsets
                // place the text inside the 35-pixel row header.
                // Mono leaves the inherited row font null, so the grid's font stands in.
                e.Graphics.DrawString((e.RowIndex + 1).ToString(),
                    e.InheritedRowStyle.Font ?? ((DataGridView)sender).Font, b,
                    e.RowBounds.Location.X + 15, e.RowBounds.Location.Y + 4);
            }
        }

        /// <summary>
        /// Editing network settings while the service runs asks first, defaulting to No; on Yes the
        /// service is stopped and the editor opened. A stopped service goes straight to the editor.
        /// </summary>
        private void cmiServiceConnectionSettings_Click(object sender, System.EventArgs e)
        {
            if (CurrentServiceDomain != null)
            {
                if (CurrentServiceDomain.State == ServiceState.Started)
                {
                    string msg = "Сервис запущен." + Environment.NewLine +
                        "Для изменения настроек необходимо остановить сервис." + Environment.NewLine +
                        Environment.NewLine + "Продолжить?";
                    var result = MessageBox.Show(msg, "Внимание!",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2);
                    if (result == DialogResult.Yes)
                    {
                        // If stopping fails, StopCurrentService reports it and returns normally,
                        // so the editor still opens.
                        StopCurrentService();
                        RunServiceConfigEditor();
                    } 
                }
                else
                {
                    RunServiceConfigEditor();
                }
            }
        }

        private void cmiServiceSettings_Click(object sender, System.EventArgs e)
        {
            if (CurrentServiceDomain != null)
                CurrentServiceDomain.Service.ShowConfigEditForm();
        }

        /// <summary>
        /// Asks before unloading, with No as the default button, since unloading also removes the
        /// service from the list.
        /// </summary>
        private void cmiServiceUnload_Click(object sender, System.EventArgs e)
        {
            if (CurrentServiceDomain != null)
            {
                DialogResult msgResult = MessageBox.Show("Остановить и выгрузить сервис?", "Внимание!",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Stop,
                                    MessageBoxDefaultButton.Button2);
                if (msgResult == DialogResult.Yes)
                    UnloadCurrentService();
            }
        }

        /// <summary>
        /// Builds an information box for the selected service from its own properties and from the
        /// assembly file at WorkingDir combined with AssemblyFile.
        /// </summary>
        private void cmiServiceInfo_Click(object sender, System.EventArgs e)
        {
            if (CurrentServiceDomain != null)
            {
                string fileName = System.IO.Path.Combine(CurrentServiceDomain.Service.WorkingDir,
                                                  CurrentServiceDomain.Service.AssemblyFile);
                string serviceVersion;
                // A version set on the service wins; otherwise it is read from the file, and if
                // that also fails the box shows the "not determined" text instead of an empty
                // value.
                if (!String.IsNullOrEmpty(CurrentServiceDomain.Service.Version))
                    serviceVersion = CurrentServiceDomain.Service.Version;
                else
                {
                    Version version = GetServiceVersion(fileName);
                    serviceVersion = version != null ? version.ToString() : null;
                }
                string serviceDescription = CurrentServiceDomain.Service.Description;
                // Both of these give an empty string when neither the assembly attribute nor the
                // file version resource supplies a value.
                string serviceCopyright = GetServiceCopyright(fileName);
                string serviceDeveloper = GetServiceDeveloper(fileName);
                string msg;
                try
                {
                    msg =
                        String.Format("Описание: {0}", CurrentServiceDomain.Service.Description) + Environment.NewLine +
                        Environment.NewLine +
                        String.Format("Версия: {0}", serviceVersion ?? "Не определена") + Environment.NewLine +
                        Environment.NewLine +
                        String.Format("Разработчик: {0}", serviceDeveloper) + Environment.NewLine +
                        Environment.NewLine +
                        String.Format("Права: {0}", serviceCopyright) + Environment.NewLine +
                        Environment.NewLine +
                        String.Format("Расположение: {0}", Environment.NewLine + fileName) +
                        Environment.NewLine;
                }
                catch (Exception ex)
                {
                    msg = ex.GetExceptionMessage();
                }
                MessageBox.Show(msg, "Информация о сервисе",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// The tray double-click and the tray menu's Open item both restore the window through
        /// ShowMainForm.
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
        {
            ShowMainForm();
        }

        private void niOpen_Click(object sender, System.EventArgs e)
        {
            ShowMainForm();
        }


        /// <summary>
        /// Exit from the tray still asks for confirmation, because Exit() shows the window and the
        /// question first.
        /// </summary>
        private void niExit_Click(object sender, System.EventArgs e)
        {
            Exit();
        }


        #endregion

        /// <summary>
        /// Builds the whole service list from disk: each non-hidden direct subfolder of ServicesDir
        /// goes to a new ServiceLoader, is matched to its saved auto-start flag, is optionally
        /// started, and only then is the list bound to the grid.
        /// </summary>
        private void LoadServices()
        {
            // Read before scanning so each loaded service can be matched against it; a missing or
            // unreadable file gives an empty list, leaving every IsAutoStart as the loader set it.
            List<ServiceAutoStartInfo> autoStartInfos = GetAutoStartList();
            List<ServiceDomain> serviceDomains = new List<ServiceDomain>();
            string serviceDir = AppSettings.ServicesDir;
            try
            {
                // A failure to create the folder is ignored here, but GetDirectories below then
                // throws and the exception leaves this method to its caller.
                if (!Directory.Exists(serviceDir))
                    Directory.CreateDirectory(serviceDir);
            }
            catch (Exception) { }

            // Only the first level is searched: each subfolder is one service candidate, and
            // nested folders are never scanned on their own.
            string[] serviceDirs = System.IO.Directory.GetDirectories(serviceDir, "*.*",
                            System.IO.SearchOption.TopDirectoryOnly);

            foreach (string dir in serviceDirs)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dir);
                System.IO.FileAttributes attributes = dirInfo.Attributes;
                // Ищем только непрятанные папки
                if ((attributes & System.IO.FileAttributes.Hidden) != System.IO.FileAttributes.Hidden)
                {
                    try
                    {
                        ServiceLoader serviceLoader = new ServiceLoader();
                        // One loader per folder; a null result means no service was found, and the
                        // folder is skipped without a message, unlike LoadService, which reports
                        // it.
                        ServiceDomain serviceDomain = serviceLoader.LoadFrom(dir);
                        if (serviceDomain != null)
                        {
                            serviceDomains.Add(serviceDomain);
                            // Matches saved entries by service location, ignoring case.
                            // SingleOrDefault throws if two entries match; the catch below then
                            // reports a load error although the service is already in the list,
                            // just without its flag.
                            var serviceAutoStart = autoStartInfos.
                                SingleOrDefault(item => item.ServiceLocation.Equals(serviceDomain.Service.Location, StringComparison.CurrentCultureIgnoreCase));
                            if (serviceAutoStart != null)
                                serviceDomain.IsAutoStart = serviceAutoStart.IsAutoStart;
                        }
                    }
                    catch (Exception ex)
                    {
                        string msg = "Ошибка при загрузке сервиса." + Environment.NewLine + ex.GetExceptionMessage();
                        MessageBox.Show(msg, "Внимание!",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            // Запускаем сервисы помеченные к автозапуску
            if (AppSettings.AutoStartEnabled)
            {
                // Services start before the list is bound, so the first grid paint already shows
                // their state; a start failure is reported per service and the loop continues.
                foreach (ServiceDomain item in serviceDomains)
                {
                    if (item.IsAutoStart)
                    {
                        try
                        {
                            item.Start();
                        }
                        catch (Exception ex)
                        {
                            string msg = "Не удалось запустить сервис." + Environment.NewLine + ex.GetExceptionMessage();
                            MessageBox.Show(msg, "Внимание!",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }

            // Replacing the data source swaps the whole list in one step and raises ListChanged,
            // so RefreshControls runs against the new contents.
            serviceBindingSource.DataSource = serviceDomains;
        }

        /// <summary>
        /// Reads saved auto-start entries from autostartlist.xml beside the executable. DTD
        /// processing is prohibited and no resolver is set, so the reader neither processes DTDs
        /// nor fetches external resources; any failure, including a missing file, yields an empty
        /// list.
        /// </summary>
        private List<ServiceAutoStartInfo> GetAutoStartList()
        {
            List<ServiceAutoStartInfo> result = new List<ServiceAutoStartInfo>();
            try
            {
                string fileName = Path.Combine(Application.StartupPath, "autostartlist.xml");
                using (FileStream fs = File.OpenRead(fileName))
                using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    XmlSerializer s = new XmlSerializer(result.GetType());
                    result = (List<ServiceAutoStartInfo>)s.Deserialize(reader);
                }
            }
            catch (Exception) { }
            return result;
        }

        /// <summary>
        /// Loads one folder chosen by the user and appends the service to the bound list; every
        /// failure, including a folder with no service, ends in one warning box.
        /// </summary>
        private void LoadService(string serviceDir)
        {
            try
            {
                // Compares against each loaded service's WorkingDir as strings, ignoring case; a
                // match shows a message and loads nothing.
                if (!ServiceAlreadyLoaded(serviceDir))
                {
                    Cursor = Cursors.WaitCursor;

                    ServiceLoader serviceLoader = new ServiceLoader();
                    ServiceDomain serviceDomain = serviceLoader.LoadFrom(serviceDir);
                    // A null result is turned into an exception so it reaches the same warning box
                    // as a loader failure.
                    if (serviceDomain != null)
                        serviceBindingSource.Add(serviceDomain);
                    else
                        throw new Exception(string.Format("В каталоге {0} сервис не найден.", serviceDir));
                }
                else
                {
                    string msg = "Данный сервис уже загружен." + Environment.NewLine;
                    MessageBox.Show(msg, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }

            }
            catch (Exception ex)
            {

                Cursor = Cursors.Default;
                string msg = "Ошибка при загрузке сервиса." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // The finally restores the cursor on every path, including the already-loaded
                // branch, which never changed it.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Each Unload failure is ignored so the rest still unload; Clear then empties the list,
        /// raising ListChanged so the bulk buttons are disabled.
        /// </summary>
        public void UnloadServices()
        {
            foreach (ServiceDomain serviceDomain in serviceBindingSource)
            {
                try
                {
                    serviceDomain.Unload();
                }
                catch (Exception)
                { }
            }
            serviceBindingSource.Clear();
        }

        /// <summary>
        /// Callers check CurrentServiceDomain for null first; the immediate ResetBindings shows the
        /// new state without waiting for the next timer tick. Failures are shown, not rethrown.
        /// </summary>
        private void StopCurrentService()
        {
            try
            {
                CurrentServiceDomain.Stop();
                serviceBindingSource.ResetBindings(false);
            }
            catch (Exception ex)
            {
                string msg = "Не удалось остановить сервис." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Mirrors StopCurrentService for starting: same null precondition, immediate refresh, and
        /// a warning on failure.
        /// </summary>
        private void StartCurrentService()
        {
            try
            {
                CurrentServiceDomain.Start();
                serviceBindingSource.ResetBindings(false);
            }
            catch (Exception ex)
            {
                string msg = "Не удалось запустить сервис." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The row is removed in the finally whether or not Unload succeeded, so a service that
        /// fails to unload still leaves the list after its error is shown.
        /// </summary>
        private void UnloadCurrentService()
        {
            try
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    CurrentServiceDomain.Unload();
                }
                catch (Exception ex)
                {
                    Cursor = Cursors.Default;
                    string msg = "Ошибка при выгрузке сервиса." + Environment.NewLine + ex.GetExceptionMessage();
                    MessageBox.Show(msg, "Внимание!",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            finally
            {
                // After this, CurrentServiceDomain no longer returns the removed service.
                serviceBindingSource.RemoveCurrent();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs the external editor named in AppSettings.ServiceConfigEditor on the selected
        /// service domain's configuration file, then offers to reload the service so the change
        /// takes effect.
        /// </summary>
        private void RunServiceConfigEditor()
        {
            string msg = "";
            try
            {
                if (File.Exists(AppSettings.ServiceConfigEditor))
                {
                    // The path is wrapped in quotes so a path with spaces arrives as one argument,
                    // e.g. C:\Services\My Svc\svc.config is passed as "C:\Services\My
                    // Svc\svc.config".
                    string arguments = String.Format("\"{0}\"", CurrentServiceDomain.Domain.SetupInformation.ConfigurationFile);
                    ProcessStartInfo psi = new ProcessStartInfo(AppSettings.ServiceConfigEditor, arguments);
                    Process process = Process.Start(psi);
                    // WaitForExit blocks the UI thread until the editor closes, so the reload
                    // question comes only after editing ends; the form's timer does not tick
                    // meanwhile.
                    process.WaitForExit();
                }
                else
                {
                    throw new Exception("Редактор настроек сервиса \"SvcConfigEditor.exe\" не найден.");
                }
            }
            catch (Exception ex)
            {
                msg = "Ошибка при открытии редактора настроек сервиса." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!",
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            // The reload question is asked even after an error above, because the catch does not
            // return.
            msg = "Для вступления изменений в силу необходимо выгрузить и повторно загрузить сервис." +
                          Environment.NewLine + "Выполнить прямо сейчас?";
            DialogResult result =
                MessageBox.Show(msg, "Внимание!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes)
            {
                // The directory is read before unloading because RemoveCurrent changes which row
                // is current; once removed, the service is no longer in the list, so LoadService's
                // duplicate check does not stop the reload.
                string serviceDir = CurrentServiceDomain.Domain.BaseDirectory;
                UnloadCurrentService();
                LoadService(serviceDir);
            }
        }

        /// <summary>
        /// Handles Save in the settings dialog: copies the edited values into the live settings,
        /// saves them, and handles a changed services directory.
        /// </summary>
        private void SaveAppSettings(AppSettings newSettings, AppSettings oldSettings)
        {
            try
            {
                newSettings.CopyTo(AppSettings);
                AppSettings.Save();
                // Both paths are expanded before comparing, so relative and absolute spellings of
                // one folder match; e.g. with current directory C:\App, "Services" becomes
                // C:\App\Services and equals C:\app\services ignoring case, so nothing reloads.
                string newServiceDir = System.IO.Path.GetFullPath(AppSettings.ServicesDir);
                string oldServiceDir = System.IO.Path.GetFullPath(oldSettings.ServicesDir);
                if (!newServiceDir.Equals(oldServiceDir, StringComparison.CurrentCultureIgnoreCase))
                {
                    // With services loaded the user chooses: Yes unloads and reloads from the new
                    // folder, No keeps the running ones and leaves the new folder for the next
                    // start, Cancel writes the old folder back and saves again. With none loaded,
                    // the new folder is scanned at once.
                    if (serviceBindingSource.Count > 0)
                    {
                        string msg = "Путь к каталогу с сервисами был изменен." + Environment.NewLine +
                                     "Загрузить сервисы?" + Environment.NewLine + Environment.NewLine +
                                     "Да (Yes) - имеющиеся сервисы будут выгружены и загружены из нового каталога." +
                                     Environment.NewLine +
                                     "Нет (No) - сервисы будут загружены из нового каталога при следующем запуске приложения." +
                                     Environment.NewLine +
                                     "Отмена (Cancel) - путь к каталогу с сервисами останется прежним. Сервисы продолжат работу.";
                        DialogResult result = MessageBox.Show(msg, "Внимание!", MessageBoxButtons.YesNoCancel,
                                        MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        {
                            UnloadServices();
                            LoadServices();
                        }
                        if (result == DialogResult.Cancel)
                        {
                            AppSettings.ServicesDir = oldSettings.ServicesDir;
                            AppSettings.Save();
                        }
                    }
                    else
                    {
                        LoadServices();
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = "Возникла ошибка при сохранении настроек приложения." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Handles Apply: copies and saves the edited values only. A changed services directory is
        /// not acted on here; a later Save still sees it, since it compares with the snapshot taken
        /// when the dialog opened.
        /// </summary>
        private void ApplyAppSettings(AppSettings newSettings)
        {
            try
            {
                newSettings.CopyTo(AppSettings);
                AppSettings.Save();
            }
            catch (Exception ex)
            {
                string msg = "Возникла ошибка при сохранении настроек приложения." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Handles Cancel: copies the snapshot back over the live settings and saves, which also
        /// reverts anything applied earlier in the same dialog.
        /// </summary>
        private void RestoreAppSettings(AppSettings settings)
        {
            try
            {
                settings.CopyTo(AppSettings);
                AppSettings.Save();
            }
            catch (Exception ex)
            {
                string msg = "Возникла ошибка при восстановлении настроек приложения." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        private void RefreshAppSettings()
        {
            try
            {
                AppSettings.Refresh();
            }
            catch (Exception ex)
            {
                string msg = "Возникла ошибка при обновлении настроек приложения." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Sets enabled state, text and images of toolbar buttons and context menu items from the
        /// list size and the selected service; runs on every ListChanged.
        /// </summary>
        private void RefreshControls()
        {
            // The bulk start, stop and show-all buttons need only a non-empty list.
            if (serviceBindingSource.Count == 0)
            {
                tbiStartAll.Enabled = false;
                tbiStopAll.Enabled = false;
                tbiShowAll.Enabled = false;
            }
            else
            {
                tbiStartAll.Enabled = true;
                tbiStopAll.Enabled = true;
                tbiShowAll.Enabled = true;
            }
            if (CurrentServiceDomain == null)
            {
                tbiServiceStartStop.Enabled = false;
                tbiServiceShow.Enabled = false;

                cmiServiceInfo.Enabled = false;
                cmiServiceStartStop.Enabled = false;
                cmiServiceShow.Enabled = false;
                cmiServiceConnectionSettings.Enabled = false;
                cmiServiceSettings.Enabled = false;
                cmiServiceUnload.Enabled = false;
            }
            else
            {
                tbiServiceStartStop.Enabled = true;

                cmiServiceInfo.Enabled = true;
                cmiServiceStartStop.Enabled = true;
                cmiServiceConnectionSettings.Enabled = true;
                cmiServiceSettings.Enabled = true;
                cmiServiceUnload.Enabled = true;

                // Text and images follow the state so the single start/stop command shows the
                // action it will take; any other state leaves the previous labels in place.
                switch (CurrentServiceDomain.State)
                {
                    case ServiceState.Started:
                        cmiServiceStartStop.Text = "Остановить";
                        cmiServiceStartStop.Image = Resources.ServiceStop;
                        tbiServiceStartStop.ToolTipText = "Остановить сервис";
                        tbiServiceStartStop.Image = Resources.ServiceStop;
                        break;

                    case ServiceState.Stopped:
                        cmiServiceStartStop.Text = "Запустить";
                        cmiServiceStartStop.Image = Resources.ServiceStart;
                        tbiServiceStartStop.ToolTipText = "Запустить сервис";
                        tbiServiceStartStop.Image = Resources.ServiceStart;
                        break;
                }

                // Show is enabled only for visual services, matching the IsVisual check in
                // ServiceShow_Click.
                if (CurrentServiceDomain.IsVisual)
                {
                    cmiServiceShow.Enabled = true;
                    tbiServiceShow.Enabled = true;
                }
                else
                {
                    cmiServiceShow.Enabled = false;
                    tbiServiceShow.Enabled = false;
                }
            }
        }

        private Version GetServiceVersion(string serviceFileName)
        {
            Version result = null;
            if (!String.IsNullOrEmpty(serviceFileName))
            {
                try
                {
                    Assembly assembly = Assembly.ReflectionOnlyLoadFrom(serviceFileName);
                    result = assembly.GetName().Version;
                }
                catch (Exception)
                {
                    try
                    {
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(serviceFileName);
                        result = new Version(fvi.FileVersion);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        private string GetServiceDescription(string serviceFileName)
        {
            string result = String.Empty;
            if (!String.IsNullOrEmpty(serviceFileName))
            {
                try
                {
                    Assembly assembly = Assembly.ReflectionOnlyLoadFrom(serviceFileName);
                    var attributes = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                    result = ((AssemblyDescriptionAttribute)attributes[0]).Description;
                }
                catch (Exception)
                {
                    try
                    {
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(serviceFileName);
                        result = fvi.Comments;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads AssemblyCopyrightAttribute; a missing attribute makes attributes[0] throw, which
        /// falls back to the file's LegalCopyright. Returns an empty string for an empty name or
        /// when both attempts throw.
        /// </summary>
        private string GetServiceCopyright(string serviceFileName)
        {
            string result = String.Empty;
            if (!String.IsNullOrEmpty(serviceFileName))
            {
                try
                {
                    Assembly assembly = Assembly.ReflectionOnlyLoadFrom(serviceFileName);
                    var attributes = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                    result = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
                }
                catch (Exception)
                {
                    try
                    {
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(serviceFileName);
                        result = fvi.LegalCopyright;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same fallback pattern as GetServiceCopyright, using AssemblyCompanyAttribute and then
        /// the file's CompanyName.
        /// </summary>
        private string GetServiceDeveloper(string serviceFileName)
        {
            string result = String.Empty;
            if (!String.IsNullOrEmpty(serviceFileName))
            {
                try
                {
                    Assembly assembly = Assembly.ReflectionOnlyLoadFrom(serviceFileName);
                    var attributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    result = ((AssemblyCompanyAttribute)attributes[0]).Company;
                }
                catch (Exception)
                {
                    try
                    {
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(serviceFileName);
                        result = fvi.CompanyName;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Linear scan of the bound list for a service whose WorkingDir equals dir, ignoring case;
        /// stops at the first match.
        /// </summary>
        private bool ServiceAlreadyLoaded(string dir)
        {
            bool result = false;
            foreach (ServiceDomain serviceDomain in serviceBindingSource)
            {
                if (serviceDomain.Service.WorkingDir.Equals(dir, StringComparison.CurrentCultureIgnoreCase))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Restores the window first so the confirmation appears over it, with No as the default.
        /// On Yes the order matters: the tray icon is hidden, auto-start info is saved while
        /// services still report whether they run, then all are unloaded and the application ends.
        /// </summary>
        private void Exit()
        {
            ShowMainForm();
            var result = MessageBox.Show("Остановить сервисы и выйти?", "Внимание!",
                                     MessageBoxButtons.YesNo, MessageBoxIcon.Stop,
                                     MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                Cursor = Cursors.WaitCursor;
                notifyIcon.Visible = false;
                if (AppSettings.AutoStartEnabled) SaveServicesAutoStartInfo();
                UnloadServices();
                // Application.Exit closes the form with a reason other than UserClosing, so
                // MainForm_Closing does not cancel it.
                Application.Exit();
            }
        }

        /// <summary>
        /// Writes autostartlist.xml beside the executable with one entry per loaded service; the
        /// stored flag is whether the service was running, so services running at exit start on the
        /// next launch when auto-start is enabled. File.Create overwrites any earlier list, and a
        /// failure is reported while the exit proceeds.
        /// </summary>
        private void SaveServicesAutoStartInfo()
        {
            try
            {
                List<ServiceAutoStartInfo> autoStartInfos = new List<ServiceAutoStartInfo>();
                foreach (ServiceDomain serviceDomain in Services)
                {
                    var autoStartInfo = new ServiceAutoStartInfo(serviceDomain.Name, serviceDomain.Service.Location, serviceDomain.IsStarted);
                    autoStartInfos.Add(autoStartInfo);
                }
                XmlSerializer serializer = new XmlSerializer(autoStartInfos.GetType());
                using (FileStream streamWriter = File.Create(Path.Combine(Application.StartupPath, "autostartlist.xml")))
                {
                    serializer.Serialize(streamWriter, autoStartInfos);
                }
            }
            catch (Exception ex)
            {
                string msg = "Ошибка при сохранении информации об автозагрузке сервисов." + Environment.NewLine + ex.GetExceptionMessage();
                MessageBox.Show(msg, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Shows the window if hidden, or brings it to the front if visible, then leaves the
        /// minimized state; this undoes the hiding done by MainForm_Resize.
        /// </summary>
        private void ShowMainForm()
        {
            if (Visible)
                Activate();
            else
                Show();
            WindowState = FormWindowState.Normal;
        }
    }
}
