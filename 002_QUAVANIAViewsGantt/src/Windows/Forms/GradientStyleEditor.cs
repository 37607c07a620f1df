#region Using directives

using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

#endregion

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
  /// <summary>
  /// Represents a gradient style editor that can be associated with a property in the property window.
  /// </summary>
  internal class GradientStyleEditor : UITypeEditor
  {
    /// <summary>
    /// Gets the editor style.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle( System.ComponentModel.ITypeDescriptorContext context )
    {
      return UITypeEditorEditStyle.None;
    }

    /// <summary>
    /// Gets if the editor style supports the paint value method.
    /// </summary>
    public override bool GetPaintValueSupported( System.ComponentModel.ITypeDescriptorContext context )
    {
      return true;
    }

    /// <summary>
    /// Paints a representation of the property value in the property window.
    /// </summary>
    public override void PaintValue( PaintValueEventArgs e )
    {
      if ( e.Value != null )
      {
        ActivityBarStylesDialog.DialogBarFillStyle fillStyle = (ActivityBarStylesDialog.DialogBarFillStyle)e.Value;
        // Horizontal relief uses a horizontal gradient; every other fill style uses a vertical
        // one.
        LinearGradientMode lgm = fillStyle == ActivityBarStylesDialog.DialogBarFillStyle.HorizontalRelief ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
        Rectangle rect = e.Bounds;
        Rectangle gradRect = rect;
        if ( fillStyle == ActivityBarStylesDialog.DialogBarFillStyle.VerticalRelief )
        {
          // For vertical relief the gradient covers half the height and is tiled with mirroring,
          // so the preview runs dark, light, dark from top to bottom.
          gradRect.Height /= 2;
        }
        Brush brush = new LinearGradientBrush( gradRect, SystemColors.WindowText, SystemColors.Window, lgm );
        if ( fillStyle == ActivityBarStylesDialog.DialogBarFillStyle.VerticalRelief )
        {
          ((LinearGradientBrush)brush).WrapMode = WrapMode.TileFlipX;
        }
        try
        {
          System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
          // The rendering origin is set to the preview cell so the pattern starts at its corner.
          // The graphics state is saved first and restored afterwards, so the shared Graphics is
          // left unchanged.
          e.Graphics.RenderingOrigin = new Point( rect.X, rect.Y );
          e.Graphics.FillRectangle( brush, rect );
          e.Graphics.Restore( state );
        }
        finally
        {
          // The brush is disposed even if painting throws.
          brush.Dispose();
        }
      }
    }
  }
}
