/*
 * Loads the Gantt model from the one file named on the command line and shows it in a window
 * filled by a GanttChart. The model is fully read by the XML serializer before the chart is
 * created and bound to it. Without exactly one argument, it prints a usage line to standard error
 * and returns 1.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;

namespace QUAVANIA.Views.Example
{
	/// <summary>
	/// Shows the SDXL file given on the command line in a GanttChart.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("Использование: GanttExample.exe <файл.sdxl>");
				return 1;
			}
			CultureInfo russian = new CultureInfo("ru-RU");
			// Both cultures are set before the model is read or the form is built, so
			// culture-dependent parsing and formatting on this thread follow ru-RU.
			Thread.CurrentThread.CurrentCulture = russian;
			Thread.CurrentThread.CurrentUICulture = russian;
			SimpleGanttModel model = new SimpleGanttModel();
			using (StreamReader reader = new StreamReader(args[0]))
			{
				new GanttModelXmlSerializer().Deserialize(reader, model);
			}
			Application.EnableVisualStyles();
			Form form = new Form();
			form.Text = "Диаграмма Ганта - " + Path.GetFileName(args[0]);
			form.ClientSize = new System.Drawing.Size(1200, 600);
			GanttChart chart = new GanttChart();
			chart.Dock = DockStyle.Fill;
			chart.GanttModel = model;
			form.Controls.Add(chart);
			// Zooming waits for Shown because the docked chart only has its final size once the
			// form is on screen.
			form.Shown += delegate { chart.ZoomToFit(false); };
			Application.Run(form);
			return 0;
		}
	}
}
