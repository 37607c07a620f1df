/*
 * Keeps a list of constraints that outside code can only read, and turns it into text. The list
 * changes only through two internal hooks. Every ToString overload ends in the format-and-provider
 * version. That version reads letters in the format to choose IDs or names, and the from side, the
 * to side or both. It joins the entries with the current UI culture's list separator, and ID
 * output can carry a type and lag suffix.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;




namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Represents a collection of constraints that cannot be modified.
	/// </summary>
	internal class BaseReadOnlyConstraintCollection : ReadOnlyCollectionBase, IFormattable
	{
    #region Constructors

    /// <summary>
    /// This constructor is protected because there would be no way to alter the contents
    /// of the collection otherwise.
    /// </summary>
    protected internal BaseReadOnlyConstraintCollection() : base()
    {
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Used internally.
    /// </summary>
    internal void OnConstraintAdded(IConstraint constraint)
    {
      // Adding and removing go through these hooks only, so the list mirrors whatever constraint
      // changes the caller reports.
      InnerList.Add(constraint);
    }

    /// <summary>
    /// Used internally.
    /// </summary>
    internal void OnConstraintRemoved(IConstraint constraint)
    {
      InnerList.Remove(constraint);
    }

    /// <summary>
    /// Returns a string representing the constraints in this collection, separated by the culture's ListSeparator.
    /// </summary>
    public override string ToString()
    {
      return ToString((string)null, null);
    }

    #endregion Public Methods

    #region IFormattable Implementation

    public string ToString(IFormatProvider formatProvider)
    {
      return ToString(null, formatProvider);
    }

    public string ToString(string format)
    {
      return ToString(format, null);
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
      // A null format turns on all three flags; otherwise the letters i, f and t, in either case,
      // each turn on their flag. For example, "f" gives from-activity names only, and "IF" gives
      // from-activity IDs with a suffix.
      bool showid = format == null || format.IndexOfAny(new char[] { 'i', 'I' }) != -1;
      bool from = format == null || format.IndexOfAny(new char[] { 'f', 'F' }) != -1;
      bool to = format == null || format.IndexOfAny(new char[] { 't', 'T' }) != -1;

      StringBuilder sb = new StringBuilder();
      bool first = true;

      string listsep = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;

      foreach (IConstraint constraint in this)
      {
        if (!first)
        {
          sb.Append(listsep);
        }
        else
        {
          first = false;
        }

        string str;
        // Only one side is shown when exactly one of from and to is set; all other mixes fall to
        // the else branch.
        if (from && !to)
        {
          str = showid ? constraint.FromActivity.ID : constraint.FromActivity.Name;
          if (showid)
          {
            str = AddTypeLag(constraint, str);
          }
        }
        else if (!from & to)
        {
          str = showid ? constraint.ToActivity.ID : constraint.ToActivity.Name;
          if (showid)
          {
            str = AddTypeLag(constraint, str);
          }
        }
        else
        {
          // With a null format this prints "fromID -> toID", because every flag is on.
          str = showid ?
            constraint.FromActivity.ID + " -> " + constraint.ToActivity.ID :
            constraint.FromActivity.ToString() + " -> " + constraint.ToActivity.ToString();
        }

        sb.Append(str);
      }

      return sb.ToString();
    }

    #endregion IFormattable Implementation

    #region Other Methods

    private static string AddTypeLag(IConstraint constraint, string str)
    {
      // An ES constraint with zero lag gets no suffix. Any other type, or a SchedulingConstraint
      // with nonzero lag, gets the type code. An ES constraint with lag 2 becomes ID + "ES+" +
      // LagToString().
      bool display = constraint.Type != ConstraintType.ES;

      if (!display)
      {
        SchedulingConstraint scst = constraint as SchedulingConstraint;
        if (scst != null)
        {
          display = scst.Lag != 0;
        }
      }

      if (display)
      {
        switch (constraint.Type)
        {
          case ConstraintType.SS:
            str += "SS";
            break;

          case ConstraintType.SE:
            str += "SE";
            break;

          case ConstraintType.ES:
            str += "ES";
            break;

          case ConstraintType.EE:
            str += "EE";
            break;
        }

        SchedulingConstraint sconstraint = constraint as SchedulingConstraint;
        if (sconstraint != null)
        {
          if (sconstraint.Lag != 0)
          {
            // The sign comes from comparing Lag with zero, and LagToString's output is placed
            // after it.
            str += sconstraint.Lag > 0 ? "+" : "-";
            str += sconstraint.LagToString();
          }
        }
      }

      return str;
    }

    #endregion Other Methods
  }
}
