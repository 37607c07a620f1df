/*
 * Draws vertical grid lines across a TimeControl at times produced by a DefaultTimeSampler. The
 * interval is either a calendar TimeUnit or, when TimeUnit is None, a fixed UnitDuration, and in
 * both cases it is multiplied by Steps, which is clamped to at least 1. Every setter that changes
 * a value raises OnTimeGridChanged so the owner can repaint. Paint chooses the pen, keeps dash
 * patterns steady during vertical scrolling, and hands off to PaintGridLines. PaintGridLines walks
 * the sampler's times and stops at the clip edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Security.Permissions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	public class DefaultTimeGrid : TimeGrid
	{
		private Color _color = System.Drawing.SystemColors.ControlDark;
		private QUAVANIA.Views.Windows.Forms.GridLineStyle _dashStyle = QUAVANIA.Views.Windows.Forms.GridLineStyle.Dot;
		private int _steps = 1;
		private TimeUnit _timeUnit = TimeUnit.Day;
		private TimeSpan _unitDuration = TimeSpan.FromDays(1);

		public ITimeSampler GetTimeSampler()
		{
			if (TimeControl == null)
			{
				// A grid that is not attached to a TimeControl cannot compute times; Paint catches
				// this exception and draws nothing.
				throw new InvalidOperationException("Grid not connected to a TimeControl !");
			}
			return GetTimeSampler(TimeControl.FirstVisibleTime, TimeControl.LastVisibleTime);
		}

		protected virtual ITimeSampler GetTimeSampler(DateTime startTime, DateTime endTime)
		{
			DefaultTimeSampler ts;
			// A TimeUnit of None selects the fixed-duration sampler; any other unit selects the
			// calendar-unit sampler.
			if (_timeUnit == TimeUnit.None)
			{
				ts = new DefaultTimeSampler(startTime, endTime, _unitDuration, _steps);
			}
			else
			{
				ts = new DefaultTimeSampler(startTime, endTime, _timeUnit, _steps);
			}
			
			ts.ReferenceDate = TimeControl.ReferenceDate;
			ts.TimeLine = TimeControl;
			return ts;
		}

		protected internal override void Paint(
			Graphics g, 
			RectangleF rect)
		{
			if (_dashStyle == QUAVANIA.Views.Windows.Forms.GridLineStyle.None)
			{
				return;
			}
			System.Drawing.Pen pen = new System.Drawing.Pen(Color);
			Point origPoint = g.RenderingOrigin;
			switch (DashStyle)
			{
				case QUAVANIA.Views.Windows.Forms.GridLineStyle.Dash:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					break;
				case QUAVANIA.Views.Windows.Forms.GridLineStyle.Dot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				case QUAVANIA.Views.Windows.Forms.GridLineStyle.DashDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
					break;
				case QUAVANIA.Views.Windows.Forms.GridLineStyle.DashDotDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
					break;
			}

			// Dashed lines are shifted up by the vertical scroll offset modulo the dash period,
			// and the height grows by the same amount so the bottom edge stays put. For example, a
			// pattern summing to 4 with an offset of 10 shifts the lines by 2, which keeps the
			// dashes fixed relative to the content.
			if (DashStyle != QUAVANIA.Views.Windows.Forms.GridLineStyle.Solid)
			{
				int dashPeriod = 0;
				foreach (float f in pen.DashPattern)
				{
					dashPeriod += (int) f;
				}
				rect.Y -= TimeControl.VerticalOffset % dashPeriod;
				rect.Height += TimeControl.VerticalOffset % dashPeriod;
			}

			try 
			{
				PaintGridLines(g, pen, rect);
			}
			catch (InvalidOperationException)
			{
			}
			finally 
			{
				pen.Dispose();
				// The pen is disposed and the original rendering origin restored whether drawing
				// succeeds, throws, or returns early.
				g.RenderingOrigin = origPoint;
			}
		}

		private void PaintGridLines(Graphics g, System.Drawing.Pen pen, RectangleF rect)
		{
			ITimeSampler enumerator = GetTimeSampler();
			try 
			{
				// Sampling starts one interval before the first visible time, so a line just left
				// of the view is still drawn.
				DateTime startTime = enumerator.GetPreviousTime(enumerator.StartTime);
				enumerator.StartTime = startTime;
				DateTime nextTime = enumerator.GetNextTime(startTime);
				// Lines are drawn only when neighbouring lines would be more than 5 pixels apart;
				// otherwise the grid is left out entirely.
				if (((ITimeLine)TimeControl).GetSizeOf(nextTime - startTime) > 5)
				{
					RectangleF clipr = g.ClipBounds;
					clipr.Inflate(1f, 1.0f);
					foreach (DateTime time in enumerator)
					{
						float loc = (float) GetLocation(time);
						// Times advance along the drawing direction, so the loop stops at the
						// first line past the far clip edge. The clip is inflated by 1 pixel to
						// keep lines on its border.
						if (RightToLeft && loc < clipr.Left) return;
						if (!RightToLeft && loc > clipr.Right) return;
						g.DrawLine(pen, loc, rect.Y, loc, rect.Bottom);
					}
				}	
			}
			finally 
			{
				if(enumerator is System.IDisposable) ((System.IDisposable)enumerator).Dispose();
			}
		}

		private void ResetUnitDuration()
		{
			UnitDuration = TimeSpan.FromDays(1);
		}

		public void SetTimeUnit(TimeUnit timeUnit, int steps)
		{
			if (timeUnit != _timeUnit || steps != _steps)
			{
				_steps = steps < 1?1:steps;
				_timeUnit = timeUnit;
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		public void SetUnitDuration(TimeSpan unitDuration, int steps)
		{
			if (unitDuration.Ticks <= 0)
			{
				// xgettext:csharp-format
				throw new ArgumentOutOfRangeException("unitDuration", "The duration must be greater than 1.");
			}
			// Switches the grid to fixed-duration mode. It raises a change only if the mode,
			// duration or steps actually differ.
			if (_timeUnit != TimeUnit.None || _unitDuration != unitDuration || steps != _steps)
			{
				_timeUnit = TimeUnit.None;
				_unitDuration = unitDuration;
				_steps = steps < 1?1:steps;
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// UnitDuration is written by the designer only in fixed-duration mode, where it is the
		/// value that defines the interval.
		/// </summary>
		private bool ShouldSerializeUnitDuration()
		{
			return _timeUnit == TimeUnit.None;
		}

		[
			Category("Appearance"),
			DefaultValue(typeof(Color), "ControlDark"),
			Description("The color of grid lines."),
			Localizable(true)
		]
		public System.Drawing.Color Color   
		{
			get 
			{
				return _color;
			}
			set 
			{
				if (_color != value)
				{
					_color = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		[
			Category("Appearance"),
			DefaultValue(3),
			Description("The style of horizontal grid lines."),
			Localizable(true)
		]
		public QUAVANIA.Views.Windows.Forms.GridLineStyle DashStyle
		{
			get 
			{
				return _dashStyle;
			}
			set 
			{
				if (_dashStyle != value)
				{
					_dashStyle = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		[
			Category("Appearance"),
			DefaultValue(1),
			Description("The unit steps of the grid.")
		]
		public int Steps
		{
			get 
			{
				return _steps;
			}
			set 
			{
				if (_steps != value)
				{
					_steps = value<1?1:value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		[
			Category("Appearance"),
			DefaultValue(7),
			Description("The time unit of this grid.")
		]
		public TimeUnit TimeUnit
		{
			get 
			{
				return _timeUnit;
			}
			set 
			{
				if (_timeUnit != value)
				{
					_timeUnit = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		[
			Category("Appearance"),
			RefreshProperties(RefreshProperties.All),
			Description("The unit duration of this row.")
		]
		public TimeSpan UnitDuration 
		{
			get 
			{
				return _unitDuration;
			}
			set 
			{
				if (_unitDuration != value)
				{
					// In design mode, setting a duration also switches TimeUnit to None, which
					// raises its own change notification. A zero or negative span is replaced by
					// one day.
					if (DesignMode)
					{
						TimeUnit = TimeUnit.None;
					}
					_unitDuration = value.Ticks <= 0?TimeSpan.FromDays(1):value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}
	}
}
