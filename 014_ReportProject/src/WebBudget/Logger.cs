using System;
using System.Diagnostics;

namespace WebBudget
{
	/// <summary>
	/// The web site's log, as the report export calls it: messages go to the trace listeners
	/// that the site's configuration sets up.
	/// </summary>
	public class Logger
	{
		public static void Error(string message)
		{
			Trace.TraceError(message);
		}

		public static void Error(string message,Exception e)
		{
			Trace.TraceError(message+Environment.NewLine+e);
		}

		public static void Warn(string message)
		{
			Trace.TraceWarning(message);
		}

		public static void Debug(string message)
		{
			Trace.WriteLine(message,"Debug");
		}
	}
}
