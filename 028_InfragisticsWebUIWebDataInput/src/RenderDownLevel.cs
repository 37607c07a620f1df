/*
 * Assembles a single input tag for the owning WebTextEdit from its password mode, client text,
 * tooltip, id, read-only, enabled and tab index settings.
 */
namespace Infragistics.WebUI.WebDataInput 
{
	using System.Web.UI;
	using Infragistics.WebUI.Shared;

	/// <summary>
	/// Renderer that is called when the UA does not support DHTML.
	/// </summary>
	internal class RenderDownLevel : Infragistics.WebUI.Shared.RendererBase
	{
		internal WebTextEdit	owner;

		internal RenderDownLevel ( WebTextEdit	owner )
		{
			this.owner     = owner;
		}

		public override void VisitObjects( HtmlTextWriter o )
		{
			wl ();

			iw( this.owner.PasswordMode ? @"<input type=""password""" : @"<input type=""text""" );

			string value = WebTextEdit.ToElementValue( this.owner.GetClientText() );

			if ( value.Length > 0 )
			{
				w( @" value=""" );
				w( value );
				w( @"""" );
			}

			value = this.owner.ToolTip;

			// With Section508Compliant set and no tooltip, the title falls back to the owner's
			// Text; for example, an empty ToolTip and a Text of "Name" give title="Name".
			if ( value.Length > 0 || this.owner.Section508Compliant )
            {
				if ( value.Length == 0 )
					value = this.owner.Text;

				w( @" title=""" );
				w( WebTextEdit.ToElementValue( value ) );
				w( @"""" );
            }

			w( @" id=""" );
			w( this.owner.htmlID );
			w( @""" name=""" );
			w( this.owner.htmlID );
			w( @"""" );

			if ( this.owner.ReadOnly )
				w( @" readonly" );

			if ( !this.owner.Enabled0 )
				w( @" disabled" );

			// A tab index of 0 adds no tabindex attribute.
			if ( this.owner.TabIndex != 0 )
			{
				w( @" tabindex=""" );
				w( this.owner.TabIndex.ToString() );
				w( @"""" );
			}

			wl ( ">" );
		} // VisitObjects
	} // RenderDownLevel
} // Infragistics.WebUI.WebDataInput
