using System;
using System.Drawing;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A TreeTable column that shows an image per cell.
	/// </summary>
	public class ImageTableColumn : TableColumn
	{
		protected virtual Image[] GetImages(int rowIndex)
		{
			return null; //TODO
		}
	}
}
