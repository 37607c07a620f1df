using System;
using System.Collections;

using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Event Args for the <see cref="WebScheduleDataProvider.InitializeRecurrence"/> event that allows the consumer to intialize the
	/// contents of the <see cref="Recurrence"/> object via defaults.
	/// </summary>
	public class InitializeRecurrenceEventArgs : EventArgs
	{
		#region Member Variables

		/// <summary>
		/// Per the summary, the recurrence is added to ownerCollection only after the event
		/// returns, so handlers see it before it is in the collection.
		/// </summary>
		private Recurrence	newRecurrence;
		private IList		ownerCollection;

		#endregion Member Variables

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="recurrence"></param>
		/// <param name="ownerCollection"></param>
		internal InitializeRecurrenceEventArgs( Recurrence recurrence, IList ownerCollection )
		{
			this.newRecurrence					= recurrence;
			this.ownerCollection				= ownerCollection;
		}

		#endregion Constructor

		#region Properties (Public)

		#region Recurrence

		/// <summary>
		/// Returns the object that has just been instantiated.  This object will be added to its associated collection after the event returns.
		/// </summary>
		public Recurrence	Recurrence
		{
			get { return this.newRecurrence; }
		}

		#endregion Recurrence
		#endregion Properties (Members)

		#region Properties (Internal)

		#region Collection

		/// <summary>
		/// Exposed as a read-only ICollection; it may be null when no owner list was passed.
		/// </summary>
		internal ICollection	Collection
		{
			get
			{
				return this.ownerCollection;
			}
		}

		#endregion Collection
		#endregion Properties (Internal)

	}
}
