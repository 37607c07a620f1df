using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// The bookings of one activity or one resource, kept in step by the model. As text it lists
	/// the other side of each booking: the resources of an activity, the activities of a resource.
	/// </summary>
	internal class BaseReadOnlyReservationCollection : ReadOnlyCollectionBase, IFormattable
	{
		private bool _ofActivity;

		protected internal BaseReadOnlyReservationCollection( bool ofActivity ) : base()
		{
			_ofActivity = ofActivity;
		}

		internal void OnReservationAdded( IReservation reservation )
		{
			InnerList.Add( reservation );
		}

		internal void OnReservationRemoved( IReservation reservation )
		{
			InnerList.Remove( reservation );
		}

		public override string ToString()
		{
			return ToString( (string) null, null );
		}

		public string ToString( IFormatProvider formatProvider )
		{
			return ToString( null, formatProvider );
		}

		public string ToString( string format )
		{
			return ToString( format, null );
		}

		/// <summary>
		/// The format "i" lists IDs instead of names.
		/// </summary>
		public string ToString( string format, IFormatProvider formatProvider )
		{
			bool showid = format != null && format.IndexOfAny( new char[] { 'i', 'I' } ) != -1;
			string listsep = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
			StringBuilder sb = new StringBuilder();
			foreach( IReservation reservation in this )
			{
				string str;
				if( _ofActivity )
				{
					IResource resource = reservation.Resource;
					if( resource == null ) continue;
					str = showid ? resource.ID : resource.Name;
				}
				else
				{
					str = showid ? reservation.Activity.ID : reservation.Activity.Name;
				}
				if( sb.Length != 0 ) sb.Append( listsep );
				sb.Append( str );
			}
			return sb.ToString();
		}
	}
}
