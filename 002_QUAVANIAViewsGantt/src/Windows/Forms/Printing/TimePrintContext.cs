using System;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Printing{

	/// <summary>
	/// Defines timed range values and methods that are used
	/// for gantt chart printing.
	/// </summary>
	public class TimePrintContext{
		/// <summary>
		/// The line is built from the interval at once, so width must be the pixel span the
		/// interval is mapped to.
		/// </summary>
		public TimePrintContext(DateTimeInterval interval, float width)
		{
			// Init members
			_interval=interval;
			_timeLine=new LinearTimeLine();

			_timeLine.SetTimeInterval(_interval.Start, _interval.End, width);
		}// 
		
		/// <summary>The ending time of this range.</summary>
		public DateTime EndTime
		{
			get{return _interval.End;}
		}// 

		/// <summary>The starting time of this range.</summary>
		public DateTime StartTime
		{
			get{return _interval.Start;}
		}// 

		/// <summary>Gets the TimeLine of the GanttSheet.</summary>
		public ITimeLine TimeLine
		{
			get{return _timeLine;}
		}// 
		
		// Internal _time interval
		internal DateTimeInterval _interval;

		private ITimeLine _timeLine;
	}// 
}
