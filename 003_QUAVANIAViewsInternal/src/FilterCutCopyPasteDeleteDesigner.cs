using System;
using System.ComponentModel.Design;

namespace QUAVANIA.Views.Internal
{
	/// <summary>
	/// Designer of the sub-components (columns, rows, grids) that the forms designer must not cut,
	/// copy, paste or delete on their own.
	/// </summary>
	internal class FilterCutCopyPasteDeleteDesigner : ComponentDesigner
	{
	}
}
