/*
 * Shows and controls an update service in one window: the left half lists connected client
 * sessions, a protocol of update requests and service errors, and the right half shows the updates
 * directory, a download protocol, download errors and a busy panel. AssignService attaches the
 * form to the service's update and download events, and each handler appends an entry to the
 * matching list, trimming the oldest when the list exceeds the MaxLogEvents setting. Settings
 * reach the controls through RefreshControls, which runs on load, on each activation and whenever
 * the settings change. The downloadsCount field is shared by the start/stop button and the three
 * download handlers to decide when the busy panel hides.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Net.Configuration;

using Allabex.WCF.Common;

using Allabex.WCF.UpdateService.Common;
using System.ServiceModel.Configuration;
using Allabex.WCF.Services.Forms;
using Allabex.WCF.UpdateService.Configuration;
using Allabex.WCF.Common.Configuration;
using Allabex.WCF.UpdateService.Forms.Properties;
using Allabex.WCF.Services;

namespace Allabex.WCF.UpdateService.Forms
{
	public partial class ServiceForm : ServiceFormBase
	{
		/// <summary>
		/// Designer components container; the Dispose override in the designer part disposes it
		/// when it is not null.
		/// </summary>
		private IContainer components = null;

		#region Constructors

		public ServiceForm()
		{
			InitializeComponent();
		}

		#endregion

		#region Public members

		/// <summary>
		/// Casts the configurator's settings on every read, so a non-null settings object of
		/// another type makes this property throw InvalidCastException.
		/// </summary>
		public UpdateServiceSettings ServiceSettings
		{
			get
			{
				return (UpdateServiceSettings)Service.ServiceConfigurator.Settings;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Calls the base first, then casts the service to UpdateServiceServer to subscribe to its
		/// five update and download events; any other service type makes the cast throw.
		/// </summary>
		protected override void AssignService(BaseServiceServer service)
		{
			base.AssignService(service);

			((UpdateServiceServer)service).BeforeUpdate += new BeforeUpdateEventHandler(service_BeforeUpdate);
			((UpdateServiceServer)service).AfterUpdate += new AfterUpdateEventHandler(service_AfterUpdate);

			((UpdateServiceServer)service).DownloadStarted += new UpdateStartEventHandler(service_DownloadStarted);
			((UpdateServiceServer)service).DownloadFinished += new UpdateStopEventHandler(service_DownloadFinished);
			((UpdateServiceServer)service).DownloadError += new UpdateErrorEventHandler(service_DownloadError);
		}

		#endregion

		#region EventArgs

		/// <summary>
		/// RefreshControls already sets the navigator directory and activates it, so the two
		/// following lines repeat that from the same setting.
		/// </summary>
		private void ServiceForm_Load(object sender, EventArgs e)
		{
			RefreshControls();
			appUpdatesNavigator.UpdatesDir = ServiceSettings.CommonParams.UpdatesDir;
			appUpdatesNavigator.Activate();
		}

		/// <summary>
		/// Re-reads the settings on each activation so values changed while the window was inactive
		/// show up when it regains focus.
		/// </summary>
		private void ServiceForm_Activated(object sender, EventArgs e)
		{
			RefreshControls();
		}

		/// <summary>
		/// Only recolours the protocol list: checked gives the Window colour while the service is
		/// started, unchecked greys it. The update handlers read this same checkbox before adding
		/// entries, so unchecking also stops new protocol lines.
		/// </summary>
		private void chbServiceEvents_CheckedChanged(object sender, EventArgs e)
		{
			if (chbServiceEvents.Checked == true)
			{
				if (Service.State == ServiceState.Started)
					listServiceEvents.BackColor = SystemColors.Window;
			}
			else
				listServiceEvents.BackColor = SystemColors.Control;

		}

		/// <summary>
		/// The client box is cleared first, so an entry built from plain text, or no selection,
		/// leaves it empty; only entries wrapping BeforeUpdate or AfterUpdate args fill it with
		/// ClientInfo.ToString().
		/// </summary>
		private void listServiceEvents_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				txtClientName.Text = "";

				var item = listServiceEvents.SelectedItem as EventListItem;
				if (item == null)
					return;
				var eventObject = item.EventObject;

				if (eventObject is BeforeUpdateEventArgs)
				{
					var eventArgs = (BeforeUpdateEventArgs)eventObject;
					txtClientName.Text = eventArgs.ClientInfo.ToString();
				}

				if (eventObject is AfterUpdateEventArgs)
				{
					var eventArgs = (AfterUpdateEventArgs)eventObject;
					txtClientName.Text = eventArgs.ClientInfo.ToString();
				}
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
		}

		/// <summary>
		/// Runs every second (Interval 1000) and empties the connection list only when the service
		/// reports zero sessions; the disconnect handler removes nothing, so entries stay until
		/// then.
		/// </summary>
		private void timerClientSessions_Tick(object sender, EventArgs e)
		{
			if (UpdateService.Sessions.Count() == 0)
				listClientSessions.Items.Clear();
		}

		/// <summary>
		/// Empty error text does nothing; otherwise the text goes to ServiceUtils.OpenTextToNotepad
		/// and a failure is appended to the service error box.
		/// </summary>
		private void btnOpenServiceError_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(txtServiceError.Text))
			{
				try
				{
					ServiceUtils.OpenTextToNotepad(txtServiceError.Text);
				}
				catch (Exception ex)
				{
					WriteError(ex);
				}
			}
		}

		private void appUpdatesNavigator_Error(object sender, NavigatorErrorEventArgs args)
		{
			WriteDownloadError(args.Exception);
		}

		/// <summary>
		/// The new directory is written into the settings before saving, so if Save throws the
		/// in-memory setting still holds it and the failure goes to the service error box.
		/// </summary>
		private void appUpdatesNavigator_UpdatesDirChanged(object sender, EventArgs e)
		{
			ServiceSettings.CommonParams.UpdatesDir = appUpdatesNavigator.UpdatesDir;

			try
			{
				ServiceSettings.Save();
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
		}

		/// <summary>
		/// Same as the service error button, except a failure is reported in the download error
		/// box.
		/// </summary>
		private void btnOpenDownloadError_Click(object sender, System.EventArgs e)
		{
			if (!string.IsNullOrEmpty(txtDownloadError.Text))
			{
				try
				{
					ServiceUtils.OpenTextToNotepad(txtDownloadError.Text);
				}
				catch (Exception ex)
				{
					WriteDownloadError(ex);
				}
			}
		}

		/// <summary>
		/// The active download count is reset before toggling so a stop or restart does not leave
		/// the busy panel counting downloads from the previous run; the cursor is restored in
		/// finally even when Start or Stop throws.
		/// </summary>
		private void tbiServiceStartStop_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				downloadsCount = 0;

				if (Service.State == ServiceState.Started)
					Service.Stop();
				else
					Service.Start();
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void tbiSettings_Click(object sender, EventArgs e)
		{
			var _result = Service.ShowConfigEditForm();
		}

		/// <summary>
		/// Clears both protocols and the client box, which would otherwise keep showing the client
		/// of the last selected entry.
		/// </summary>
		private void miClearEvents_Click(object sender, EventArgs e)
		{
			listServiceEvents.Items.Clear();
			txtClientName.Text = "";

			listDownloadEvents.Items.Clear();
		}

		private void miClearErrors_Click(object sender, EventArgs e)
		{
			txtServiceError.Text = "";
			txtDownloadError.Text = "";
		}

		#endregion

		#region Service

		/// <summary>
		/// Switches title, button and list colours to the started look. The protocol line is added
		/// only when the checkbox is checked, after trimming one entry: with MaxLogEvents 100, a
		/// list of 101 drops its oldest to 100 and grows back to 101, so it settles at MaxLogEvents
		/// + 1.
		/// </summary>
		protected override void Service_Started(object sender, EventArgs args)
		{
			try
			{
				//Service form title
				this.Text = string.Format("{0} ({1})", Service.Name, Service.State);

				//Buttons ServiceStartStop
				tbiServiceStartStop.Image = Resources.ServiceStop;
				tbiServiceStartStop.Text = "Стоп";

				//Client sessions
				listClientSessions.BackColor = SystemColors.Window;

				//Service events
				if (chbServiceEvents.Checked)
					listServiceEvents.BackColor = SystemColors.Window;

				//protocol:   -------------------------------------------------------------
				if (chbServiceEvents.Checked)
				{
					//Ограничение для количества отображаемых в протоколе строк
					if (listServiceEvents.Items.Count > ServiceSettings.CommonParams.MaxLogEvents)
						listServiceEvents.Items.RemoveAt(0);

					var item = new EventListItem(string.Format("Service started on: {0}", Service.Address));
					listServiceEvents.Items.Add(item);
					// Selecting the new last entry scrolls it into view and raises
					// SelectedIndexChanged, which refreshes the client box.
					listServiceEvents.SelectedIndex = listServiceEvents.Items.Count - 1;
				}
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
		}

		/// <summary>
		/// Unlike the started handler, both lists are greyed regardless of the checkbox; the
		/// protocol line follows the same checkbox and trimming rule.
		/// </summary>
		protected override void Service_Stoped(object sender, EventArgs args)
		{
			try
			{
				//Service form title
				this.Text = string.Format("{0} ({1})", Service.Name, Service.State);

				//Buttons ServiceStartStop
				tbiServiceStartStop.Image = Resources.ServiceStart;
				tbiServiceStartStop.Text = "Старт";

				//Client sessions
				listClientSessions.BackColor = SystemColors.Control;

				//Service events
				listServiceEvents.BackColor = SystemColors.Control;

				//protocol:   -------------------------------------------------------------
				if (chbServiceEvents.Checked)
				{
					//Ограничение для количества отображаемых в протоколе строк
					if (listServiceEvents.Items.Count > ServiceSettings.CommonParams.MaxLogEvents)
						listServiceEvents.Items.RemoveAt(0);

					var item = new EventListItem("Service stoped.");
					listServiceEvents.Items.Add(item);
					listServiceEvents.SelectedIndex = listServiceEvents.Items.Count - 1;
				}
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
		}

		protected override void Service_ClientConnected(object sender, ConnectionEventArgs args)
		{
			bool _isAlreadyConnected = false;

			// Entries are plain formatted strings, so the duplicate test works on text: an entry
			// matches when it begins with the client text and contains the process id.
			foreach (string item in listClientSessions.Items)
			{
				if (item.StartsWith(args.ClientInfo.ToString())
					&& item.Contains(args.ClientInfo.ProcessId.ToString()))
				{
					//идентификаторы процессов в одной сессии повторяться не могут
					_isAlreadyConnected = true;
					break;
				}
			}

			// Produces text such as "client  process (ProcessId:42)", which the loop above matches
			// against on later connections.
			if (!_isAlreadyConnected)
			{
				var item = string.Format("{0}  {1} (ProcessId:{2})",
					args.ClientInfo,
					args.ClientInfo.ProcessName,
					args.ClientInfo.ProcessId);

				listClientSessions.Items.Add(item);
			}
		}

		protected override void Service_ClientDisconnected(object sender, ConnectionEventArgs args)
		{
		}

		/// <summary>
		/// Anything thrown while writing the error is swallowed so reporting an error never raises
		/// a new one from this handler.
		/// </summary>
		protected override void Service_ServiceError(object sender, ServiceErrorEventArgs args)
		{
			try
			{
				WriteError(args.Exception);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// The entry wraps the args object itself, which lets the selection handler later recover
		/// ClientInfo; gated by the protocol checkbox and trimmed like the other protocol lines.
		/// </summary>
		void service_BeforeUpdate(object sender, BeforeUpdateEventArgs args)
		{
			try
			{
				//protocol:   -------------------------------------------------------------
				if (chbServiceEvents.Checked)
				{
					//Ограничение для количества отображаемых в протоколе строк
					if (listServiceEvents.Items.Count > ServiceSettings.CommonParams.MaxLogEvents)
						listServiceEvents.Items.RemoveAt(0);

					var item = new EventListItem(args);
					listServiceEvents.Items.Add(item);
					listServiceEvents.SelectedIndex = listServiceEvents.Items.Count - 1;
				}
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
		}

		void service_AfterUpdate(object sender, AfterUpdateEventArgs args)
		{
			try
			{
				//protocol:   -------------------------------------------------------------
				if (chbServiceEvents.Checked)
				{
					//Ограничение для количества отображаемых в протоколе строк
					if (listServiceEvents.Items.Count > ServiceSettings.CommonParams.MaxLogEvents)
						listServiceEvents.Items.RemoveAt(0);

					var item = new EventListItem(args);
					listServiceEvents.Items.Add(item);
					listServiceEvents.SelectedIndex = listServiceEvents.Items.Count - 1;
				}
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
		}

		/// <summary>
		/// The download protocol is gated by the LogEventsEnable setting rather than the checkbox;
		/// every start, logged or not, increments downloadsCount and shows the busy panel.
		/// </summary>
		void service_DownloadStarted(object sender, TimerEventArgs args)
		{
			try
			{
				//protocol:   -------------------------------------------------------------
				if (ServiceSettings.CommonParams.LogEventsEnable)
				{
					//Ограничение для количества отображаемых в протоколе строк
					if (listDownloadEvents.Items.Count > ServiceSettings.CommonParams.MaxLogEvents)
						listDownloadEvents.Items.RemoveAt(0);

					var item = new EventListItem(string.Format("{0} -> Проверка обновлений...", args.AppName));
					listDownloadEvents.Items.Add(item);
					listDownloadEvents.SelectedIndex = listDownloadEvents.Items.Count - 1;
				}

				//Устанавливаем визуальный индикатор активности
				downloadsCount++;
				lblDownloadMessage.Text = "Идет проверка обновлений...";
				panelDownload.Visible = true;
			}
			catch (Exception ex)
			{
				WriteDownloadError(ex);
			}
		}

		void service_DownloadFinished(object sender, TimerEventArgs args)
		{
			try
			{
				//protocol:   -------------------------------------------------------------
				if (ServiceSettings.CommonParams.LogEventsEnable)
				{
					//Ограничение для количества отображаемых в протоколе строк
					if (listDownloadEvents.Items.Count > ServiceSettings.CommonParams.MaxLogEvents)
						listDownloadEvents.Items.RemoveAt(0);

					EventListItem _item;
					// A non-empty ListVersions means updates arrived, so the navigator is
					// re-activated to show them; this happens only inside the LogEventsEnable
					// branch.
					if (args.ListVersions.Count > 0)
					{
						_item = new EventListItem(string.Format("{0}  Обновления загружены.", args.AppName));
						appUpdatesNavigator.Activate();
					}
					else
					{
						_item = new EventListItem(string.Format("{0}  Обновлений нет.", args.AppName));
					}

					listDownloadEvents.Items.Add(_item);
					listDownloadEvents.SelectedIndex = listDownloadEvents.Items.Count - 1;
				}

				//Устанавливаем визуальный индикатор неактивности
				downloadsCount--;
				// The panel hides only when the count reaches zero or below: with two overlapping
				// downloads the first finish leaves 1 and keeps it visible, the second makes 0 and
				// hides it.
				if (downloadsCount <= 0)
				{
					lblDownloadMessage.Text = "";
					panelDownload.Visible = false;
				}
			}
			catch (Exception ex)
			{
				WriteDownloadError(ex);
			}
		}

		/// <summary>
		/// Downloads started but not yet finished or failed; reset to zero by the start/stop
		/// button.
		/// </summary>
		int downloadsCount = 0;

		/// <summary>
		/// Writes the timer exception to the download error box, adds a protocol line and then
		/// decrements the counter exactly as a finish does.
		/// </summary>
		void service_DownloadError(object sender, TimerEventArgs args)
		{
			try
			{
				WriteDownloadError(args.TimerException);

				var item = new EventListItem(string.Format("{0}  Ошибка при загрузке обновлений.", args.AppName));
				listDownloadEvents.Items.Add(item);
				listDownloadEvents.SelectedIndex = listDownloadEvents.Items.Count - 1;

				//Устанавливаем визуальный индикатор неактивности
				downloadsCount--;
				if (downloadsCount <= 0)
				{
					lblDownloadMessage.Text = "";
					panelDownload.Visible = false;
				}
			}
			catch (Exception ex)
			{
				WriteDownloadError(ex);
			}
		}

		protected override void ServiceSettings_SaveError(object sender, SettingsErrorEventArgs e)
		{
			WriteError(e.Error);
		}

		protected override void ServiceSettings_Changed(object sender, System.EventArgs e)
		{
			RefreshControls();
		}

		#endregion

		#region Functions

		/// <summary>
		/// Prefixes the message with a day.month hours:minutes:seconds timestamp in brackets and
		/// ends it with a newline; any exception while formatting or appending is swallowed so
		/// error reporting cannot itself throw.
		/// </summary>
		private void WriteError(Exception error)
		{
			try
			{
				string _strErrTime = string.Format("[{0}]  {1}", DateTime.Now.ToString("dd.MM HH:mm:ss"), ServiceUtils.GetExceptionMessage(error)) + Environment.NewLine;
				txtServiceError.AppendText(_strErrTime);
			}
			catch (Exception ex)
			{
			}
		}

		private void WriteDownloadError(Exception error)
		{
			try
			{
				string _strErrTime = string.Format("[{0}]  {1}", DateTime.Now.ToString("dd.MM HH:mm:ss"), ServiceUtils.GetExceptionMessage(error)) + Environment.NewLine;
				txtDownloadError.AppendText(_strErrTime);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Runs the three refreshes in order; an exception in one skips the ones after it and is
		/// written to the service error box.
		/// </summary>
		private void RefreshControls()
		{
			try
			{
				RefreshServiceEvents();
				RefreshDownloadEnable();
				RefreshAppUpdateNavigator();
			}
			catch (Exception ex)
			{
				WriteError(ex);
			}
		}

		private void RefreshServiceEvents()
		{
			//protocol:   -------------------------------------------------------------
			chbServiceEvents.Checked = ServiceSettings.CommonParams.LogEventsEnable;
		}

		private void RefreshAppUpdateNavigator()
		{
			appUpdatesNavigator.UpdatesDir = ServiceSettings.CommonParams.UpdatesDir;
			appUpdatesNavigator.Activate();
		}

		private void RefreshDownloadEnable()
		{
			//Удаленная загрузка
			chbDownloadEnable.Checked = ServiceSettings.DownloadParams.DownloadEnable;
			// AutoCheck is false, so the box only mirrors the DownloadEnable setting; after
			// assigning Checked the state is Checked or Unchecked, and Indeterminate shares the
			// unchecked caption.
			switch (chbDownloadEnable.CheckState)
			{
				case CheckState.Checked:
					chbDownloadEnable.Text = "Загрузка разрешена";
					break;
				case CheckState.Unchecked:
				case CheckState.Indeterminate:
					chbDownloadEnable.Text = "Загрузка запрещена";
					break;
			}
		}

		#endregion
	}
}
