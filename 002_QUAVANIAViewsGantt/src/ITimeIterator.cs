using System;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// Steps through time from a given time, forward or backward, in units set on the iterator.
	/// Extracted from its implementation DefaultTimeIterator and from its callers.
	/// </summary>
	public interface ITimeIterator
	{
		event EventHandler TimeIteratorChanged;

		DateTime GetNextTime( DateTime time );

		DateTime GetPreviousTime( DateTime time );

		DateTime ReferenceDate { get; set; }

		ITimeLine TimeLine { get; set; }
	}
}
