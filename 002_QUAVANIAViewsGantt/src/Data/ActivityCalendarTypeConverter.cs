/*
 * Lets a property grid offer an activity's calendar as a fixed drop-down list. The first entry is
 * DBNull, shown as "None", and the base calendars of the activity's model follow it. DBNull coming
 * in converts to null, and DBNull going out to a string becomes "None". Every other conversion
 * falls through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

using _Assembly = System.Reflection.Assembly;

namespace QUAVANIA.Views.Gantt.Data
{
	internal class ActivityCalendarTypeConverter : TypeConverter
	{				
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(DBNull) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is DBNull)
			{
				return null;
			}
			else
			{
				return base.ConvertFrom(context, culture, value);
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value == DBNull.Value)
			{
				return "None";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}


		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context == null)
			{
				return new StandardValuesCollection(new object[] { "None" });
			}
			else
			{
				// Assumes context.Instance is a SchedulingActivity; the cast throws for any other
				// instance.
				ProjectSchedulingModel m = ((SchedulingActivity)context.Instance).GanttModel;

				// The array has one extra slot. With 3 base calendars, it holds DBNull at index 0
				// and the calendars at indexes 1 to 3.
				object[] standardValues = new object[m.BaseCalendars.Count + 1];
				m.BaseCalendars.CopyTo(standardValues, 1);
				standardValues[0] = DBNull.Value;	

				return new StandardValuesCollection(standardValues);
			}
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}		
	}
}
