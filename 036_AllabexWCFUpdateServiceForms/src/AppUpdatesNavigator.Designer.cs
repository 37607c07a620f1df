namespace Allabex.WCF.UpdateService.Forms
{
    partial class AppUpdatesNavigator
    {
        /// <summary>
        /// Контейнер компонентов
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelNavigator = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.treeAppList = new System.Windows.Forms.TreeView();
            this.listVersions = new System.Windows.Forms.ListBox();
            this.panelUpdatesDir = new System.Windows.Forms.Panel();
            this.btnOpenUpdatesDir = new System.Windows.Forms.Button();
            this.txtUpdatesDir = new System.Windows.Forms.TextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.fileWatcher = new System.IO.FileSystemWatcher();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.panelNavigator.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panelUpdatesDir.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileWatcher)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // panelNavigator
            // 
            this.panelNavigator.Controls.Add(this.splitContainer);
            this.panelNavigator.Controls.Add(this.panelUpdatesDir);
            this.panelNavigator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNavigator.Location = new System.Drawing.Point(0, 0);
            this.panelNavigator.Name = "panelNavigator";
            this.panelNavigator.Size = new System.Drawing.Size(372, 193);
            this.panelNavigator.TabIndex = 45;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 20);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.treeAppList);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.listVersions);
            this.splitContainer.Size = new System.Drawing.Size(372, 173);
            this.splitContainer.SplitterDistance = 217;
            this.splitContainer.SplitterWidth = 1;
            this.splitContainer.TabIndex = 45;
            // 
            // treeAppList
            // 
            this.treeAppList.BackColor = System.Drawing.SystemColors.Control;
            this.treeAppList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeAppList.HideSelection = false;
            this.treeAppList.Location = new System.Drawing.Point(0, 0);
            this.treeAppList.Name = "treeAppList";
            this.treeAppList.Size = new System.Drawing.Size(217, 173);
            this.treeAppList.TabIndex = 42;
            this.treeAppList.TabStop = false;
            this.treeAppList.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeAppList_NodeMouseDoubleClick);
            this.treeAppList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeAppList_AfterSelect);
            // 
            // listVersions
            // 
            this.listVersions.BackColor = System.Drawing.SystemColors.Control;
            this.listVersions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listVersions.FormattingEnabled = true;
            this.listVersions.HorizontalScrollbar = true;
            this.listVersions.Location = new System.Drawing.Point(0, 0);
            this.listVersions.Name = "listVersions";
            this.listVersions.Size = new System.Drawing.Size(154, 173);
            this.listVersions.TabIndex = 2;
            this.listVersions.TabStop = false;
            this.listVersions.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listVersions_MouseDoubleClick);
            // 
            // panelUpdatesDir
            // 
            this.panelUpdatesDir.Controls.Add(this.btnOpenUpdatesDir);
            this.panelUpdatesDir.Controls.Add(this.txtUpdatesDir);
            this.panelUpdatesDir.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelUpdatesDir.Location = new System.Drawing.Point(0, 0);
            this.panelUpdatesDir.Name = "panelUpdatesDir";
            this.panelUpdatesDir.Size = new System.Drawing.Size(372, 20);
            this.panelUpdatesDir.TabIndex = 49;
            // 
            // btnOpenUpdatesDir
            // 
            this.btnOpenUpdatesDir.BackColor = System.Drawing.SystemColors.Control;
            this.btnOpenUpdatesDir.BackgroundImage = global::Allabex.WCF.UpdateService.Forms.Properties.Resources.folder32;
            this.btnOpenUpdatesDir.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnOpenUpdatesDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpenUpdatesDir.Location = new System.Drawing.Point(3, 2);
            this.btnOpenUpdatesDir.Name = "btnOpenUpdatesDir";
            this.btnOpenUpdatesDir.Size = new System.Drawing.Size(23, 17);
            this.btnOpenUpdatesDir.TabIndex = 3;
            this.btnOpenUpdatesDir.TabStop = false;
            this.btnOpenUpdatesDir.UseVisualStyleBackColor = false;
            this.btnOpenUpdatesDir.Click += new System.EventHandler(this.btnOpenUpdatesDir_Click);
            this.btnOpenUpdatesDir.MouseHover += new System.EventHandler(this.btnOpenUpdatesDir_MouseHover);
            // 
            // txtUpdatesDir
            // 
            this.txtUpdatesDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUpdatesDir.BackColor = System.Drawing.SystemColors.Control;
            this.txtUpdatesDir.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUpdatesDir.Location = new System.Drawing.Point(32, 4);
            this.txtUpdatesDir.Name = "txtUpdatesDir";
            this.txtUpdatesDir.Size = new System.Drawing.Size(337, 13);
            this.txtUpdatesDir.TabIndex = 51;
            this.txtUpdatesDir.Text = "\\";
            this.txtUpdatesDir.WordWrap = false;
            this.txtUpdatesDir.Leave += new System.EventHandler(this.txtUpdatesDir_Leave);
            this.txtUpdatesDir.MouseHover += new System.EventHandler(this.txtUpdatesDir_MouseHover);
            // 
            // fileWatcher
            // 
            this.fileWatcher.EnableRaisingEvents = true;
            this.fileWatcher.NotifyFilter = System.IO.NotifyFilters.DirectoryName;
            this.fileWatcher.SynchronizingObject = this;
            this.fileWatcher.Renamed += new System.IO.RenamedEventHandler(this.fileWatcher_Renamed);
            this.fileWatcher.Deleted += new System.IO.FileSystemEventHandler(this.fileWatcher_Events);
            this.fileWatcher.Created += new System.IO.FileSystemEventHandler(this.fileWatcher_Events);
            this.fileWatcher.Changed += new System.IO.FileSystemEventHandler(this.fileWatcher_Events);
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = "Выберите каталог с обновлениями:";
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // AppUpdatesNavigator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panelNavigator);
            this.Name = "AppUpdatesNavigator";
            this.Size = new System.Drawing.Size(372, 193);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.AppUpdatesNavigator_Paint);
            this.panelNavigator.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.panelUpdatesDir.ResumeLayout(false);
            this.panelUpdatesDir.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileWatcher)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Panel panelNavigator;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView treeAppList;
        private System.Windows.Forms.ListBox listVersions;
        private System.Windows.Forms.Panel panelUpdatesDir;
        private System.Windows.Forms.TextBox txtUpdatesDir;
        private System.Windows.Forms.Button btnOpenUpdatesDir;
        private System.Windows.Forms.ToolTip toolTip;
        private System.IO.FileSystemWatcher fileWatcher;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Timer timer;
    }
}
