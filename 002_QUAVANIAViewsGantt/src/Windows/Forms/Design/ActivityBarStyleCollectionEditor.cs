/*
 * Edits an ActivityBarStyleCollection at design time through a modal dialog, created on first use
 * and reused by this editor instance. On OK with a context, it signals the change, applies the
 * dialog's styles through GanttSheet.SetDesignTimeBarStyles, then signals completion; without a
 * context it copies them into the collection itself.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using System.ComponentModel.Design;
using System.CodeDom;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	/// <summary>
	/// Editor for BarStyleCollection.
	/// </summary>
	internal class ActivityBarStyleCollectionEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (edSvc != null)
				{
					if (editor == null)
						editor = new ActivityBarStylesDialog();

					ActivityBarStyleCollection styles = (ActivityBarStyleCollection)value;
					editor.Styles = styles;
					if (edSvc.ShowDialog(editor) == DialogResult.OK)
					{
						if (context != null)
						{
							// A false result leaves the collection unchanged, though it is still
							// returned.
							if (context.OnComponentChanging())
							{
								GanttSheet.SetDesignTimeBarStyles(context.Instance, styles, editor.Styles);
								context.OnComponentChanged();
							}
						}
						else styles.Set(editor.Styles);
					}

					return styles;
				}
			}
			// Reached when there is no provider or no editor service.
			return null;
		}

		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		private ActivityBarStylesDialog editor;
	}   
}
