/*
 * Runs a property's UITypeEditor from designer code outside the property grid. EditValue builds a
 * context that serves as both the type descriptor context and the editor service. It then reads
 * the current value, runs the editor and writes a changed result back through the
 * PropertyDescriptor. Services the editor asks for come from the context itself or from the
 * component's site.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QUAVANIA.Views.Internal
{
	/// <summary>
	/// Opens the UITypeEditor of a component property from a designer verb or smart tag, as the
	/// property grid would, and writes the edited value back.
	/// </summary>
	internal class EditorServiceContext : ITypeDescriptorContext, IWindowsFormsEditorService
	{
		private ComponentDesigner _designer;
		private PropertyDescriptor _property;

		private EditorServiceContext(ComponentDesigner designer, PropertyDescriptor property)
		{
			_designer = designer;
			_property = property;
		}

		public static object EditValue(ComponentDesigner designer, object objectToChange, string propName)
		{
			// propName must name a property of objectToChange. Otherwise descriptor is null and
			// the next lines throw NullReferenceException.
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(objectToChange)[propName];
			EditorServiceContext context = new EditorServiceContext(designer, descriptor);
			UITypeEditor editor = descriptor.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
			object value = descriptor.GetValue(objectToChange);
			if (editor == null)
				return value;
			object newValue = editor.EditValue(context, context, value);
			// This compares references, so an editor returning the same object skips the write,
			// and a read-only property is never set. The editor's result is returned either way.
			if (newValue != value && !descriptor.IsReadOnly)
				descriptor.SetValue(objectToChange, newValue);
			return newValue;
		}

		public IContainer Container
		{
			get { return _designer.Component.Site != null ? _designer.Component.Site.Container : null; }
		}

		public object Instance
		{
			// This is the designer's component even when EditValue was given a different object to
			// change.
			get { return _designer.Component; }
		}

		public PropertyDescriptor PropertyDescriptor
		{
			get { return _property; }
		}

		public void OnComponentChanged()
		{
			IComponentChangeService service = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (service != null)
				service.OnComponentChanged(_designer.Component, _property, null, null);
		}

		public bool OnComponentChanging()
		{
			IComponentChangeService service = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (service != null)
				service.OnComponentChanging(_designer.Component, _property);
			// Always returns true, so editors never cancel here. Change events are raised only
			// when the site offers IComponentChangeService.
			return true;
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(ITypeDescriptorContext) || serviceType == typeof(IWindowsFormsEditorService))
				return this;
			ISite site = _designer.Component.Site;
			return site != null ? site.GetService(serviceType) : null;
		}

		public void CloseDropDown()
		{
		}

		public void DropDownControl(Control control)
		{
		}

		public DialogResult ShowDialog(Form dialog)
		{
			return dialog.ShowDialog();
		}
	}
}
