/*
 * Creates a cell editor from an assembly loaded by name at run time rather than referenced.
 * Subclasses supply the short and fully qualified assembly names and the type name; GetEditor
 * loads, instantiates and initializes the control once and caches it.
 */
namespace Infragistics.Web.UI.GridControls
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.ComponentModel.Design;

	using Infragistics.Web.UI.Framework;
	using Infragistics.Web.UI.ListControls;

    public abstract class ExternalEditorProvider : EditorProviderBase
	{
		/// <summary>
		/// Stays null after a failed attempt, so the next GetEditor call tries the whole load
		/// again.
		/// </summary>
		private WebControl _editor;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract string AssemblyName
		{
			get;
		}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract string QualifiedAssemblyName
		{
			get;
		}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract string TypeName
		{
			get;
		}

		/// <summary>
		/// Returns the actual editor control type.
		/// </summary>
		/// <returns></returns>
		public override WebControl GetEditor()
		{
			if (_editor == null)
			{
				System.Reflection.Assembly asm = null;

				try
				{
					asm = System.Reflection.Assembly.Load(this.AssemblyName);
				}
				catch (System.IO.FileNotFoundException)
				{
				}

				// The qualified name is tried only when the short name wasn't found; other load
				// errors propagate to the caller.
				if (asm == null)
				{
					try
					{
						asm = System.Reflection.Assembly.Load(this.QualifiedAssemblyName);
					}
					catch (System.IO.FileNotFoundException)
					{
					}
				}

				if (asm != null)
				{
					try
					{
						Type t = asm.GetType(this.TypeName);
						if (t != null) 
						{
							_editor = System.Activator.CreateInstance(t) as WebControl;
						}

						// A type that isn't a WebControl leaves this null; if InitializeEditor
						// throws, the editor is still cached and returned.
						if (_editor != null)
						{
							this.InitializeEditor();
						}
					}
					catch (Exception)
					{
						//catch all exceptions
					}
				}

			}

			return _editor;
		}

	}
}
