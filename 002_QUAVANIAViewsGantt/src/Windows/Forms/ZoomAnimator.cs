/*
 * Animates a zoom by blocking the caller while it applies a sequence of intermediate visible
 * intervals to a TimeControl, one per frame. CreateIntervalList interpolates start and duration
 * linearly, and SetTimeInterval applies and repaints each interval, pacing frames by Interval
 * milliseconds.
 */
using System;
using System.Collections;
using System.Threading;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	internal class ZoomAnimator
	{
		private int _interval;
		private TimeControl _timeControl;

		public ZoomAnimator(TimeControl tc)
		{
			_timeControl = tc;
			Interval = 50;
		}

		private ICollection CreateIntervalList(DateTime oldTime, TimeSpan oldDuration, DateTime newTime, TimeSpan newDuration)
		{
			ArrayList list = new ArrayList();

			long start = oldTime.Ticks;
			long duration = oldDuration.Ticks;
			DateTimeInterval interval = new DateTimeInterval(newTime, newDuration);
			long deltaStart = interval.Start.Ticks - start;
			long deltaDuration = interval.Duration.Ticks - duration;

			// An unchanged start and duration yield an empty list, so nothing is applied.
			if ((deltaStart != 0L) || (deltaDuration != 0L))
			{
				int steps = _timeControl.ZoomAnimationSteps + 1;
				float minStepRatio = 0.01f;
                // Steps are limited so each one moves by at least 1% of the old duration; e.g. old
                // duration 100 days, start shift 5 days and 9 animation steps give min(10, 5) = 5
                // steps.
                int startSteps = Math.Min(steps, (int)(Math.Abs(deltaStart) / (duration * minStepRatio)));
                int durationSteps = Math.Min(steps, (int)(Math.Abs(deltaDuration) / (duration * minStepRatio)));

                steps = Math.Max(1, Math.Max(startSteps, durationSteps));

				long startStep = deltaStart / (long) steps;
				long durationStep = deltaDuration / (long) steps;

				for (int step = 1; step < steps; step++)
				{
					start += startStep;
					duration += durationStep;
					list.Add(new DateTimeInterval(new DateTime(start), new TimeSpan(duration)));
				}
				// The exact target ends the list, absorbing the remainder lost by integer
				// division.
				list.Add(interval);
			}
			return list;
		}

		public void SetTimeInterval(DateTime startTime, DateTime endTime)
		{
			if (_timeControl.ZoomAnimationSteps == 0)
			{
				_timeControl.SetTimeInterval(startTime, endTime);
			}
			else
			{
				bool adjusting = _timeControl.TimeLine.Adjusting;
				_timeControl.TimeLine.Adjusting = true;

				foreach (DateTimeInterval interval in CreateIntervalList(
					_timeControl.FirstVisibleTime,
					_timeControl.VisibleDuration,
					startTime,
					endTime.Subtract(startTime)))
				{
					int tickCount = Environment.TickCount;
					_timeControl.SetTimeInterval(interval.Start, interval.End);
					_timeControl.Update();
					// Sleeps only the part of Interval that setting and repainting did not already
					// use.
					int timeout = Interval - (Environment.TickCount - tickCount);
					if (timeout > 0)
					{
						Thread.Sleep(timeout);
					}
				}
				_timeControl.TimeLine.Adjusting = adjusting;
			}
		}

		public int Interval
		{
			get
			{
				return _interval;
			}
			set
			{
				_interval = value;
			}
		}
	}
}
