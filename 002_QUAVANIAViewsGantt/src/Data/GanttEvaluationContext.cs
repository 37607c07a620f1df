/*
 * Resolves names for expressions evaluated against gantt objects, adding fixed global variables to
 * the object-based lookup of the base class. A static constructor fills one shared table with
 * strings from two resource managers, once for the whole type. GetGlobalVariableValue checks
 * "today" and "now" first, then that table, then the base class. GetFormatProvider hands TimeSpan
 * and DateTime values an extended provider built on the base one.
 */
using System;
using System.Collections;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Internal.Expressions;
using QUAVANIA.Views.Util;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Provides an evaluation context class which resolves names in the
	/// context of a given object.  This context also provides access
	/// to the ExtendedFormatInfo classes and some general values.
	/// </summary>
	/// <seealso cref="ObjectEvaluationContext"/>
	/// <seealso cref="ExtendedDateTimeFormatInfo"/>
	/// <seealso cref="ExtendedTimeSpanFormatInfo"/>
	internal class GanttEvaluationContext : ObjectEvaluationContext
	{
		#region Constructors and destructors

		/// <summary>
		/// The object is passed to the base context, which resolves names against it.
		/// </summary>
		public GanttEvaluationContext(object obj) : base(obj)
		{
		}

		/// <summary>
		/// Runs once before the type is first used, so all instances share the table and each
		/// resource string is read only once.
		/// </summary>
		static GanttEvaluationContext()
		{
			_staticVariables = new Hashtable();
			AddStaticVariable("quarter", ViewsResourceManager.GetString(ViewsResourceManager.Quarter));
			AddStaticVariable("quarters", ViewsResourceManager.GetString(ViewsResourceManager.Quarters));
			AddStaticVariable("weeks", ViewsResourceManager.GetString(ViewsResourceManager.Weeks));
			AddStaticVariable("week", ViewsResourceManager.GetString(ViewsResourceManager.Week));
			AddStaticVariable("weeks", ViewsResourceManager.GetString(ViewsResourceManager.Weeks));
			AddStaticVariable("day", ViewsResourceManager.GetString(ViewsResourceManager.Day));
			AddStaticVariable("days", ViewsResourceManager.GetString(ViewsResourceManager.Days));
			AddStaticVariable("hour", ViewsResourceManager.GetString(ViewsResourceManager.Hour));
			AddStaticVariable("hours", ViewsResourceManager.GetString(ViewsResourceManager.Hours));
			AddStaticVariable("minute", ViewsResourceManager.GetString(ViewsResourceManager.Minute));
			AddStaticVariable("minutes", ViewsResourceManager.GetString(ViewsResourceManager.Minutes));
			AddStaticVariable("second", ViewsResourceManager.GetString(ViewsResourceManager.Second));
			AddStaticVariable("seconds", ViewsResourceManager.GetString(ViewsResourceManager.Seconds));
			AddStaticVariable("millisecond", ViewsResourceManager.GetString(ViewsResourceManager.Millisecond));
			AddStaticVariable("milliseconds", ViewsResourceManager.GetString(ViewsResourceManager.Milliseconds));
			AddStaticVariable("activity", GanttResourceManager.GetString(GanttResourceManager.Activity));
			AddStaticVariable("resource", GanttResourceManager.GetString(GanttResourceManager.Resource));
			AddStaticVariable("constraint", GanttResourceManager.GetString(GanttResourceManager.Constraint));
			AddStaticVariable("reservation", GanttResourceManager.GetString(GanttResourceManager.Reservation));
			AddStaticVariable("startTime", GanttResourceManager.GetString(GanttResourceManager.StartTime));
			AddStaticVariable("endTime", GanttResourceManager.GetString(GanttResourceManager.EndTime));
			AddStaticVariable("duration", GanttResourceManager.GetString(GanttResourceManager.Duration));
			AddStaticVariable("from", GanttResourceManager.GetString(GanttResourceManager.From));
			AddStaticVariable("to", GanttResourceManager.GetString(GanttResourceManager.To));
			AddStaticVariable("group", GanttResourceManager.GetString(GanttResourceManager.Group));
		}

		#endregion

		#region Methods

		private static void AddStaticVariable(string var, object value)
		{
			// Indexer assignment replaces an existing key instead of throwing, so a name added
			// twice, such as "weeks", keeps the last value given.
			_staticVariables[var] = value;
		}

		public override IFormatProvider GetFormatProvider(object value)
		{
			// The base provider is computed first because the extended TimeSpan and DateTime
			// providers are created from it; other values get it unchanged.
			IFormatProvider basicFormat = base.GetFormatProvider(value);

			// Return an extended static provider if necessary.

			if (value is TimeSpan) return ExtendedTimeSpanFormatInfo.GetInstance(basicFormat);
			else if (value is DateTime) return ExtendedDateTimeFormatInfo.GetInstance(basicFormat);
			else return basicFormat;
		}

		public override bool GetGlobalVariableValue(string var, out object value)
		{
			// Names match case-sensitively. "today" and "now" are tested before the table, so a
			// table entry can't shadow them, and they are recomputed on every lookup.
			if (var == "today")
			{
				// DateTime.Today has a time of day of midnight, while "now" keeps the current
				// clock time.
				value = DateTime.Today;
				return true;
			}
			else if (var == "now")
			{
				value = DateTime.Now;
				return true;
			}
			else if (_staticVariables.Contains(var))
			{
				value = _staticVariables[var];
				return true;
			}
			// Names found neither here nor in the table are left to the base context, which sets
			// both the value and the result.
			return base.GetGlobalVariableValue(var, out value);
		}

		#endregion

		#region Data

		// Contains static resource variables.

		private static Hashtable _staticVariables;

		#endregion
	}
}
