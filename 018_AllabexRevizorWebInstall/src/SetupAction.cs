using System;
using System.Collections;

using Microsoft.Win32;

using System.Configuration.Install;


using System.IO;

using System.Diagnostics;

using System.ComponentModel;



using System.Windows.Forms;

namespace Allabex.Revizor.Web.Install
{
	[RunInstaller(true)]

	public class SetupAction : Installer
	{
		private System.ComponentModel.Container components = null;

		public SetupAction()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void Install (IDictionary stateSaver) 
		{
			try 
			{
				base.Install(stateSaver);

				string targetpath = this.Context.Parameters["targetpath"];
				
				// targetpath is expected to end with a backslash. The search starts before that
				// backslash, so the last folder name becomes the site name. For example,
				// "C:\Inetpub\wwwroot\Revizor\" gives start at the backslash before "Revizor", and
				// the substring length drops the trailing backslash, yielding "Revizor".
				int start = targetpath.LastIndexOf('\\', targetpath.Length - 2);
				string sitename = targetpath.Substring(start + 1, targetpath.Length - start - 2);
					  
				//Устанавливаем доступ к файлам и папкам

				string[]folders = {"logs", "temp", "upload"};

				Process pc;

				foreach(string folder in folders)
				{
					// The folder name is appended directly, which relies on the same trailing
					// backslash.
					pc = Process.Start("cacls.exe", string.Format("\"{0}{1}\" /E /T /C /G IIS_WPG:F", targetpath, folder));
					// Each cacls run is waited on so the two edits on one folder never overlap.
					pc.WaitForExit();
					pc = Process.Start("cacls.exe", string.Format("\"{0}{1}\" /E /T /C /G ASPNET:F", targetpath, folder));
					pc.WaitForExit();
				}

				System.IO.Directory.SetCurrentDirectory(targetpath);

		//информационное сообщение
				DialogResult result = MessageBox.Show(
					"Установить компресcию",
					"Внимание!",
					MessageBoxButtons.YesNo
					);

			//Устанавливаем компресию
						if (result == DialogResult.Yes)
						{
							Process comp = Process.Start(targetpath + "compression.bat", string.Format("{0}", sitename));
							comp.WaitForExit();
						}


				//Создаем событие EventLog
				if(!System.Diagnostics.EventLog.SourceExists("Allabex_Revizor"))
				{
					System.Diagnostics.EventLog.CreateEventSource("Allabex_Revizor", "Allabex_Revizor Log");
				}

				Console.Read();
			}
			catch (Exception ee) 
			{
				// Exceptions are shown and then rethrown, so the installer stops and rolls back.
				MessageBox.Show(ee.ToString());
				throw;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

	}
}
