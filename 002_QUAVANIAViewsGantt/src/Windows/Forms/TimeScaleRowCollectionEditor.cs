/*
 * Design-time collection editor for timescale rows: it throws NotSupportedException when the
 * owning timescale's RowPolicy isn't Manual, and otherwise hands the edit to the standard
 * CollectionEditor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using QUAVANIA.Views.Gantt.Windows.Forms.Design;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	internal class TimeScaleRowCollectionEditor : 
    CollectionEditor
    {
		public TimeScaleRowCollectionEditor(Type type) : base(type)
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			TimeScaleRowCollection rows = value as TimeScaleRowCollection;

			if (rows != null && rows.TimeScale != null && rows.TimeScale.RowPolicy != TimeScaleRowPolicy.Manual)
			{
				throw new NotSupportedException("Cannot modify rows of a TimeScale if RowPolicy is not Manual.");
			}

			return base.EditValue(context, provider, value);
		}
	}
}
