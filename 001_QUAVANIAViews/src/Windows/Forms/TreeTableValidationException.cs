using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Thrown when the value of the open cell editor cannot be written to the cell.
	/// </summary>
	[Serializable]
	public class TreeTableValidationException : Exception
	{
		public TreeTableValidationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
