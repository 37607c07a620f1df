/*
 * Provides one shared lookup point for the assembly's localized resources and embedded images and
 * cursors. Each static getter goes through GetInstance, which creates the single instance on first
 * use, then reads from that instance's ResourceManager. The typed getters all route through
 * GetObject and return a fixed default when the value is missing or has another type. GetString
 * can also format the text with arguments. Images and cursors do not use the ResourceManager; they
 * are read straight from the assembly's manifest resource streams.
 */
using System;
using System.IO;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;

namespace QUAVANIA.Views.Gantt
{
	class GanttResourceManager
	{
		/// <summary>
		/// Private so that GetInstance is the only place an instance is created.
		/// </summary>
		private GanttResourceManager()
		{
		}

		/// <summary>
		/// Resources are looked up by this base name inside the assembly that defines this type, so
		/// the names must match how the resource file is embedded.
		/// </summary>
		private ResourceManager _resources = new ResourceManager( "QUAVANIA.Views.Gantt2.QUAVANIA.Views.Gantt.Resources", typeof( GanttResourceManager ).Assembly );

		/// <summary>
		/// Stays null until the first getter call, then holds the one shared instance for the rest
		/// of the process.
		/// </summary>
		private static GanttResourceManager _instance = null;

		#region Resource Names
		/// <summary>
		/// Each field below holds the key passed as name to the getters, so renaming a resource
		/// entry means changing the string here, not the field name.
		/// </summary>
		public static readonly string Activity = "activity";
		public static readonly string ActivityCalendarToolTip = "activityCalendarToolTip";
		public static readonly string ActivityColumnHeader = "activityColumnHeader";
		public static readonly string ActivityCompletedToolTip = "activityCompletedToolTip";
		public static readonly string ActivityConstraintToolTip = "activityConstraintToolTip";
		public static readonly string ActivityDialogDateTimeFormat = "ActivityDialog.dateTimeFormat";
		public static readonly string ActivityDialogInvalidDuration = "ActivityDialog.invalidDuration";
		public static readonly string ActivityInfoIconToolTip = "activityInfoIconToolTip";
		public static readonly string ActivityNameColumnHeader = "activityNameColumnHeader";
		public static readonly string ActivityNameColumnSize = "activityNameColumnSize";
		public static readonly string ActivityNotAffectedIconToolTip = "activityNotAffectedIconToolTip";
		public static readonly string ActivityToolTipFormat = "activityTooltipFormat";
		public static readonly string ActivityViolatedConstraintIconToolTip = "activityViolatedConstraintIconToolTip";
		public static readonly string Constraint = "constraint";
		public static readonly string ConstraintToolTipFormat = "constraintTooltipFormat";
		public static readonly string Duration = "duration";
		public static readonly string DurationColumnHeader = "durationColumnHeader";
		public static readonly string DurationColumnSize = "durationColumnSize";
		public static readonly string EditingToolTipCreateTask = "EditingToolTip.createTask";
		public static readonly string EditingToolTipDateFormat = "EditingToolTip.DateFormat";
		public static readonly string EndTime = "endTime";
		public static readonly string EndTimeColumnHeader = "endTimeColumnHeader";
		public static readonly string EndTimeColumnSize = "endTimeColumnSize";
		public static readonly string From = "from";
		public static readonly string FullDayMonthNotationFormat = "TimeScale.fullDayMonthNotationFormat";
		public static readonly string HourMinuteNotationFormat = "TimeScale.hourMinuteNotationFormat";
		public static readonly string HourMinuteSecondNotationFormat = "TimeScale.hourMinuteSecondNotationFormat";
		public static readonly string HourNotationFormat = "TimeScale.hourNotationFormat";
		public static readonly string LongDayMonthNotationFormat = "TimeScale.longDayMonthNotationFormat";
		public static readonly string MediumDayMonthNotationFormat = "TimeScale.mediumDayMonthNotationFormat";
		public static readonly string Reservation = "reservation";
		public static readonly string Resource = "resource";
		public static readonly string ResourceColumnHeader = "resourceColumnHeader";
		public static readonly string ResourceInfoIconToolTip = "resourceInfoIconToolTip";
		public static readonly string ResourceNameColumnHeader = "resourceNameColumnHeader";
		public static readonly string ResourceNameColumnSize = "resourceNameColumnSize";
		public static readonly string ResourceNotAffectedIconToolTip = "resourceNotAffectedIconToolTip";
		public static readonly string ResourcesColumnHeader = "resourcesColumnHeader";
		public static readonly string ResourcesColumnSize = "resourcesColumnSize";
		public static readonly string ShortDayMonthNotationFormat = "TimeScale.shortDayMonthNotationFormat";
		public static readonly string ShortHourNotationFormat = "TimeScale.shortHourNotationFormat";
		public static readonly string StartTime = "startTime";
		public static readonly string StartTimeColumnHeader = "startTimeColumnHeader";
		public static readonly string StartTimeColumnSize = "startTimeColumnSize";
		public static readonly string To = "to";
		public static readonly string UnitsColumnHeader = "unitsColumnHeader";
		public static readonly string UnitsColumnSize = "unitsColumnSize";
		public static readonly string Group = "group";
		#endregion

		#region Methods
		public static bool GetBoolean( string name )
		{
			// A null culture lets ResourceManager fall back to the current UI culture.
			return GetBoolean( null, name );
		}

		public static bool GetBoolean( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			// There is no conversion: a stored string such as "true" is not a boxed bool and
			// yields false, as does a missing entry.
			return ( ( obj != null ) && ( obj is bool ) ) ? ( bool )obj : false;
		}

		public static byte GetByte( string name )
		{
			return GetByte( null, name );
		}

		public static byte GetByte( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			// Any value not stored as a byte, including an int, falls back to 0.
			return ( ( obj != null ) && ( obj is byte ) ) ? ( byte )obj : ( byte )0;
		}

		public static char GetChar( string name )
		{
			return GetChar( null, name );
		}

		public static char GetChar( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			// A missing or non-char value gives a space rather than the null character.
			return ( ( obj != null ) && ( obj is char ) ) ? ( char )obj : ' ';
		}

		public static double GetDouble( string name )
		{
			return GetDouble( null, name );
		}

		public static double GetDouble( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			// A value stored as float is not a double here and yields 0.
			return ( ( obj != null ) && ( obj is double ) ) ? ( double )obj : 0d;
		}

		public static float GetFloat( string name )
		{
			return GetFloat( null, name );
		}

		public static float GetFloat( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			return ( ( obj != null ) && ( obj is float ) ) ? ( float )obj : 0f;
		}

		private static GanttResourceManager GetInstance()
		{
			// Double-checked locking: the outer test skips the lock once the instance exists, and
			// the inner test stops two threads that both passed the outer test from each creating
			// an instance.
			if( _instance == null )
			{
				// The globally unique value.
				lock( typeof( GanttResourceManager ) )
				{
					if( _instance == null )
						_instance = new GanttResourceManager();
				}
			}
			return _instance;
		}

		public static int GetInt( string name )
		{
			return GetInt( null, name );
		}

		public static int GetInt( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			// A value stored as long or short is not an int here and yields 0.
			return ( ( obj != null ) && ( obj is int ) ) ? ( int )obj : 0;
		}

		public static long GetLong( string name )
		{
			return GetLong( null, name );
		}

		public static long GetLong( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			return ( ( obj != null ) && ( obj is long ) ) ? ( long )obj : 0L;
		}

		public static object GetObject( string name )
		{
			return GetObject( null, name );
		}

		public static object GetObject( CultureInfo culture, string name )
		{
			GanttResourceManager rm = GetInstance();
			if( rm == null )
				return null;
			// Passes the culture through unchanged; when it is null, ResourceManager resolves
			// against the current UI culture.
			return rm._resources.GetObject( name, culture );
		}

		public static short GetShort( string name )
		{
			return GetShort( null, name );
		}

		public static short GetShort( CultureInfo culture, string name )
		{
			object obj = GetObject( culture, name );
			return ( ( obj != null ) && ( obj is short ) ) ? ( short )obj : ( short )0;
		}

		public static string GetString( string name )
		{
			return GetString( null, name );
		}

		public static string GetString( CultureInfo culture, string name )
		{
			GanttResourceManager rm = GetInstance();
			if( rm == null )
				return null;
			// Calls ResourceManager.GetString rather than GetObject, so there is no type check and
			// default value as in the typed getters.
			return rm._resources.GetString( name, culture );
		}

		public static string GetString( string name, object[] args )
		{
			return GetString( null, name, args );
		}

		public static string GetString( CultureInfo culture, string name, object[] args )
		{
			string format = GetString( culture, name );
			// Formatting only happens when there are arguments, so a text with braces such as "{0}
			// to {1}" comes back unformatted for null or empty args; with args "a" and "b" it
			// becomes "a to b".
			if( ( format != null ) && ( args != null ) && ( args.Length > 0 ) )
				return String.Format( format, args );
			// A missing format string returns null even when arguments were supplied.
			return format;
		}

		public static Image GetImage( string resourceName )
		{
			try
			{
				// create a memory stream from the image resource
				string assemblyName = typeof( GanttResourceManager ).Assembly.GetName().Name + "2";
				// The stream stays open because the bitmap reads from it for its whole lifetime.
				Stream s = typeof( GanttResourceManager ).Assembly.GetManifestResourceStream( assemblyName + "." + resourceName );
				// The resource name is the assembly's simple name plus "2", a dot, and
				// resourceName; for an assembly named X and resourceName "a.png" that is
				// "X2.a.png".
				return new Bitmap( s );
			}
			catch( Exception exc )
			{
				throw exc;
			}
		}

		public static Cursor GetCursor( string resourceName )
		{
			try
			{
				// create a memory stream from the cursor resource
				string assemblyName = typeof( GanttResourceManager ).Assembly.GetName().Name + "2";
				// Builds the manifest name the same way as GetImage, but the using block closes
				// the stream once the Cursor has been constructed.
				using( Stream s = typeof( GanttResourceManager ).Assembly.GetManifestResourceStream( assemblyName + "." + resourceName ) )
				{
					return new Cursor( s );
				}
			}
			catch( Exception exc )
			{
				throw exc;
			}
		}
		#endregion
	}
}
