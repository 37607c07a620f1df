using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Names the ITreeTableCellEditor that edits a property or a type in a TreeTable.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property)]
	public sealed class TreeTableEditorAttribute : Attribute
	{
		private Type _editorType;

		public TreeTableEditorAttribute(Type editorType)
		{
			_editorType = editorType;
		}

		public Type EditorType
		{
			get { return _editorType; }
		}

		public ITreeTableCellEditor CreateEditor()
		{
			return _editorType == null ? null : (ITreeTableCellEditor)Activator.CreateInstance(_editorType);
		}
	}
}
