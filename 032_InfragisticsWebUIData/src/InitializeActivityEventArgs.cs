using System;
using System.Collections;
using System.Diagnostics;

using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Event arguments passed by an <see cref="WebScheduleDataProvider"/> object when the <see cref="WebScheduleDataProvider.InitializeActivity"/> event is fired.
	/// </summary>
	public class InitializeActivityEventArgs : EventArgs
	{
		#region Member Variables

		private Activity	newActivity;
		/// <summary>
		/// Kept as IList but only exposed as ICollection, so consumers cannot add through this
		/// property.
		/// </summary>
		private IList		ownerCollection;

		#endregion Member Variables

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="activity">An <see cref="Activity"/> object that has just been initialized.</param>
		/// <param name="ownerCollection">The <see cref="ActivityCollection"/> the <see cref="Activity"/> will be added to.</param>
		internal InitializeActivityEventArgs( Activity activity, IList ownerCollection )
		{
			this.newActivity					= activity;
			this.ownerCollection				= ownerCollection;
		}

		#endregion Constructor

		#region Properties (Public)

		#region Activity

		/// <summary>
		/// Returns the <see cref="Activity"/> object that the <see cref="WebScheduleDataProvider"/> object has
		/// just initialized and populated with the data returned from the database.
		/// </summary>
		public Activity Activity
		{
			get { return this.newActivity; }
		}

		#endregion Activity

		#endregion Properties (Public)

		#region Properties (Internal)

		#region Collection

		/// <summary>
		/// Internal so the provider can reach the target collection; it may be null if the caller
		/// passed none.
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
