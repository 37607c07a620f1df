// Stand-in for the editor providers' base of the WebDataGrid (Infragistics.Web.UI.GridControls, vendor library
// not available): a provider owns one editor control that the grid shows in a cell being edited; its
// settings are read and written on the editor through property paths such as "Layout", "MaxDate".
using System;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
	public abstract class EditorProviderBase : ObjectBase
	{
		[DefaultValue("")]
		public string ID { get; set; }

		public abstract WebControl GetEditor();

		protected virtual void InitializeEditor()
		{
		}

		protected abstract bool CanEditType(Type t);

		// The client-side class of the provider object.
		protected virtual string ClientObjectClassName
		{
			get { return "Infragistics.Web.UI.EditorProvider"; }
		}

		protected object GetEditorProp(params string[] path)
		{
			object target = GetEditor();
			foreach (string name in path)
			{
				if (target == null)
					return null;
				PropertyInfo property = target.GetType().GetProperty(name);
				if (property == null)
					return null;
				target = property.GetValue(target, null);
			}
			return target;
		}

		protected void SetEditorProp(object value, params string[] path)
		{
			object target = GetEditor();
			for (int i = 0; i < path.Length && target != null; i++)
			{
				PropertyInfo property = target.GetType().GetProperty(path[i]);
				if (property == null)
					return;
				if (i == path.Length - 1)
					property.SetValue(target, value, null);
				else
					target = property.GetValue(target, null);
			}
		}
	}

	public abstract class EditorProvider<T> : EditorProviderBase where T : WebControl, new()
	{
		private T editor;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public T EditorControl
		{
			get
			{
				if (editor == null)
				{
					editor = new T();
					InitializeEditor();
				}
				return editor;
			}
		}

		public override WebControl GetEditor()
		{
			return EditorControl;
		}
	}
}
