using System;
using System.ComponentModel;

using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{
	/// <summary>
	/// Class that holds the CSS classes for the <see cref="WebMonthCalendar"/>.
	/// </summary>
	public class CalendarCssClasses 
	{

		/// <summary>
		/// The owner may be null. Every member then falls back: getters return empty strings,
		/// setters and Reset do nothing, and IsEmpty is true.
		/// </summary>
		internal CalendarCssClasses( RunBot owner ) 
		{
			_owner = owner;
		}

		#region Public Properties

		/// <summary>
		/// Return or set the HeaderCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_HeaderCssClass")]
		[NotifyParentPropertyAttribute(true)]
		[DefaultValue("")]
		public string HeaderCssClass
		{
			get
			{
				// The key is a short string such as "CS0", not the property name. Renaming a
				// property does not change the stored key, but renumbering an ID would lose values
				// already saved under the old key.
				return GetValue( HeaderCssClassID );
			}
			set
			{
				SetValue( HeaderCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the FooterCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_FooterCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string FooterCssClass
		{
			get
			{
				return GetValue( FooterCssClassID );
			}
			set
			{
				SetValue( FooterCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the HoverFooterCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_HoverFooterCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string HoverFooterCssClass
		{
			get
			{
				return GetValue( HoverFooterCssClassID );
			}
			set
			{
				SetValue( HoverFooterCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the PressedFooterCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_PressedFooterCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string PressedFooterCssClass
		{
			get
			{
				return GetValue( PressedFooterCssClassID );
			}
			set
			{
				SetValue( PressedFooterCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the DayOfTheWeekCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_DayOfTheWeekCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string DayOfTheWeekCssClass
		{
			get
			{
				return GetValue( DayOfTheWeekCssClassID );
			}
			set
			{
				SetValue( DayOfTheWeekCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the DayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_DayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string DayCssClass
		{
			get
			{
				return GetValue( DayCssClassID );
			}
			set
			{
				SetValue( DayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the HoverDayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_HoverDayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string HoverDayCssClass
		{
			get
			{
				return GetValue( HoverDayCssClassID );
			}
			set
			{
				SetValue( HoverDayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the WeekendDayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_WeekendDayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string WeekendDayCssClass
		{
			get
			{
				return GetValue( WeekendDayCssClassID );
			}
			set
			{
				SetValue( WeekendDayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the OtherMonthDayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_OtherMonthDayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string OtherMonthDayCssClass
		{
			get
			{
				return GetValue( OtherMonthDayCssClassID );
			}
			set
			{
				SetValue( OtherMonthDayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the TodayDayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_TodayDayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string TodayDayCssClass
		{
			get
			{
				return GetValue( TodayDayCssClassID );
			}
			set
			{
				SetValue( TodayDayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the SelectedDayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_SelectedDayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string SelectedDayCssClass
		{
			get
			{
				return GetValue( SelectedDayCssClassID );
			}
			set
			{
				SetValue( SelectedDayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the FocusDayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_FocusDayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string FocusDayCssClass
		{
			get
			{
				return GetValue( FocusDayCssClassID );
			}
			set
			{
				SetValue( FocusDayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the DisabledDayCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_DisabledDayCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string DisabledDayCssClass
		{
			get
			{
				return GetValue( DisabledDayCssClassID );
			}
			set
			{
				SetValue( DisabledDayCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the WeekNumberCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_WeekNumberCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string WeekNumberCssClass
		{
			get
			{
				return GetValue( WeekNumberCssClassID );
			}
			set
			{
				SetValue( WeekNumberCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the NextPrevButtonCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_NextPrevButtonCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string NextPrevButtonCssClass
		{
			get
			{
				return GetValue( NextPrevButtonCssClassID );
			}
			set
			{
				SetValue( NextPrevButtonCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the HoverNextPrevButtonCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_HoverNextPrevButtonCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string HoverNextPrevButtonCssClass
		{
			get
			{
				return GetValue( HoverNextPrevButtonCssClassID );
			}
			set
			{
				SetValue( HoverNextPrevButtonCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the PressedNextPrevButtonCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_PressedNextPrevButtonCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string PressedNextPrevButtonCssClass
		{
			get
			{
				return GetValue( PressedNextPrevButtonCssClassID );
			}
			set
			{
				SetValue( PressedNextPrevButtonCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the MonthYearCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_MonthYearCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string MonthYearCssClass
		{
			get
			{
				return GetValue( MonthYearCssClassID );
			}
			set
			{
				SetValue( MonthYearCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the HoverMonthYearCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_HoverMonthYearCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string HoverMonthYearCssClass
		{
			get
			{
				return GetValue( HoverMonthYearCssClassID );
			}
			set
			{
				SetValue( HoverMonthYearCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the PressedMonthYearCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_PressedMonthYearCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string PressedMonthYearCssClass
		{
			get
			{
				return GetValue( PressedMonthYearCssClassID );
			}
			set
			{
				SetValue( PressedMonthYearCssClassID, value );
			}
		}

		/// <summary>
		/// Return or set the DropDownListCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_DropDownListCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string DropDownListCssClass
		{
			get
			{
				return GetValue(DropDownListCssClassID);
			}
			set
			{
				SetValue(DropDownListCssClassID, value);
			}
		}

		/// <summary>
		/// Return or set the ListItemCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_ListItemCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string ListItemCssClass
		{
			get
			{
				return GetValue(ListItemCssClassID);
			}
			set
			{
				SetValue(ListItemCssClassID, value);
			}
		}

		/// <summary>
		/// Return or set the HoverListItemCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_HoverListItemCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string HoverListItemCssClass
		{
			get
			{
				return GetValue(HoverListItemCssClassID);
			}
			set
			{
				SetValue(HoverListItemCssClassID, value);
			}
		}

		/// <summary>
		/// Return or set the SelectedListItemCssClass
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_SelectedListItemCssClass")]
		[DefaultValue("")]
		[NotifyParentPropertyAttribute(true)]
		public string SelectedListItemCssClass
		{
			get
			{
				return GetValue(SelectedListItemCssClassID);
			}
			set
			{
				SetValue(SelectedListItemCssClassID, value);
			}
		}

		#endregion  // Public Properties

		#region Internal

		/// <summary>
		/// This method is intended to be used by all the property accessors that have the string type.
		/// It returns the value of the property, or, if the property is not set, an empty string.
		/// </summary>
		internal string GetValue( string id )
		{
			// With no owner, the result is the empty string and never null, so callers can read
			// .Length without checking.
			if ( _owner != null )
				return _owner.GetValue( id, string.Empty );
			return string.Empty;
		} // GetValue()

		/// <summary>
		/// This method is intended to be used by all the property accessors that have the string type.
		/// It sets the value into the StateBag. 
		/// </summary>
		internal void SetValue( string id, string val )
		{
			// Without an owner the value is dropped silently, with no exception.
			if ( _owner == null ) return;
			// Commas and both kinds of quote are rejected. A null value passes this check and is
			// handed to the owner unchanged. An empty string is accepted and is how Reset clears a
			// value.
			if ( val != null && ( val.IndexOf( ',' ) >= 0 || val.IndexOf( '\"' ) >= 0 || val.IndexOf( '\'' ) >= 0 ) )
			{
				string error = SR.GetString( "LS_CalendarCssClasses_CssValueException" );
				// The exception is thrown before anything is stored, so a rejected value leaves
				// the previous class name in place.
				throw new NotSupportedException( error );
			}
			_owner.SetValue( id, val );
		} // SetValue()

		#endregion // Internal


		/// <summary>
		/// This method removes all css class names that have been set.
		/// </summary>
		public void Reset()
		{
			if ( _owner == null ) return;
			// The loop rebuilds keys "CS0" to "CS23" from the index. It reaches only IDs that
			// follow the "CS" + number pattern and are below NumberOfProps.
			for ( int i = 0; i < NumberOfProps; ++i )
			{
				// Only values that are already set are written, so clearing an unset class adds no
				// entry to the owner.
				if ( GetValue( "CS" + i ).Length > 0 )
					SetValue( "CS" + i, string.Empty );
			}
		} // Reset()

		/// <summary>
		/// This property returns true if none of the CssClasses is set, false otherwise.
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsEmpty
		{
			get
			{
				if ( _owner == null ) return true;
				// This uses the same key scan as Reset. An ID at or above NumberOfProps would be
				// ignored here, so IsEmpty could return true while that class is still set.
				for ( int i = 0; i < NumberOfProps; ++i )
				{
					if ( GetValue( "CS" + i ).Length > 0 )
						return false;
				}
				return true;
			}
		} // IsEmpty


		/// <summary>
		/// Returns either empty string or SR.GetString( "LD_HasData" ).
		/// </summary>
		public override string ToString()
		{
			// Returns empty text when nothing is set. Otherwise it returns a localized marker
			// rather than listing the class names.
			return this.IsEmpty ? string.Empty : SR.GetString("LD_HasData");
		} // ToString()


		#region Private Variables

		// Declarations for css class names.
		private const string HeaderCssClassID = "CS0";
		/// <summary>
		/// The key numbers follow the order of the calendar parts, not the order of the properties
		/// above. For example, DayCssClass is CS12 while NextPrevButtonCssClass is CS5.
		/// </summary>
		private const string FooterCssClassID = "CS1";
		private const string HoverFooterCssClassID = "CS2";
		private const string PressedFooterCssClassID = "CS3";
		private const string DayOfTheWeekCssClassID = "CS4";
		private const string NextPrevButtonCssClassID = "CS5";
		private const string HoverNextPrevButtonCssClassID = "CS6";
		private const string PressedNextPrevButtonCssClassID = "CS7";
		private const string MonthYearCssClassID = "CS8";
		private const string HoverMonthYearCssClassID = "CS9";
		private const string PressedMonthYearCssClassID = "CS10";
		private const string WeekNumberCssClassID = "CS11";
		private const string DayCssClassID = "CS12";
		private const string WeekendDayCssClassID = "CS13";
		private const string OtherMonthDayCssClassID = "CS14";
		private const string TodayDayCssClassID = "CS15";
		private const string HoverDayCssClassID = "CS16";
		private const string SelectedDayCssClassID = "CS17";
		private const string FocusDayCssClassID = "CS18";
		private const string DisabledDayCssClassID = "CS19";
		private const string DropDownListCssClassID = "CS20";
		private const string ListItemCssClassID = "CS21";
		private const string HoverListItemCssClassID = "CS22";
		private const string SelectedListItemCssClassID = "CS23";
		/// <summary>
		/// This is one more than the highest key, CS23, so it equals the number of keys. A new
		/// class needs key "CS24" and this value raised to 25, or Reset and IsEmpty will skip it.
		/// </summary>
		private const int NumberOfProps = 24;

		#endregion

		/// <summary>
		/// All values live in this owner rather than in fields of this class. Two instances built
		/// with the same owner therefore read and write the same values.
		/// </summary>
		Infragistics.Web.UI.Framework.RunBot _owner = null;

	} // CalendarCssClasses

}
