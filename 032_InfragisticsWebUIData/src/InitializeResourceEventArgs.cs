using System;
using System.Collections;

using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Event args for the <see cref="WebScheduleDataProvider.InitializeResource"/> event.
	/// </summary>
	public class InitializeResourceEventArgs : EventArgs
	{
		#region Member Variables

		private Resource	newResource;
		/// <summary>
		/// Stores the target list that the resource belongs to; it is exposed internally only, as
		/// ICollection.
		/// </summary>
		private IList		ownerCollection;

		#endregion Member Variables

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="resource"></param>
		/// <param name="ownerCollection"></param>
		internal InitializeResourceEventArgs( Resource resource, IList ownerCollection )
		{
			this.newResource					= resource;
			this.ownerCollection				= ownerCollection;
		}

		#endregion Constructor

		#region Properties (Public)

		#region Resource

		/// <summary>
		/// Returns the <see cref="Resource"/> object instance that has been created and needs to be initialized
		/// before it is returned to the database.
		/// </summary>
		public Resource Resource
		{
			get { return this.newResource; }
		}

		#endregion Resource

		#endregion Properties (Public)

		#region Properties (Internal)

		#region Collection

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
