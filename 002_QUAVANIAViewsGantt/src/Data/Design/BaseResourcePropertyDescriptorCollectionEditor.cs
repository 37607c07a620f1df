/*
 * Supplies BaseResource as the property base type for the inherited custom property descriptor
 * collection editor.
 */
using System;

namespace QUAVANIA.Views.Gantt.Data.Design
{
	internal class BaseResourcePropertyDescriptorCollectionEditor : CustomPropertyDescriptorCollectionEditor
	{
		protected override Type GetPropertyBaseType()
		{
			return typeof(BaseResource);
		}
	}
}
