/*
 * Exception that carries a message and, optionally, an inner exception, both passed straight to
 * Exception.
 */
using System;

namespace QUAVANIA.Views.Gantt.Data
{
	public class BadConstraintPathException : Exception
	{
		public BadConstraintPathException(string str)
			: base(str)
		{}
		public BadConstraintPathException(string str, Exception innerException)
			: base(str, innerException)
		{}
	}
}
