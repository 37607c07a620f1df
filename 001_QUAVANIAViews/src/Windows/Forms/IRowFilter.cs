using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Decides which nodes of a tree model a TreeTable shows. A node is shown when it or one of
	/// its descendants is accepted.
	/// </summary>
	public interface IRowFilter
	{
		/// <summary>
		/// Raised when the filter starts accepting other nodes.
		/// </summary>
		event EventHandler FilterChanged;

		bool Accept(object node);
	}
}
