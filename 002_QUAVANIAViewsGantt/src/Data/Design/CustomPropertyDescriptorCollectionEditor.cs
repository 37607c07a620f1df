using System;
using System.ComponentModel.Design;

namespace QUAVANIA.Views.Gantt.Data.Design
{
	/// <summary>
	/// Design-time editor of a model's list of custom properties; each subclass names the base
	/// type the custom properties are declared against.
	/// </summary>
	internal abstract class CustomPropertyDescriptorCollectionEditor : CollectionEditor
	{
		protected CustomPropertyDescriptorCollectionEditor() : base( typeof( CustomPropertyDescriptorCollection ) )
		{
		}

		protected abstract Type GetPropertyBaseType();
	}
}
