using System;
using System.Diagnostics;

using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Errors that can occur while retrieving/saving data.
	/// </summary>
	public class DataProviderErrorEventArgs : EventArgs
	{
		#region Member Variables

		/// <summary>
		/// Records that no exception was supplied, because a placeholder is stored in exception so
		/// that Message never throws.
		/// </summary>
		private bool hasNoException;
		private Exception exception;
		private ErrorCondition	errorCondition;
		private DataContext		dataContext;
		private RecoveryStatus	recovery;

		#endregion Member Variables

		#region Constructor

		/// <summary>
		/// Creates a new instance of the class
		/// </summary>
		public	DataProviderErrorEventArgs(Exception e, DataContext dc, ErrorCondition ec)
		{
			// Debug builds only; release builds accept ErrorState.None without complaint.
			Debug.Assert(ec.State != ErrorState.None, "Why are we firing this event?");
			if (e == null)
			{
				this.hasNoException = true;
				// The placeholder gives Message an empty string and is never returned by the
				// Exception property.
				this.exception = new Exception(string.Empty);
			}
			else
			{
				this.exception = e;
			}
			this.dataContext		= dc;
			this.errorCondition		= ec;
			// Abort unless a handler changes Recovery.
			this.recovery			= RecoveryStatus.Abort;
		}

		#endregion Constructor

		#region Properties (Public)

		#region Message

		/// <summary>
		/// Returns the message associated with the exception.
		/// </summary>
		public string Message
		{
			get
			{
				return this.exception.Message;
			}
		}

		#endregion Message

		#region DataContext

		/// <summary>
		/// returns the data context object that is causing the error
		/// </summary>
		public DataContext DataContext
		{
			get
			{
				return this.dataContext;
			}
		}


		#endregion DataContext

		#region Exception

		/// <summary>
		/// Returns the exception that occurred or null if there was no exception associated.
		/// </summary>
		public Exception Exception
		{
			get
			{
				// Returns null for the placeholder, so callers see only exceptions that were
				// actually passed in.
				if (!this.hasNoException)
				{
					return this.exception;
				}
				return null;
			}
		}

		#endregion Exception

		#region Condition

		/// <summary>
		/// Returns the ErrorCondition object that has conditions and state of the when the error occurred.
		/// </summary>
		public ErrorCondition Condition
		{
			get
			{
				return this.errorCondition;
			}
		}

		#endregion Condition

		#region Recovery
		/// <summary>
		/// Gets or sets the RecoveryStatus action to occur when the error event handler completes.
		/// </summary>
		public RecoveryStatus Recovery
		{
			get
			{
				return this.recovery;
			}
			set
			{
				this.recovery = value;
			}
		}

		#endregion Recovery
		#endregion Properties (Public)
	}
}
