/*
 * Lets a property grid edit a calendar reference as text. Calendars are shown by name, a typed
 * name is resolved back to a calendar of the model, and the drop-down offers only the model's base
 * calendars. The model is taken from the object being edited, either the model itself or a
 * resource.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Calendar choices for a model or a resource: the base calendars of the model, shown and
	/// entered by their names.
	/// </summary>
	internal class BaseCalendarsTypeConverter : TypeConverter
	{
		/// <summary>
		/// Returns null when there is no context or the edited object is of another type, and the
		/// other members then fall back to base behaviour.
		/// </summary>
		private static ProjectSchedulingModel GetModel( ITypeDescriptorContext context )
		{
			if( context == null ) return null;
			if( context.Instance is ProjectSchedulingModel ) return (ProjectSchedulingModel) context.Instance;
			if( context.Instance is SchedulingResource ) return ( (SchedulingResource) context.Instance ).GanttModel;
			return null;
		}

		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
		{
			return sourceType == typeof( string ) || base.CanConvertFrom( context, sourceType );
		}

		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			return destinationType == typeof( string ) || base.CanConvertTo( context, destinationType );
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string name = value as string;
			ProjectSchedulingModel model = GetModel( context );
			if( name != null && model != null )
			{
				foreach( WorkCalendar calendar in model.BaseCalendars )
				{
					// The first calendar whose name matches exactly (case-sensitive) wins.
					if( calendar.CalendarName == name ) return calendar;
				}
			}
			// Unknown names, or a missing model, go to the base TypeConverter, which does not
			// convert strings and throws.
			return base.ConvertFrom( context, culture, value );
		}

		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			if( destinationType == typeof( string ) && value is WorkCalendar )
			{
				return ( (WorkCalendar) value ).CalendarName;
			}
			return base.ConvertTo( context, culture, value, destinationType );
		}

		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			ProjectSchedulingModel model = GetModel( context );
			// Without a model the drop-down is empty rather than failing.
			if( model == null ) return new StandardValuesCollection( new object[ 0 ] );
			object[] values = new object[ model.BaseCalendars.Count ];
			model.BaseCalendars.CopyTo( values, 0 );
			return new StandardValuesCollection( values );
		}

		/// <summary>
		/// Exclusive values mean the user can only pick from the list, not type a free name.
		/// </summary>
		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return true;
		}

		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			return true;
		}
	}
}
