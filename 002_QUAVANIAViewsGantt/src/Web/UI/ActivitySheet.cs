using System;
using System.ComponentModel;
using System.Web;
using System.Drawing;
using System.Collections;
using System.Web.UI;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Represents a sheet where each line displays an activity bar along the time and can have activity bars anchored to another one
	/// using constraint links.
	/// </summary>
	[
	Description("Displays a chart where each line displays an activity bar along the time. The component must be connected to an activity table."),
	Designer("QUAVANIA.Views.Gantt.Web.UI.Design.ActivitySheetDesigner"),
	ToolboxData("<{0}:ActivitySheet runat=server></{0}:ActivitySheet>")
	]
	public class ActivitySheet : GanttSheet
	{
		/// <summary>
		/// Forwards subscriptions straight to the inner Windows Forms control, which raises the
		/// event.
		/// </summary>
		[Category("Behavior"), Description ("Occurs when the activity sheet draws constraint links in owner draw mode.")]
		public event Windows.Forms.DrawConstraintLinkEventHandler DrawConstraintLink
		{
			add{ InnerControl.DrawConstraintLink += value; }
			remove{ InnerControl.DrawConstraintLink -= value; }
		}

		[Category("Behavior"), Description ("Occurs when the activity sheet does hit testing on constraint links in owner draw mode.")]
		public event Windows.Forms.HitTestConstraintLinkEventHandler HitTestConstraintLink
		{
			add{ InnerControl.HitTestConstraintLink += value; }
			remove{ InnerControl.HitTestConstraintLink -= value; }
		}

		/// <summary>
		/// Initializes a new instance of ActivitySheet class.
		/// </summary>
		public ActivitySheet(): base(new Windows.Forms.ActivitySheet())
		{
		}

		/// <summary>
		/// Gets a reference to the activity attached the specified row.
		/// </summary>
		/// <param name="rowIndex">The index of the row where to get the activity.</param>
		/// <returns>An IActivity instance.</returns>
		public IActivity GetActivityAt(int rowIndex)
		{
			return InnerControl.GetActivityAt(rowIndex);
		}

		/// <summary>
		/// Returns the bounds of the activity bar of an activity provided it belongs to the model.
		/// </summary>
		/// <param name="activity">The IActivity instance representing the activity to analyze.</param>
		/// <returns>A RectangleF instance representing the bounds of the activity bar relative to the upper-left corner of the chart area,
		/// or an empty rectangle if the activity doesn't belongs to the model or if its activity bar is not visible in the chart.</returns>
		public RectangleF GetActivityBarBounds(IActivity activity)
		{
			return InnerControl.GetActivityBarBounds(activity);
		}

		/// <summary>
		/// Returns the bounds of an activity provided it belongs to the model.
		/// </summary>
		/// <param name="activity">he IActivity instance representing the activity to analyze.</param>
		/// <returns>A RectangleF instance that represent the bound of the activity, or an empty rectangle if the activity doesn't belongs to the model.</returns>
		/// <remarks>This method calculates the union of activities (and symbols) bars for every style (see ActivityBarStyle class) applied to the activity.</remarks>
		public RectangleF GetActivityBounds(IActivity activity)
		{
			return InnerControl.GetActivityBounds(activity);
		}

		/// <summary>
		/// Returns the bounds of a constraint link.
		/// </summary>
		/// <param name="constraint">The IConstraint instance representing the constraint link to analyze.</param>
		/// <returns>A RectangleF instance that represents the bounds of the constraint link.</returns>
		public RectangleF GetConstraintBounds(IConstraint constraint)
		{
			return InnerControl.GetConstraintBounds(constraint);
		}

		/// <summary>
		/// Gets the row of the activity sheet with the specified activity.
		/// </summary>
		/// <param name="activity">The IActivity instance representing the activity owned by the row to get.</param>
		/// <returns>The row index of the row with the specified activity.</returns>
		public int GetRowIndex(IActivity activity)
		{
			return InnerControl.GetRowIndex(activity);
		}

		#region --------------------  Render methods  --------------------

		/// <summary>
		/// Writes the tooltip image map areas of the visible activity bars.
		/// </summary>
		/// <param name="writer">An <see cref="System.Web.UI.HtmlTextWriter"/> that represents the output stream to render HTML content on the client.</param>
		protected override void RenderImageMapAreas(HtmlTextWriter writer)
		{
			// Image map
			int rowCount = this.RowCount;
			Rectangle baseRect = this.TimeRectangle;
			// Walks rows from the first visible one and stops once a row begins below the chart
			// area, so only on-screen rows get map areas.
			for (int i = FirstVisibleRow; i < rowCount; i++)
			{
				Rectangle rowBounds = GetRowBounds(i);
				if (rowBounds.Y > baseRect.Bottom)
					break;

				IActivity activity = GetActivityAt(i);
				// Rows without an activity get no tooltip.
				if (activity == null) continue;
				if (EnableStyleToolTips)
				{
					// A Graphics object is needed to measure bar and symbol bounds; it is disposed
					// after each row.
					using (Graphics g = this.InnerControl.CreateGraphics())
					{
						ArrayList list = new ArrayList(InnerControl.InternalGetActivityBarStyles(activity));
						// Styles are reversed so areas for later styles come first in the map;
						// with overlapping areas the first listed usually wins in the browser.
						list.Reverse();
						foreach (Windows.Forms.ActivityBarStyle abs in list)
						{
							if (!abs.ShowToolTip)
								continue;

							// Bounds are rounded outward to whole pixels and clipped to the chart
							// area; anything fully clipped is skipped.
							Rectangle rect = Rectangle.Ceiling(abs.GetBarAndSymbolBounds(g, activity, InnerControl, rowBounds.Y));
							rect.Intersect(baseRect);
							if (rect.Width == 0 || rect.Height == 0)
								continue;

							string tt = InnerControl.GetStyleToolTip(activity, abs);
							// Empty tooltips produce no area.
							if (tt.Length == 0)
								continue;

							AddToolTipMapArea(writer, rect, tt, null);
						}
					}
				}
				else
				{
					// Without per-style tooltips a single area covers the whole activity bar.
					Rectangle rect = Rectangle.Ceiling(GetActivityBarBounds(activity));
					rect.Intersect(baseRect);
					if (rect.Width == 0 || rect.Height == 0)
						continue;

					string tt = InnerControl.GetActivityToolTip(activity);
					if (tt.Length == 0)
						continue;

					AddToolTipMapArea(writer, rect, tt, null);
				}
			}
		}

		#endregion

		#region --------------------  Browsable properties  --------------------

		/// <summary>
		/// Defers to the inner control so the color is persisted only when it differs from that
		/// control's default.
		/// </summary>
		private bool ShouldSerializeConstraintsColor()
		{
			return TypeDescriptor.GetProperties(InnerControl)["ConstraintsColor"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Indicates the style of constraint links  when there's no custom style to apply to them using SetConstraintStyle method.
		/// </summary>
		[
		Category("Appearance"),
		Description("The style of constraint links between activities."),
		DefaultValue(Windows.Forms.ConstraintLinkStyle.FinishToStart),
		ViewStateProperty
		]
		public Windows.Forms.ConstraintLinkStyle ConstraintLinkStyle
		{
			get{return InnerControl.ConstraintLinkStyle;}
			set{InnerControl.ConstraintLinkStyle = value;}
		}

		/// <summary>
		/// Gets or sets the color used to paint constraint links.
		/// </summary>
		[
		Category("Colors"),
		Description("The color of constraint links."),
		AmbientValue(typeof(Color), ""),
		ViewStateProperty
		]
		public Color ConstraintsColor
		{
			get{return InnerControl.ConstraintsColor;}
			set{InnerControl.ConstraintsColor = value;}
		}

		/// <summary>
		/// Indicates if the user will handle the painting of constraint links.
		/// </summary>
		[
		Category ("Behavior"),Description ("Indicates if the user will handle the painting of constraint links."),
		DefaultValue (false),
		ViewStateProperty
		]
		public bool ConstraintsOwnerDraw
		{
			get{return InnerControl.ConstraintsOwnerDraw;}
			set{InnerControl.ConstraintsOwnerDraw = value;}
		}
		#endregion

		/// <summary>
		/// Gets a reference to the inner Windows Form control.
		/// </summary>
		internal new Windows.Forms.ActivitySheet InnerControl
		{
			// The base inner control is always the Windows Forms ActivitySheet passed in the
			// constructor, so the cast holds.
			get{return (Windows.Forms.ActivitySheet)base.InnerControl;}
		}

	}
}
