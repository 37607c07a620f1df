namespace Allabex.WCF.UpdateService.Forms
{
	partial class ServiceForm
	{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOpenServiceError = new System.Windows.Forms.Button();
			this.chbServiceEvents = new System.Windows.Forms.CheckBox();
			this.listClientSessions = new System.Windows.Forms.ListBox();
			this.txtServiceError = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.listServiceEvents = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtClientName = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.tbiAction = new System.Windows.Forms.ToolStripDropDownButton();
			this.miClearEvents = new System.Windows.Forms.ToolStripMenuItem();
			this.miClearErrors = new System.Windows.Forms.ToolStripMenuItem();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.listDownloadEvents = new System.Windows.Forms.ListBox();
			this.btnOpenDownloadError = new System.Windows.Forms.Button();
			this.panelDownload = new System.Windows.Forms.Panel();
			this.lblDownloadMessage = new System.Windows.Forms.Label();
			this.progressDownload = new System.Windows.Forms.ProgressBar();
			this.appUpdatesNavigator = new AppUpdatesNavigator();
			this.txtDownloadError = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.timerClientSessions = new System.Windows.Forms.Timer(this.components);
			this.chbDownloadEnable = new System.Windows.Forms.CheckBox();
			this.toolBar = new System.Windows.Forms.ToolStrip();
			this.tbiServiceStartStop = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tbiSettings = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panelDownload.SuspendLayout();
			this.toolBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.btnOpenServiceError);
			this.panel1.Controls.Add(this.chbServiceEvents);
			this.panel1.Controls.Add(this.listClientSessions);
			this.panel1.Controls.Add(this.txtServiceError);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Location = new System.Drawing.Point(-1, 55);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(397, 451);
			this.panel1.TabIndex = 32;
			// 
			// btnOpenServiceError
			// 
			this.btnOpenServiceError.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOpenServiceError.Location = new System.Drawing.Point(10, 355);
			this.btnOpenServiceError.Name = "btnOpenServiceError";
			this.btnOpenServiceError.Size = new System.Drawing.Size(16, 16);
			this.btnOpenServiceError.TabIndex = 53;
			this.btnOpenServiceError.TabStop = false;
			this.btnOpenServiceError.Text = "...";
			this.btnOpenServiceError.UseVisualStyleBackColor = true;
			this.btnOpenServiceError.Click += new System.EventHandler(this.btnOpenServiceError_Click);
			// 
			// chbServiceEvents
			// 
			this.chbServiceEvents.AutoSize = true;
			this.chbServiceEvents.Checked = true;
			this.chbServiceEvents.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbServiceEvents.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chbServiceEvents.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.chbServiceEvents.Location = new System.Drawing.Point(13, 109);
			this.chbServiceEvents.Name = "chbServiceEvents";
			this.chbServiceEvents.Size = new System.Drawing.Size(72, 17);
			this.chbServiceEvents.TabIndex = 52;
			this.chbServiceEvents.TabStop = false;
			this.chbServiceEvents.Text = "Протокол";
			this.chbServiceEvents.UseVisualStyleBackColor = true;
			this.chbServiceEvents.CheckedChanged += new System.EventHandler(this.chbServiceEvents_CheckedChanged);
			// 
			// listClientSessions
			// 
			this.listClientSessions.BackColor = System.Drawing.SystemColors.Control;
			this.listClientSessions.FormattingEnabled = true;
			this.listClientSessions.HorizontalScrollbar = true;
			this.listClientSessions.Location = new System.Drawing.Point(10, 23);
			this.listClientSessions.Name = "listClientSessions";
			this.listClientSessions.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.listClientSessions.Size = new System.Drawing.Size(375, 82);
			this.listClientSessions.TabIndex = 41;
			this.listClientSessions.TabStop = false;
			// 
			// txtServiceError
			// 
			this.txtServiceError.BackColor = System.Drawing.SystemColors.Control;
			this.txtServiceError.Location = new System.Drawing.Point(10, 372);
			this.txtServiceError.Multiline = true;
			this.txtServiceError.Name = "txtServiceError";
			this.txtServiceError.ReadOnly = true;
			this.txtServiceError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtServiceError.Size = new System.Drawing.Size(375, 65);
			this.txtServiceError.TabIndex = 33;
			this.txtServiceError.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox1.Controls.Add(this.listServiceEvents);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.txtClientName);
			this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBox1.Location = new System.Drawing.Point(4, 111);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(387, 238);
			this.groupBox1.TabIndex = 37;
			this.groupBox1.TabStop = false;
			// 
			// listServiceEvents
			// 
			this.listServiceEvents.BackColor = System.Drawing.SystemColors.Control;
			this.listServiceEvents.FormattingEnabled = true;
			this.listServiceEvents.HorizontalScrollbar = true;
			this.listServiceEvents.Location = new System.Drawing.Point(6, 19);
			this.listServiceEvents.Name = "listServiceEvents";
			this.listServiceEvents.Size = new System.Drawing.Size(375, 186);
			this.listServiceEvents.TabIndex = 38;
			this.listServiceEvents.TabStop = false;
			this.listServiceEvents.SelectedIndexChanged += new System.EventHandler(this.listServiceEvents_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label2.Location = new System.Drawing.Point(6, 214);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 13);
			this.label2.TabIndex = 37;
			this.label2.Text = "Пользователь";
			// 
			// txtClientName
			// 
			this.txtClientName.BackColor = System.Drawing.SystemColors.Control;
			this.txtClientName.Location = new System.Drawing.Point(89, 211);
			this.txtClientName.Name = "txtClientName";
			this.txtClientName.ReadOnly = true;
			this.txtClientName.Size = new System.Drawing.Size(292, 20);
			this.txtClientName.TabIndex = 35;
			this.txtClientName.TabStop = false;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label7.Location = new System.Drawing.Point(27, 356);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(47, 13);
			this.label7.TabIndex = 34;
			this.label7.Text = "Ошибки";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label6.Location = new System.Drawing.Point(10, 7);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(76, 13);
			this.label6.TabIndex = 40;
			this.label6.Text = "Подключения";
			// 
			// tbiAction
			// 
			this.tbiAction.AutoToolTip = false;
			this.tbiAction.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.miClearEvents,
				this.miClearErrors});
			this.tbiAction.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbiAction.Name = "tbiAction";
			this.tbiAction.Size = new System.Drawing.Size(76, 22);
			this.tbiAction.Text = "Выполнить";
			// 
			// miClearEvents
			// 
			this.miClearEvents.Name = "miClearEvents";
			this.miClearEvents.Size = new System.Drawing.Size(185, 22);
			this.miClearEvents.Text = "Очистить протокол";
			this.miClearEvents.Click += new System.EventHandler(this.miClearEvents_Click);
			// 
			// miClearErrors
			// 
			this.miClearErrors.Name = "miClearErrors";
			this.miClearErrors.Size = new System.Drawing.Size(185, 22);
			this.miClearErrors.Text = "Стереть ошибки";
			this.miClearErrors.Click += new System.EventHandler(this.miClearErrors_Click);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.Control;
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.listDownloadEvents);
			this.panel2.Controls.Add(this.btnOpenDownloadError);
			this.panel2.Controls.Add(this.panelDownload);
			this.panel2.Controls.Add(this.appUpdatesNavigator);
			this.panel2.Controls.Add(this.txtDownloadError);
			this.panel2.Controls.Add(this.label11);
			this.panel2.Controls.Add(this.label13);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Location = new System.Drawing.Point(395, 55);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(398, 451);
			this.panel2.TabIndex = 33;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label1.Location = new System.Drawing.Point(11, 173);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 13);
			this.label1.TabIndex = 56;
			this.label1.Text = "Протокол";
			// 
			// listDownloadEvents
			// 
			this.listDownloadEvents.BackColor = System.Drawing.SystemColors.Control;
			this.listDownloadEvents.FormattingEnabled = true;
			this.listDownloadEvents.HorizontalScrollbar = true;
			this.listDownloadEvents.Location = new System.Drawing.Point(10, 189);
			this.listDownloadEvents.Name = "listDownloadEvents";
			this.listDownloadEvents.Size = new System.Drawing.Size(375, 160);
			this.listDownloadEvents.TabIndex = 55;
			this.listDownloadEvents.TabStop = false;
			// 
			// btnOpenDownloadError
			// 
			this.btnOpenDownloadError.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOpenDownloadError.Location = new System.Drawing.Point(9, 355);
			this.btnOpenDownloadError.Name = "btnOpenDownloadError";
			this.btnOpenDownloadError.Size = new System.Drawing.Size(16, 16);
			this.btnOpenDownloadError.TabIndex = 54;
			this.btnOpenDownloadError.TabStop = false;
			this.btnOpenDownloadError.Text = "...";
			this.btnOpenDownloadError.UseVisualStyleBackColor = true;
			this.btnOpenDownloadError.Click += new System.EventHandler(this.btnOpenDownloadError_Click);
			// 
			// panelDownload
			// 
			this.panelDownload.BackColor = System.Drawing.Color.DarkGray;
			this.panelDownload.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelDownload.Controls.Add(this.lblDownloadMessage);
			this.panelDownload.Controls.Add(this.progressDownload);
			this.panelDownload.Location = new System.Drawing.Point(90, 94);
			this.panelDownload.Name = "panelDownload";
			this.panelDownload.Size = new System.Drawing.Size(215, 45);
			this.panelDownload.TabIndex = 46;
			this.panelDownload.Visible = false;
			// 
			// lblDownloadMessage
			// 
			this.lblDownloadMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblDownloadMessage.Location = new System.Drawing.Point(6, 22);
			this.lblDownloadMessage.Name = "lblDownloadMessage";
			this.lblDownloadMessage.Size = new System.Drawing.Size(200, 16);
			this.lblDownloadMessage.TabIndex = 44;
			// 
			// progressDownload
			// 
			this.progressDownload.Location = new System.Drawing.Point(6, 3);
			this.progressDownload.Name = "progressDownload";
			this.progressDownload.Size = new System.Drawing.Size(200, 16);
			this.progressDownload.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressDownload.TabIndex = 43;
			// 
			// appUpdatesNavigator
			// 
			this.appUpdatesNavigator.BackColor = System.Drawing.SystemColors.Control;
			this.appUpdatesNavigator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.appUpdatesNavigator.Location = new System.Drawing.Point(10, 22);
			this.appUpdatesNavigator.Name = "appUpdatesNavigator";
			this.appUpdatesNavigator.Size = new System.Drawing.Size(373, 143);
			this.appUpdatesNavigator.TabIndex = 0;
			this.appUpdatesNavigator.UpdatesDir = "";
			this.appUpdatesNavigator.Error += new NavigatorErrorEventHandler(this.appUpdatesNavigator_Error);
			this.appUpdatesNavigator.UpdatesDirChanged += new System.EventHandler(this.appUpdatesNavigator_UpdatesDirChanged);
			// 
			// txtDownloadError
			// 
			this.txtDownloadError.BackColor = System.Drawing.SystemColors.Control;
			this.txtDownloadError.Location = new System.Drawing.Point(10, 372);
			this.txtDownloadError.Multiline = true;
			this.txtDownloadError.Name = "txtDownloadError";
			this.txtDownloadError.ReadOnly = true;
			this.txtDownloadError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDownloadError.Size = new System.Drawing.Size(375, 65);
			this.txtDownloadError.TabIndex = 34;
			this.txtDownloadError.TabStop = false;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label11.Location = new System.Drawing.Point(26, 356);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(47, 13);
			this.label11.TabIndex = 37;
			this.label11.Text = "Ошибки";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label13.Location = new System.Drawing.Point(11, 5);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(143, 13);
			this.label13.TabIndex = 42;
			this.label13.Text = "Приложения и обновления";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label9.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label9.Location = new System.Drawing.Point(7, 32);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(173, 16);
			this.label9.TabIndex = 34;
			this.label9.Text = "Обновления клиентов";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label10.Location = new System.Drawing.Point(402, 32);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(177, 16);
			this.label10.TabIndex = 35;
			this.label10.Text = "Обновления с сервера";
			// 
			// timerClientSessions
			// 
			this.timerClientSessions.Enabled = true;
			this.timerClientSessions.Interval = 1000;
			this.timerClientSessions.Tick += new System.EventHandler(this.timerClientSessions_Tick);
			// 
			// chbDownloadEnable
			// 
			this.chbDownloadEnable.AutoCheck = false;
			this.chbDownloadEnable.Location = new System.Drawing.Point(585, 34);
			this.chbDownloadEnable.Name = "chbDownloadEnable";
			this.chbDownloadEnable.Size = new System.Drawing.Size(194, 16);
			this.chbDownloadEnable.TabIndex = 36;
			this.chbDownloadEnable.UseVisualStyleBackColor = true;
			// 
			// toolBar
			// 
			this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tbiServiceStartStop,
				this.toolStripSeparator1,
				this.tbiSettings,
				this.toolStripSeparator2,
				this.tbiAction});
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.Size = new System.Drawing.Size(791, 25);
			this.toolBar.TabIndex = 38;
			this.toolBar.Text = "toolStrip1";
			// 
			// tbiServiceStartStop
			// 
			this.tbiServiceStartStop.AutoSize = false;
			this.tbiServiceStartStop.AutoToolTip = false;
			this.tbiServiceStartStop.Image = global::Allabex.WCF.UpdateService.Forms.Properties.Resources.ServiceStart;
			this.tbiServiceStartStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tbiServiceStartStop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbiServiceStartStop.Name = "tbiServiceStartStop";
			this.tbiServiceStartStop.Size = new System.Drawing.Size(60, 22);
			this.tbiServiceStartStop.Text = "Старт";
			this.tbiServiceStartStop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tbiServiceStartStop.Click += new System.EventHandler(this.tbiServiceStartStop_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// tbiSettings
			// 
			this.tbiSettings.Image = global::Allabex.WCF.UpdateService.Forms.Properties.Resources.settings;
			this.tbiSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbiSettings.Name = "tbiSettings";
			this.tbiSettings.Size = new System.Drawing.Size(81, 22);
			this.tbiSettings.Text = "Настройки";
			this.tbiSettings.Click += new System.EventHandler(this.tbiSettings_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// ServiceForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(791, 505);
			this.Controls.Add(this.toolBar);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.chbDownloadEnable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ServiceForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Сервис обновлений";
			this.Load += new System.EventHandler(this.ServiceForm_Load);
			this.Activated += new System.EventHandler(this.ServiceForm_Activated);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panelDownload.ResumeLayout(false);
			this.toolBar.ResumeLayout(false);
			this.toolBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox txtServiceError;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TextBox txtDownloadError;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtClientName;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ListBox listClientSessions;
		private AppUpdatesNavigator appUpdatesNavigator;
		private System.Windows.Forms.Panel panelDownload;
		private System.Windows.Forms.Label lblDownloadMessage;
		private System.Windows.Forms.ProgressBar progressDownload;
		private System.Windows.Forms.Timer timerClientSessions;
		private System.Windows.Forms.ListBox listServiceEvents;
		private System.Windows.Forms.CheckBox chbDownloadEnable;
		private System.Windows.Forms.ToolStrip toolBar;
		private System.Windows.Forms.ToolStripButton tbiSettings;
		private System.Windows.Forms.ToolStripButton tbiServiceStartStop;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripDropDownButton tbiAction;
		private System.Windows.Forms.CheckBox chbServiceEvents;
		private System.Windows.Forms.ToolStripMenuItem miClearEvents;
		private System.Windows.Forms.ToolStripMenuItem miClearErrors;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.Button btnOpenServiceError;
		private System.Windows.Forms.Button btnOpenDownloadError;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox listDownloadEvents;
	}
}
