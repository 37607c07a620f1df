using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// How the activities that match a filter are drawn in a gantt sheet.
	/// </summary>
	public class ActivityBarStyle : Component
	{
		/// <summary>
		/// Which dates of an activity a mouse drag on its bar changes.
		/// </summary>
		public enum EditAction
		{
			None,
			StartProperty,
			FromProperty,
			ToProperty,
			FromAndToProperties
		}

		/// <summary>
		/// Which part of a bar lies under a point.
		/// </summary>
		public enum HitTestType
		{
			None
		}

		/// <summary>
		/// The result of a hit test of a bar.
		/// </summary>
		public class HitTestInfo
		{
			internal HitTestType type = HitTestType.None;
		}

		/// <summary>
		/// What painting a bar needs: the graphics, the object and where its row lies.
		/// </summary>
		public class ActivityBarStylePaintContext
		{
		}
	}
}
