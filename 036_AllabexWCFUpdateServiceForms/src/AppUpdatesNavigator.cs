/*
 * Shows the application subfolders of an updates directory in a tree and, for the selected
 * application, lists its version subfolders as UpdateInfo items. Activate rebuilds the tree. It
 * runs after the directory is changed with the browse button or the text box, on each watcher
 * event, and on every timer tick while the directory is missing. Activate also turns the timer on;
 * each tick re-points the FileSystemWatcher at UpdatesDir, or flags the button with an error mark
 * when the directory does not exist. Failures go out through the Error event, and double-clicks
 * open folders in explorer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using Allabex.WCF.UpdateService.Common;

namespace Allabex.WCF.UpdateService.Forms
{
    /// <summary>
    /// UserControl для работы с обновлениями
    /// </summary>
    public partial class AppUpdatesNavigator : UserControl
    {
        #region Properties
        /// <summary>
        /// Backing field for UpdatesDir; null until a value is assigned.
        /// </summary>
        private string m_UpdatesDir;

        /// <summary>
        /// Каталог обновлений
        /// </summary>
        public string UpdatesDir
        {
            get { return m_UpdatesDir; }

            // Setting the property only stores the path and mirrors it into the text box; it
            // neither rebuilds the tree nor raises UpdatesDirChanged, so callers do both
            // themselves.
            set {
                m_UpdatesDir = value;
                txtUpdatesDir.Text = m_UpdatesDir;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Событие изменение каталога обновлений
        /// </summary>
        public event EventHandler UpdatesDirChanged;

        /// <summary>
        /// Raised only by the browse button and the text box, and only when the path really
        /// changed.
        /// </summary>
        private void OnUpdatesDirChanged()
        {
            if (UpdatesDirChanged != null)
                UpdatesDirChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Событие возникновения исключения
        /// </summary>
        public event NavigatorErrorEventHandler Error;

        private void OnError(Exception ex)
        {
            if (Error != null)
                Error(this, new NavigatorErrorEventArgs(ex));
        }
        #endregion

        /// <summary>
        /// Скрываемая ошибка
        /// </summary>
        private bool isError = false;

        #region Constructor
        /// <summary>
        /// Конструктор
        /// </summary>
        public AppUpdatesNavigator()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Обновить состояние дерева каталогов
        /// </summary>
        public void Activate()
        {
            // The timer is switched on first, so polling keeps running even if filling the tree
            // then throws.
            try
            {
                timer.Enabled = true;

                treeAppList.Nodes.Clear();
                listVersions.Items.Clear();

                // The root node is always added, even when the directory is missing or unset.
                // Selecting it fires AfterSelect with no parent, which leaves the version list
                // empty.
                TreeNode root = new TreeNode("Приложения");
                treeAppList.Nodes.Add(root);
                treeAppList.SelectedNode = root;

                treeAppList.BeginUpdate();
                if (Directory.Exists(UpdatesDir))
                {
                    string[] dirs = Directory.GetDirectories(UpdatesDir, "*.*");

                    for (int i = 0; i < dirs.Length; i++)
                    {
                        string appDir = dirs[i];

                        // The node shows the folder name, and Tag keeps the full path that
                        // AfterSelect and the double-click handler read back.
                        TreeNode item = new TreeNode(Path.GetFileName(appDir));
                        item.Tag = appDir;
                        root.Nodes.Add(item);
                    }
                }
                root.Expand();
                treeAppList.EndUpdate();

                // A successful pass clears the flag, so the next failure is reported again.
                isError = false; 
            }
            catch (Exception ex)
            {
                // While the directory is missing, each timer tick calls Activate again, so only
                // the first failure in a row raises Error; later ones are swallowed until a pass
                // succeeds.
                if (!isError)
                {
                    Exception err = new Exception("Ошибка при заполнении списка приложений.", ex);
                    OnError(err);
                }

                isError = true;
            }
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Обработка выделения элемента в дереве 
        /// </summary>
        private void treeAppList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                listVersions.Items.Clear();

                // Only application nodes have a parent and a path in Tag; the root is skipped.
                if (e.Node.Parent != null)
                {
                    TreeNode appNode = e.Node;
                    string appDir = (string)appNode.Tag;

                    List<UpdateInfo> updates = new List<UpdateInfo>();

                    string[] dirs = Directory.GetDirectories(appDir, "*.*");

                    for (int i = 0; i < dirs.Length; i++)
                    {
                        string versionDir = dirs[i];

                        UpdateInfo item = new UpdateInfo(appNode.Text);
                        item.VersionDir = versionDir;

                        // Folders whose name TryGetVersionFromVersionDir rejects are left out
                        // without an error.
                        if (item.TryGetVersionFromVersionDir())
                            updates.Add(item);
                    }

                    // Order comes from UpdateInfo's own comparison through the default comparer.
                    if (updates.Count > 1)
                        updates.Sort();

                    listVersions.Items.AddRange(updates.ToArray());
                }
            }
            catch (Exception ex)
            {
                // Unlike Activate, every failure here is reported, with no suppression flag.
                Exception err = new Exception("Ошибка при заполнении списка версий приложения.", ex);
                OnError(err);
            }
        }

        /// <summary>
        /// Дабл-клик в навигаторе 
        /// </summary>
        private void treeAppList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Double-clicking the root does nothing. If an application folder has vanished, the
            // tree is rebuilt instead of opening explorer.
            if (e.Node.Parent != null)
            {
                string dir = (string)e.Node.Tag;

                if (Directory.Exists(dir))
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo("explorer.exe", dir);
                    Process proc = Process.Start(startInfo);
                }
                else
                    this.Activate();
            }
        }

        /// <summary>
        /// Дабл-клик по листу с версиями
        /// </summary>
        private void listVersions_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // SelectedItem is null when the list is empty or nothing is selected, which the check
            // below handles.
            UpdateInfo appUpdate = (UpdateInfo)listVersions.SelectedItem;

            if (appUpdate != null)
            {
                if (Directory.Exists(appUpdate.VersionDir))
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo("explorer.exe", appUpdate.VersionDir);
                    Process proc = Process.Start(startInfo);
                }
            }
        }

        /// <summary>
        /// Нажата кнопка "обзор" (открыть каталог обновлений)
        /// </summary>
        private void btnOpenUpdatesDir_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current directory, or at the program's base directory when
            // that one does not exist.
            if (Directory.Exists(UpdatesDir))
                folderBrowserDialog.SelectedPath = UpdatesDir;
            else
                folderBrowserDialog.SelectedPath = AppDomain.CurrentDomain.BaseDirectory;

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                if (!string.Equals(UpdatesDir, folderBrowserDialog.SelectedPath, StringComparison.CurrentCultureIgnoreCase))
                {
                    UpdatesDir = folderBrowserDialog.SelectedPath;
                    OnUpdatesDirChanged();
                }

                this.Activate();
            }
        }

        /// <summary>
        /// Выход из тесктового поля с каталогом обновлений
        /// </summary>
        private void txtUpdatesDir_Leave(object sender, EventArgs e)
        {
            // Trimmed text is compared and stored; Activate runs even without a change, so leaving
            // the box always refreshes the tree.
            if (!string.Equals(UpdatesDir, txtUpdatesDir.Text.Trim(), StringComparison.CurrentCultureIgnoreCase))
            {
                UpdatesDir = txtUpdatesDir.Text.Trim();
                OnUpdatesDirChanged();
            }

            this.Activate();
        }

        /// <summary>
        /// Мониторинг каталога обновлений
        /// </summary>
        private void fileWatcher_Events(object sender, FileSystemEventArgs e)
        {
            // The watcher reports only directory-name changes, and SynchronizingObject puts these
            // calls on the UI thread. Each event rebuilds the tree, which also drops the current
            // application selection.
            this.Activate();
        }

        /// <summary>
        /// Мониторинг каталога обновлений
        /// </summary>
        private void fileWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            this.Activate();
        }

        /// <summary>
        /// Таймер
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // While the directory exists, each tick clears the error mark and re-points the
            // watcher at it, picking up any new UpdatesDir. Otherwise it shows the mark and
            // rebuilds the tree, which then holds only the root.
            if (Directory.Exists(UpdatesDir))
            {
                this.errorProvider.SetError(btnOpenUpdatesDir, "");

                fileWatcher.Path = UpdatesDir;
                fileWatcher.EnableRaisingEvents = true;
            }
            else
            {
                this.errorProvider.SetError(btnOpenUpdatesDir, "Каталог с обновлениями не найден");

                this.Activate();
            }
        }

        /// <summary>
        /// The tooltip shows the full path, which may not fit in the borderless box.
        /// </summary>
        private void txtUpdatesDir_MouseHover(object sender, EventArgs e)
        {
            toolTip.SetToolTip(txtUpdatesDir, UpdatesDir);
        }

        private void btnOpenUpdatesDir_MouseHover(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btnOpenUpdatesDir, "Выбрать каталог с обновлениями");
        }

        /// <summary>
        /// Copies the control's BackColor to the children on each paint, so a color set on the
        /// control reaches all of them.
        /// </summary>
        private void AppUpdatesNavigator_Paint(object sender, PaintEventArgs e)
        {
            btnOpenUpdatesDir.BackColor = this.BackColor;
            txtUpdatesDir.BackColor = this.BackColor;
            treeAppList.BackColor = this.BackColor;
            listVersions.BackColor = this.BackColor;

            splitContainer.BackColor = this.BackColor;
            panelUpdatesDir.BackColor = this.BackColor;
            panelNavigator.BackColor = this.BackColor;
        }
        #endregion
    }
}
