namespace QUAVANIA.Views.Gantt.Windows.Forms {
  using System;
  using System.Drawing;

  using QUAVANIA.Views.Gantt.Data;

  /// <remarks>Provides event data on <see cref="ActivitySheet.ConstraintLink"/> events. The 
  /// annotated location is per-constraint, however, the existing event arguments are recycled 
  /// by the sheet, (rather than creating a wide range of event argument objects) wherever possible.
  /// </remarks>
  public class ConstraintLinkEventArgs : EventArgs {
    /// <summary>
    /// Only the sheet creates these; one instance is reused through Initialize and Clean across
    /// many constraints.
    /// </summary>
    internal ConstraintLinkEventArgs() {
    }

    internal PointF[] _arrow;
    internal IConstraint _constraint;
    internal PointF[] _points;
    internal ActivitySheet _sheet;

    /// <summary>
    /// Drops the references to the sheet and the constraint between uses. The point arrays are
    /// replaced on the next Initialize.
    /// </summary>
    internal virtual void Clean() {
      this._sheet = null;
      this._constraint = null;
    }

    /// <summary>
    /// The sheet is required. Constraint and points are stored as given.
    /// </summary>
    internal void Initialize(ActivitySheet sheet, IConstraint constraint, PointF[] points, PointF[] arrow) {
      if (sheet == null) {
        throw new ArgumentNullException("sheet");
      }
      this._sheet = sheet;
      this._constraint = constraint;
      this._points = points;
      this._arrow = arrow;
    }

    public ActivitySheet ActivitySheet {
      get {
        return this._sheet;
      }
    }

    /// <summary>Gets the constraint being annotated.
    /// </summary>
    public IConstraint Constraint {
      get {
        return this._constraint;
      }
    }

    /// <summary>Gets a collection of points representing the constraint edge. The elements in
    /// the array are in unspecified order. Design your handler to assume any arbitrary ordering
    /// of the points.
    /// </summary>
    public System.Drawing.PointF[] Points {
      // A copy is returned so handlers cannot alter the sheet's own point array.
      get {
        return (PointF[])this._points.Clone();
      }
    }
  }
}
