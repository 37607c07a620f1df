/*
 * Converts between times and a linear unit axis, where a span's length in units is its ticks times
 * the zoom divided by the ticks of one unit duration. The first visible time, unit duration and
 * zoom (kept between min and max zoom) are the shared state that every conversion reads. Each
 * change to them raises TimeLineChanging first, which a handler can cancel, and then
 * TimeLineChanged. SetTimeInterval fits an interval into a given width by deriving a new zoom,
 * clamping it and, when clamped, re-centring the interval. GetNextTime and GetPreviousTime return
 * their input unchanged.
 */
using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt
{
	public class LinearTimeLine : ITimeLine
	{
		public event TimeLineChangeEventHandler TimeLineChanged;
		public event TimeLineChangeEventHandler TimeLineChanging;

		public LinearTimeLine()
			: this(DateTime.Now)
		{
		}

		public LinearTimeLine(DateTime time)
		{
			_time = time;
			_adjusting = false;
			_unitDuration = DefaultUnit;
			_unitDurationTicks = _unitDuration.Ticks;
			_zoom = DefaultZoom;
			_minZoom = DefaultMinZoom;
			_maxZoom = DefaultMaxZoom;
		}

		public virtual DateTime GetNextTime(DateTime time)
		{
			return time;
		}

		public virtual DateTime GetPreviousTime(DateTime time)
		{
			return time;
		}

		public virtual double GetSizeOf(TimeSpan duration)
		{
            if (duration.Ticks < 0)
            {
				throw new ArgumentOutOfRangeException(nameof(duration), "duration cannot be negavite.");
            }

			// Example: with the one-hour default unit and zoom 2, a two-hour span is 2 × 2 = 4
			// units.
			return (duration.Ticks * _zoom) / _unitDurationTicks;
		}

		public virtual DateTime GetTime(DateTime reference, double units)
		{
            // Inverse of GetSizeOf: units become ticks as unit ticks / zoom × units, floored. With
            // a one-hour unit and zoom 2, 3 units is 1.5 hours; a negative fraction rounds toward
            // the earlier tick.
            long longNumber = (long)Math.Floor(((_unitDurationTicks / _zoom) * units));


            if (longNumber < 0)
            {
                // Results at or below tick 0 are clamped to DateTime.MinValue, because AddTicks
                // throws when its result leaves the DateTime range.
                if (reference.Ticks + longNumber > 0)
                {
                    reference = reference.AddTicks(longNumber);
                    return reference;

                }

                reference = DateTime.MinValue;
                return reference;
                

            }

            // Likewise results at or past the last valid tick are clamped to DateTime.MaxValue.
            if (reference.Ticks + longNumber < DateTime.MaxValue.Ticks)
            {
                reference = reference.AddTicks(longNumber);
                return reference;

            }

            reference = DateTime.MaxValue;
            return reference;

        }

		public virtual double GetUnits(DateTime startTime, DateTime endTime)
		{
			// The result is signed, so an end before the start gives negative units.
			return ((endTime.Ticks - startTime.Ticks) * _zoom) / _unitDurationTicks;
		}

		protected virtual void OnTimeLineChanged(TimeLineChangeEventArgs e)
		{
			TimeLineChanged?.Invoke(this, e);
		}

		protected virtual void OnTimeLineChanging(TimeLineChangeEventArgs e)
		{
			TimeLineChanging?.Invoke(this, e);
		}

		public virtual void SetTimeInterval(DateTime startTime, DateTime endTime, float width)
		{
			// Units scale linearly with zoom, so zoom × width / units is the zoom at which the
			// interval spans exactly width units. Example: two hours at zoom 1 is 2 units; width
			// 100 gives zoom 50.
			double units =  GetUnits(startTime,endTime);

			// A zero-length interval would divide by zero below, so the timeline is left as it is.
			if (units == 0)
			{
				return;
			}

			double zoom = (_zoom * width) / units;

			bool zoomOutOfBounds = false;

            if (zoom < _minZoom)
			{
				zoom = _minZoom;
				zoomOutOfBounds = true;
			} 
            else if (zoom > _maxZoom)
			{
				zoom = _maxZoom;
				zoomOutOfBounds = true;
			}

            // A clamped zoom cannot make the interval fill the width, so the start is moved back
            // half the width from the interval's centre. GetTime reads _zoom, so the clamped zoom
            // is set only for that call and then restored.
            if (zoomOutOfBounds && (_time != startTime))
            {
                TimeSpan timeSpan = endTime - startTime;
				DateTime centerTime =  startTime + TimeSpan.FromTicks(timeSpan.Ticks / 2);

				double zoomCopy = _zoom;
				_zoom = zoom;
				startTime = GetTime(centerTime, -((float)width / 2.0f));
				_zoom = zoomCopy;
            }

			// With the zoom unchanged only the start moves, through FirstVisibleTime so its own
			// events fire.
			if (zoom == _zoom)
			{	
				FirstVisibleTime = startTime;
				return;
			}

			// With the start unchanged only the zoom moves, through Zoom, which clamps again and
			// raises its own events.
			if (_time == startTime)
			{
				Zoom = zoom;
				return;
			}

			// When both change, one ConversionChanged pair of events covers both; the args'
			// FirstVisibleTime is not read back here.
			TimeLineChangeEventArgs timeLineChangeEventArgs = new TimeLineChangeEventArgs();
			OnTimeLineChanging(timeLineChangeEventArgs);
            
			if (timeLineChangeEventArgs.Cancel)
			{
				return; 
			}

			_zoom = zoom;
			_time = startTime;
			OnTimeLineChanged(timeLineChangeEventArgs);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Adjusting
		{
			get
			{
				return _adjusting;
			}
            set
            {
                // Entering adjusting records the first visible time; leaving it raises
                // TimeLineChanged with the current time if that time moved in between.
                if (_adjusting != value)
                {
                    _adjusting = value;

                    if (_adjusting)
                    {
                        _beforeAdjustingTime = _time;
                    }
                    else
                    {
                        if (_beforeAdjustingTime != _time)
                        {
                            OnTimeLineChanged(new TimeLineChangeEventArgs(_time));
                        }
                    }
                }
            }

        }
        [Category("Time")]
		[Description("The first visible time of the time line.")]
		public virtual DateTime FirstVisibleTime
		{
			get
			{
				return _time;
			}
			set
			{
				if (_time != value)
				{
					// Handlers may cancel or replace the proposed time in the args; the value
					// stored is the one taken from the args.
					TimeLineChangeEventArgs timeLineChangeEventArgs = new TimeLineChangeEventArgs(value);
					OnTimeLineChanging(timeLineChangeEventArgs);
                    
					if (timeLineChangeEventArgs.Cancel)
					{
						return; 
					}

					_time = timeLineChangeEventArgs.FirstVisibleTime;
					OnTimeLineChanged(timeLineChangeEventArgs);
				}
			}
		}

		public virtual bool IsLinear
		{
			get
			{
				return true;
			}
		}

		[Category("Conversion")]
		[Description("The maximum zoom factor.")]
		public double MaxZoom
		{
			get
			{
				return _maxZoom;
			}
			set
			{
				// The maximum is kept positive and not below the minimum, and the current zoom is
				// pulled down to it through Zoom.
				_maxZoom = Math.Max(double.Epsilon, value);
                if (_maxZoom < _minZoom)
				{
					_maxZoom = _minZoom;
				}

				if (Zoom > _maxZoom)
				{
					Zoom = _maxZoom;
				}
			}
		}

		[Category("Conversion")]
		[Description("The minimum zoom factor.")]
		public double MinZoom
		{
			get
			{
				return _minZoom;
			}
			set
			{
				// The minimum is kept positive and not above the maximum, and the current zoom is
				// raised to it through Zoom.
				_minZoom = Math.Max(double.Epsilon, value);
                if (_minZoom > _maxZoom)
				{
					_minZoom = _maxZoom;
				}

				if (Zoom < _minZoom)
				{
					Zoom = _minZoom;
				}
			}
		}

		[Category("Conversion")]
		[Description("The unit time for a pixel.")]
		public TimeSpan UnitDuration
		{
			get
			{
				return _unitDuration;
			}
			set
			{
				// Every conversion divides by the unit's ticks, so a new unit rescales the whole
				// axis; the tick count is cached alongside it.
				if (_unitDuration != value)
				{
					TimeLineChangeEventArgs timeLineChangeEventArgs = new TimeLineChangeEventArgs();
					OnTimeLineChanging(timeLineChangeEventArgs);
                    
					if (timeLineChangeEventArgs.Cancel)
					{
						return; 
					}

					_unitDuration = value;
					_unitDurationTicks = _unitDuration.Ticks;
					OnTimeLineChanged(timeLineChangeEventArgs);
				}
			}
		}

		[Category("Conversion")]
		[Description("Sets the zoom factor.")]
		public double Zoom
		{
			get
			{
				return _zoom;
			}
			set
			{
				// Clamping comes before the comparison, so a value that clamps to the current zoom
				// raises no events.
				if (value < _minZoom)
				{
					value = _minZoom;
				}
				else if (value > _maxZoom)
				{
					value = _maxZoom;
				}

				if (_zoom != value)
				{
					TimeLineChangeEventArgs timeLineChangeEventArgs = new TimeLineChangeEventArgs();
					OnTimeLineChanging(timeLineChangeEventArgs);
                    
					if (timeLineChangeEventArgs.Cancel)
					{
						return; 
					}

					// A zero value is stored as 1.
					_zoom = (value == 0) ? 1 : value;
					OnTimeLineChanged(timeLineChangeEventArgs);
				}
			}
		}

		/// <summary>
		/// Set only inside the Adjusting setter; holds the first visible time recorded when
		/// adjusting began.
		/// </summary>
		private bool _adjusting;
		private DateTime _beforeAdjustingTime;
		private double _maxZoom;
		private double _minZoom;
		/// <summary>
		/// The first visible time: the reference point that SetTimeInterval and FirstVisibleTime
		/// move.
		/// </summary>
		private DateTime _time;
		private TimeSpan _unitDuration;
		/// <summary>
		/// Cached copy of _unitDuration.Ticks, used as the divisor in GetSizeOf and GetUnits.
		/// </summary>
		private long _unitDurationTicks;
		private double _zoom;

		/// <summary>
		/// By default one unit is one hour.
		/// </summary>
		private static TimeSpan DefaultUnit = new TimeSpan(1, 0, 0);
		private static double DefaultZoom = 1.0;
		private static double DefaultMaxZoom = 500.0;
		private static double DefaultMinZoom = 0.005f;
	}
}
