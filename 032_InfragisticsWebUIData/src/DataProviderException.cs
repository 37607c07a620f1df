using System;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Exception that can be thrown when communicating with the database.
	/// </summary>
	public class DataProviderException : Exception
	{
		/// <summary>
		/// ctor
		/// </summary>
		public DataProviderException() : base()
		{
		}

		/// <summary>
		/// ctor 2
		/// </summary>
		/// <param name="message"></param>
		public DataProviderException( string message ) : base( message )
		{
		}

	}
}
