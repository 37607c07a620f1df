using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;

using Infragistics.WebUI.WebControls;

namespace Infragistics.WebUI.UltraWebNavigator
{
	/// <summary>
	/// An image produced via HTML image tag that has height and width properties to control spacing.
	/// </summary>
	public class SpacerImage : SimpleImage
	{

		/// <summary>
		/// Creates a new instance of <see cref="SpacerImage"/>.
		/// </summary>
		public SpacerImage() : base()
		{
		}
				
		/// <summary>
		/// Constructor used to create spacer images with image directories resolved from a parent control.
		/// </summary>
		internal SpacerImage(IProvideImageDirectoryResolution imageUrlResolutionProvider ) : base( imageUrlResolutionProvider )
		{
		}
		
		/// <summary>
		/// Constructor which allows one to control whether <see cref="ViewState"/> tracking is enabled.
		/// </summary>
		internal SpacerImage(IProvideImageDirectoryResolution imageUrlResolutionProvider, bool isTrackingViewState) : base( imageUrlResolutionProvider, isTrackingViewState )
		{
		}
		
		// Uses a pixel value explicitly so the relevant Width is seen in the UI
		static private readonly Unit defaultWidth = Unit.Pixel( 25 );
				

				
		/// <summary>
		/// Gets or sets the width of the image.
		///</summary>
		[LocalizedDescription( "LD_XPSpacerWidth" )]
        [NotifyParentProperty(true)]
		[DefaultValue(typeof(Unit), "25px")] // An explicit unit size so the Width property appears in the UI
		public virtual Unit Width
		{
			get
			{
				// A missing entry and a wrong-typed entry are treated the same way, so the getter
				// never throws on a bad cast.
				object valueAsObject = ViewState[ "width" ];
				
				// If the value in the VS is missing (as happens when the property is removed
				// using the reset verb in the UI ( property grid or IDE Toolbox context menu ), we return the 
				// default value specified by the attribute above.

				if ( valueAsObject == null || !( valueAsObject is Unit ) )
					return defaultWidth;
				// Only a boxed Unit reaches this cast, because the check above filters everything
				// else.
				return ( Unit )valueAsObject; 
			}
			set
			{
				// The value goes into the image's ViewState, so once tracking has started a change
				// survives postback.
				ViewState[ "width" ] = value;
			}
		}


		/// <summary>
		/// Used in the control property serialization scheme to determine if the Width property needs to be serialized because of a change from the default.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeWidth()
		{
			// Unit equality compares both number and type. Unit.Pixel(25) equals the default, but
			// 25 points does not and is serialized.
			return this.Width != defaultWidth;
		}


		/// <summary>
		/// Used in the control property serialization scheme to determine if the <see cref="SimpleImage"/> needs to be serialized because of a change from the default.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool ShouldSerialize()
		{
			// The image must be persisted if either the base image state or the width differs from
			// its default.
			return base.ShouldSerialize() || this.ShouldSerializeWidth();
		}


		/// <summary>
		/// Used in the control property serialization scheme to determine if this image differs from an empty image.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool IsEmpty()
		{
			// An image that keeps the 25px default width can still count as empty. A width of
			// Unit.Empty differs from the default and so makes the image non-empty.
			return base.IsEmpty() && !this.ShouldSerializeWidth();
		}


		/// <summary>
		/// Used in the control property serialization scheme to reset the state of the Width property back to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Reset()
		{
			// The base reset runs first so that the width written next is not cleared by it.
			base.Reset();
					
			// This stores the default in ViewState rather than removing the entry. The getter
			// returns 25px either way, and ShouldSerializeWidth then reports false.
			this.Width = defaultWidth;
		}


		/// <summary>
		/// Called when properties are being rendered to the output stream.
		/// </summary>
		protected override void OnRenderAdditionalProperties(HtmlTextWriter writer)
		{
			// The base attributes are written first, and the width style is added to the same tag
			// after them.
			base.OnRenderAdditionalProperties (writer);

			// Unit.Empty emits no width style at all. Any other value is written in its own unit,
			// for example "25px".
			if ( !this.Width.IsEmpty )
				writer.AddStyleAttribute("width", this.Width.ToString());
		}
	}
}
