#region Using directives

using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

#endregion

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
  /// <summary>
  /// Represents a HatchStyleEditor that can be associated with a property in the property window.
  /// </summary>
  internal class HatchStyleEditor : UITypeEditor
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
        HatchStyle fillStyle = (HatchStyle)e.Value;
        Rectangle rect = e.Bounds;
        Brush brush = new HatchBrush( fillStyle, SystemColors.WindowText, SystemColors.Window );
        try
        {
          System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
          // The hatch pattern is anchored to the preview cell's corner, so every preview shows the
          // same pattern phase. The state is restored so the caller's Graphics is left unchanged.
          e.Graphics.RenderingOrigin = new Point( rect.X, rect.Y );
          e.Graphics.FillRectangle( brush, rect );
          e.Graphics.Restore( state );
        }
        finally
        {
          brush.Dispose();
        }
      }
    }
  }
}
