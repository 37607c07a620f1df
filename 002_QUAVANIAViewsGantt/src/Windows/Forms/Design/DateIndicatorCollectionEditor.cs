/*
 * Collection editor for date indicators. DateIndicator is the collection's item type, and the user
 * can add either a plain DateIndicator or a CurrentDateIndicator.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class DateIndicatorCollectionEditor -

	internal class DateIndicatorCollectionEditor: CollectionEditor
	{
		#region Constructors

		public DateIndicatorCollectionEditor(Type type)
			: base(type)
		{
		}

		#endregion

		#region Methods

		protected override Type CreateCollectionItemType()
		{
			return typeof(DateIndicator);
		}

		/// <summary>
		/// Because two types are returned, the editor's Add button offers a choice between them.
		/// </summary>
		protected override Type[] CreateNewItemTypes()
		{
			return new[] { typeof(DateIndicator), typeof(CurrentDateIndicator) };
		}

		#endregion
	}

	#endregion
}
