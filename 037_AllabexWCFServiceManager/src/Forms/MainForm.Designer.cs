namespace Allabex.WCF.ServiceManager.Forms
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.gridServiceList = new System.Windows.Forms.DataGridView();
            this.displayNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.addressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.stateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isVisualDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.serviceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.serviceNavigator = new System.Windows.Forms.BindingNavigator(this.components);
            this.tbiCount = new System.Windows.Forms.ToolStripLabel();
            this.tbiServiceLoad = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbiMoveFirst = new System.Windows.Forms.ToolStripButton();
            this.tbiMovePrevious = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.tbiPosition = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbiMoveNext = new System.Windows.Forms.ToolStripButton();
            this.tbiMoveLast = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbiStartAll = new System.Windows.Forms.ToolStripButton();
            this.tbiStopAll = new System.Windows.Forms.ToolStripButton();
            this.tbiShowAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tbiServiceStartStop = new System.Windows.Forms.ToolStripButton();
            this.tbiServiceShow = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tbiSettings = new System.Windows.Forms.ToolStripButton();
            this.tbiAbout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tbiExit = new System.Windows.Forms.ToolStripButton();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.serviceContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiServiceInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiServiceStartStop = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiServiceShow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiServiceConnectionSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiServiceSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiServiceUnload = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.niOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.niExit = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.statusBar = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.gridServiceList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceNavigator)).BeginInit();
            this.serviceNavigator.SuspendLayout();
            this.serviceContextMenu.SuspendLayout();
            this.notifyContextMenu.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // gridServiceList
            // 
            this.gridServiceList.AllowUserToAddRows = false;
            this.gridServiceList.AllowUserToDeleteRows = false;
            this.gridServiceList.AutoGenerateColumns = false;
            this.gridServiceList.BackgroundColor = System.Drawing.SystemColors.ControlDark;
            this.gridServiceList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridServiceList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.displayNameDataGridViewTextBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.addressDataGridViewTextBoxColumn,
            this.stateDataGridViewTextBoxColumn,
            this.isVisualDataGridViewCheckBoxColumn});
            this.gridServiceList.DataSource = this.serviceBindingSource;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridServiceList.DefaultCellStyle = dataGridViewCellStyle1;
            this.gridServiceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridServiceList.Location = new System.Drawing.Point(0, 25);
            this.gridServiceList.Name = "gridServiceList";
            this.gridServiceList.ReadOnly = true;
            this.gridServiceList.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.gridServiceList.RowHeadersWidth = 35;
            this.gridServiceList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridServiceList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridServiceList.Size = new System.Drawing.Size(632, 247);
            this.gridServiceList.TabIndex = 0;
            this.gridServiceList.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridServiceList_CellMouseClick);
            this.gridServiceList.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.gridServiceList_RowPostPaint);
            this.gridServiceList.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridServiceList_CellMouseDoubleClick);
            // 
            // displayNameDataGridViewTextBoxColumn
            // 
            this.displayNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.displayNameDataGridViewTextBoxColumn.DataPropertyName = "DisplayName";
            this.displayNameDataGridViewTextBoxColumn.HeaderText = "Сервис";
            this.displayNameDataGridViewTextBoxColumn.Name = "displayNameDataGridViewTextBoxColumn";
            this.displayNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Наименование";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // addressDataGridViewTextBoxColumn
            // 
            this.addressDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.addressDataGridViewTextBoxColumn.DataPropertyName = "Address";
            this.addressDataGridViewTextBoxColumn.HeaderText = "Адрес";
            this.addressDataGridViewTextBoxColumn.Name = "addressDataGridViewTextBoxColumn";
            this.addressDataGridViewTextBoxColumn.ReadOnly = true;
            this.addressDataGridViewTextBoxColumn.Width = 63;
            // 
            // stateDataGridViewTextBoxColumn
            // 
            this.stateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.stateDataGridViewTextBoxColumn.DataPropertyName = "State";
            this.stateDataGridViewTextBoxColumn.HeaderText = "Статус";
            this.stateDataGridViewTextBoxColumn.Name = "stateDataGridViewTextBoxColumn";
            this.stateDataGridViewTextBoxColumn.ReadOnly = true;
            this.stateDataGridViewTextBoxColumn.Width = 66;
            // 
            // isVisualDataGridViewCheckBoxColumn
            // 
            this.isVisualDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.isVisualDataGridViewCheckBoxColumn.DataPropertyName = "IsVisual";
            this.isVisualDataGridViewCheckBoxColumn.HeaderText = "Вид";
            this.isVisualDataGridViewCheckBoxColumn.Name = "isVisualDataGridViewCheckBoxColumn";
            this.isVisualDataGridViewCheckBoxColumn.ReadOnly = true;
            this.isVisualDataGridViewCheckBoxColumn.Width = 32;
            // 
            // serviceBindingSource
            // 
            this.serviceBindingSource.DataSource = typeof(ServiceDomain);
            this.serviceBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.serviceBindingSource_ListChanged);
            // 
            // serviceNavigator
            // 
            this.serviceNavigator.AddNewItem = null;
            this.serviceNavigator.BindingSource = this.serviceBindingSource;
            this.serviceNavigator.CountItem = this.tbiCount;
            this.serviceNavigator.CountItemFormat = "из {0}";
            this.serviceNavigator.DeleteItem = null;
            this.serviceNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbiServiceLoad,
            this.toolStripSeparator1,
            this.tbiMoveFirst,
            this.tbiMovePrevious,
            this.bindingNavigatorSeparator,
            this.tbiPosition,
            this.tbiCount,
            this.bindingNavigatorSeparator1,
            this.tbiMoveNext,
            this.tbiMoveLast,
            this.bindingNavigatorSeparator2,
            this.tbiStartAll,
            this.tbiStopAll,
            this.tbiShowAll,
            this.toolStripSeparator8,
            this.tbiServiceStartStop,
            this.tbiServiceShow,
            this.toolStripSeparator5,
            this.tbiSettings,
            this.tbiAbout,
            this.toolStripSeparator6,
            this.tbiExit});
            this.serviceNavigator.Location = new System.Drawing.Point(0, 0);
            this.serviceNavigator.MoveFirstItem = this.tbiMoveFirst;
            this.serviceNavigator.MoveLastItem = this.tbiMoveLast;
            this.serviceNavigator.MoveNextItem = this.tbiMoveNext;
            this.serviceNavigator.MovePreviousItem = this.tbiMovePrevious;
            this.serviceNavigator.Name = "serviceNavigator";
            this.serviceNavigator.PositionItem = this.tbiPosition;
            this.serviceNavigator.Size = new System.Drawing.Size(632, 25);
            this.serviceNavigator.TabIndex = 1;
            this.serviceNavigator.Text = "bindingNavigator1";
            // 
            // tbiCount
            // 
            this.tbiCount.Name = "tbiCount";
            this.tbiCount.Size = new System.Drawing.Size(37, 22);
            this.tbiCount.Text = "из {0}";
            this.tbiCount.ToolTipText = "Всего сервисов";
            // 
            // tbiServiceLoad
            // 
            this.tbiServiceLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiServiceLoad.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.InstallService;
            this.tbiServiceLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbiServiceLoad.Name = "tbiServiceLoad";
            this.tbiServiceLoad.Size = new System.Drawing.Size(23, 22);
            this.tbiServiceLoad.ToolTipText = "Загрузить сервис";
            this.tbiServiceLoad.Click += new System.EventHandler(this.tbiServiceLoad_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tbiMoveFirst
            // 
            this.tbiMoveFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiMoveFirst.Image = ((System.Drawing.Image)(resources.GetObject("tbiMoveFirst.Image")));
            this.tbiMoveFirst.Name = "tbiMoveFirst";
            this.tbiMoveFirst.RightToLeftAutoMirrorImage = true;
            this.tbiMoveFirst.Size = new System.Drawing.Size(23, 22);
            // 
            // tbiMovePrevious
            // 
            this.tbiMovePrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiMovePrevious.Image = ((System.Drawing.Image)(resources.GetObject("tbiMovePrevious.Image")));
            this.tbiMovePrevious.Name = "tbiMovePrevious";
            this.tbiMovePrevious.RightToLeftAutoMirrorImage = true;
            this.tbiMovePrevious.Size = new System.Drawing.Size(23, 22);
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // tbiPosition
            // 
            this.tbiPosition.AccessibleName = "Position";
            this.tbiPosition.AutoSize = false;
            this.tbiPosition.Name = "tbiPosition";
            this.tbiPosition.Size = new System.Drawing.Size(50, 21);
            this.tbiPosition.Text = "0";
            // 
            // bindingNavigatorSeparator1
            // 
            this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
            this.bindingNavigatorSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tbiMoveNext
            // 
            this.tbiMoveNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiMoveNext.Image = ((System.Drawing.Image)(resources.GetObject("tbiMoveNext.Image")));
            this.tbiMoveNext.Name = "tbiMoveNext";
            this.tbiMoveNext.RightToLeftAutoMirrorImage = true;
            this.tbiMoveNext.Size = new System.Drawing.Size(23, 22);
            // 
            // tbiMoveLast
            // 
            this.tbiMoveLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiMoveLast.Image = ((System.Drawing.Image)(resources.GetObject("tbiMoveLast.Image")));
            this.tbiMoveLast.Name = "tbiMoveLast";
            this.tbiMoveLast.RightToLeftAutoMirrorImage = true;
            this.tbiMoveLast.Size = new System.Drawing.Size(23, 22);
            // 
            // bindingNavigatorSeparator2
            // 
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            this.bindingNavigatorSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tbiStartAll
            // 
            this.tbiStartAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiStartAll.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.ServiceAllStart;
            this.tbiStartAll.Name = "tbiStartAll";
            this.tbiStartAll.RightToLeftAutoMirrorImage = true;
            this.tbiStartAll.Size = new System.Drawing.Size(23, 22);
            this.tbiStartAll.ToolTipText = "Запустить все сервисы";
            this.tbiStartAll.Click += new System.EventHandler(this.tbiStartAll_Click);
            // 
            // tbiStopAll
            // 
            this.tbiStopAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiStopAll.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.StopAllService;
            this.tbiStopAll.Name = "tbiStopAll";
            this.tbiStopAll.RightToLeftAutoMirrorImage = true;
            this.tbiStopAll.Size = new System.Drawing.Size(23, 22);
            this.tbiStopAll.ToolTipText = "Остановить все сервисы";
            this.tbiStopAll.Click += new System.EventHandler(this.tbiStopAll_Click);
            // 
            // tbiShowAll
            // 
            this.tbiShowAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiShowAll.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.ShowAllServiceForm;
            this.tbiShowAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbiShowAll.Name = "tbiShowAll";
            this.tbiShowAll.Size = new System.Drawing.Size(23, 22);
            this.tbiShowAll.ToolTipText = "Показать все сервисы";
            this.tbiShowAll.Click += new System.EventHandler(this.tbiShowAll_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // tbiServiceStartStop
            // 
            this.tbiServiceStartStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiServiceStartStop.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.ServiceStart;
            this.tbiServiceStartStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbiServiceStartStop.Name = "tbiServiceStartStop";
            this.tbiServiceStartStop.Size = new System.Drawing.Size(23, 22);
            this.tbiServiceStartStop.Click += new System.EventHandler(this.ServiceStartStop_Click);
            // 
            // tbiServiceShow
            // 
            this.tbiServiceShow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiServiceShow.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.ShowServiceForm;
            this.tbiServiceShow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbiServiceShow.Name = "tbiServiceShow";
            this.tbiServiceShow.Size = new System.Drawing.Size(23, 22);
            this.tbiServiceShow.ToolTipText = "Показать форму сервиса";
            this.tbiServiceShow.Click += new System.EventHandler(this.ServiceShow_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tbiSettings
            // 
            this.tbiSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiSettings.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.Settings;
            this.tbiSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbiSettings.Name = "tbiSettings";
            this.tbiSettings.Size = new System.Drawing.Size(23, 22);
            this.tbiSettings.ToolTipText = "Настройки программы";
            this.tbiSettings.Click += new System.EventHandler(this.tbiSettings_Click);
            // 
            // tbiAbout
            // 
            this.tbiAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiAbout.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.Help;
            this.tbiAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbiAbout.Name = "tbiAbout";
            this.tbiAbout.Size = new System.Drawing.Size(23, 22);
            this.tbiAbout.ToolTipText = "О программе ...";
            this.tbiAbout.Click += new System.EventHandler(this.tbiAbout_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tbiExit
            // 
            this.tbiExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbiExit.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.Exit;
            this.tbiExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbiExit.Name = "tbiExit";
            this.tbiExit.Size = new System.Drawing.Size(23, 22);
            this.tbiExit.ToolTipText = "Выход из программы";
            this.tbiExit.Click += new System.EventHandler(this.tbiExit_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "VisualContainer";
            this.dataGridViewTextBoxColumn1.HeaderText = "VisualContainer";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "VisualContainer";
            this.dataGridViewTextBoxColumn2.HeaderText = "VisualContainer";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewButtonColumn1
            // 
            this.dataGridViewButtonColumn1.DataPropertyName = "VisualContainer";
            this.dataGridViewButtonColumn1.HeaderText = "";
            this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
            this.dataGridViewButtonColumn1.ReadOnly = true;
            this.dataGridViewButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewButtonColumn1.Text = "Показать";
            this.dataGridViewButtonColumn1.UseColumnTextForButtonValue = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.DataPropertyName = "VisualContainer";
            this.dataGridViewTextBoxColumn5.HeaderText = "VisualContainer";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            // 
            // serviceContextMenu
            // 
            this.serviceContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiServiceInfo,
            this.toolStripSeparator3,
            this.cmiServiceStartStop,
            this.cmiServiceShow,
            this.toolStripSeparator4,
            this.cmiServiceConnectionSettings,
            this.cmiServiceSettings,
            this.toolStripSeparator2,
            this.cmiServiceUnload});
            this.serviceContextMenu.Name = "contextMenu";
            this.serviceContextMenu.Size = new System.Drawing.Size(204, 154);
            // 
            // cmiServiceInfo
            // 
            this.cmiServiceInfo.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.Information;
            this.cmiServiceInfo.Name = "cmiServiceInfo";
            this.cmiServiceInfo.Size = new System.Drawing.Size(203, 22);
            this.cmiServiceInfo.Text = "Информация";
            this.cmiServiceInfo.Click += new System.EventHandler(this.cmiServiceInfo_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(200, 6);
            // 
            // cmiServiceStartStop
            // 
            this.cmiServiceStartStop.Name = "cmiServiceStartStop";
            this.cmiServiceStartStop.Size = new System.Drawing.Size(203, 22);
            this.cmiServiceStartStop.Text = "Запустить/Остановить";
            this.cmiServiceStartStop.Click += new System.EventHandler(this.ServiceStartStop_Click);
            // 
            // cmiServiceShow
            // 
            this.cmiServiceShow.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.ShowServiceForm;
            this.cmiServiceShow.Name = "cmiServiceShow";
            this.cmiServiceShow.Size = new System.Drawing.Size(203, 22);
            this.cmiServiceShow.Text = "Показать форму";
            this.cmiServiceShow.Click += new System.EventHandler(this.ServiceShow_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(200, 6);
            // 
            // cmiServiceConnectionSettings
            // 
            this.cmiServiceConnectionSettings.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.SvcConfigEditor;
            this.cmiServiceConnectionSettings.Name = "cmiServiceConnectionSettings";
            this.cmiServiceConnectionSettings.Size = new System.Drawing.Size(203, 22);
            this.cmiServiceConnectionSettings.Text = "Сетевые параметры";
            this.cmiServiceConnectionSettings.Click += new System.EventHandler(this.cmiServiceConnectionSettings_Click);
            // 
            // cmiServiceSettings
            // 
            this.cmiServiceSettings.Image = ((System.Drawing.Image)(resources.GetObject("cmiServiceSettings.Image")));
            this.cmiServiceSettings.Name = "cmiServiceSettings";
            this.cmiServiceSettings.Size = new System.Drawing.Size(203, 22);
            this.cmiServiceSettings.Text = "Настройки";
            this.cmiServiceSettings.Click += new System.EventHandler(this.cmiServiceSettings_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(200, 6);
            // 
            // cmiServiceUnload
            // 
            this.cmiServiceUnload.Image = global::Allabex.WCF.ServiceManager.Properties.Resources.UninstallService;
            this.cmiServiceUnload.Name = "cmiServiceUnload";
            this.cmiServiceUnload.Size = new System.Drawing.Size(203, 22);
            this.cmiServiceUnload.Text = "Выгрузить";
            this.cmiServiceUnload.Click += new System.EventHandler(this.cmiServiceUnload_Click);
            // 
            // notifyContextMenu
            // 
            this.notifyContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.niOpen,
            this.toolStripSeparator7,
            this.niExit});
            this.notifyContextMenu.Name = "contextMenu";
            this.notifyContextMenu.Size = new System.Drawing.Size(132, 54);
            // 
            // niOpen
            // 
            this.niOpen.Name = "niOpen";
            this.niOpen.Size = new System.Drawing.Size(131, 22);
            this.niOpen.Text = "Открыть";
            this.niOpen.Click += new System.EventHandler(this.niOpen_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(128, 6);
            // 
            // niExit
            // 
            this.niExit.Name = "niExit";
            this.niExit.Size = new System.Drawing.Size(131, 22);
            this.niExit.Text = "Выйти";
            this.niExit.Click += new System.EventHandler(this.niExit_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.notifyContextMenu;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Сервисы Allabex";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.progressBar});
            this.statusBar.Location = new System.Drawing.Point(0, 272);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(632, 22);
            this.statusBar.TabIndex = 2;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = false;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(150, 17);
            this.statusLabel.Text = "...";
            this.statusLabel.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(100, 16);
            this.progressBar.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 294);
            this.Controls.Add(this.gridServiceList);
            this.Controls.Add(this.serviceNavigator);
            this.Controls.Add(this.statusBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Сервисы";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_Closing);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.gridServiceList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceNavigator)).EndInit();
            this.serviceNavigator.ResumeLayout(false);
            this.serviceNavigator.PerformLayout();
            this.serviceContextMenu.ResumeLayout(false);
            this.notifyContextMenu.ResumeLayout(false);
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView gridServiceList;
        private System.Windows.Forms.BindingNavigator serviceNavigator;
        private System.Windows.Forms.ToolStripButton tbiStartAll;
        private System.Windows.Forms.ToolStripLabel tbiCount;
        private System.Windows.Forms.ToolStripButton tbiStopAll;
        private System.Windows.Forms.ToolStripButton tbiMoveFirst;
        private System.Windows.Forms.ToolStripButton tbiMovePrevious;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
        private System.Windows.Forms.ToolStripTextBox tbiPosition;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator1;
        private System.Windows.Forms.ToolStripButton tbiMoveNext;
        private System.Windows.Forms.ToolStripButton tbiMoveLast;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator2;
        private System.Windows.Forms.BindingSource serviceBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
        private System.Windows.Forms.ToolStripButton tbiShowAll;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.ToolStripButton tbiServiceLoad;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ContextMenuStrip serviceContextMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem cmiServiceShow;
        private System.Windows.Forms.ToolStripMenuItem cmiServiceInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem cmiServiceUnload;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem cmiServiceConnectionSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton tbiAbout;
        private System.Windows.Forms.ToolStripMenuItem cmiServiceSettings;
        private System.Windows.Forms.ContextMenuStrip notifyContextMenu;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ToolStripMenuItem niExit;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.ToolStripButton tbiExit;
        private System.Windows.Forms.StatusStrip statusBar;
        private System.Windows.Forms.ToolStripProgressBar progressBar;
        private System.Windows.Forms.ToolStripMenuItem niOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem cmiServiceStartStop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripButton tbiServiceStartStop;
        private System.Windows.Forms.ToolStripButton tbiServiceShow;
        private System.Windows.Forms.ToolStripButton tbiSettings;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn displayNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn addressDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn isVisualDataGridViewCheckBoxColumn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    }
}
