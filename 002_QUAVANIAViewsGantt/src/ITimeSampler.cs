using System;
using System.Collections;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// A time iterator bounded by a time range; enumerating it gives the sampled times.
	/// Extracted from its implementation DefaultTimeSampler and from TimeSamplerEnumerator.
	/// </summary>
	public interface ITimeSampler : ITimeIterator, ITimeRange, IEnumerable
	{
	}
}
