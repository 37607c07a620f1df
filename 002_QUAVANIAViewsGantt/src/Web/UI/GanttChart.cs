/*
 * Exposes a Windows Forms Gantt chart as a web control, forwarding events, properties and row
 * operations to that inner chart or to its GanttTable and GanttSheet. Geometry queries turn
 * sheet-local rectangles into control coordinates by adding ScrollGanttSheet.Left to X and
 * GanttSheet.Top to Y. Row values round-trip through string IDs: GetIDFromValue produces them, and
 * GetValueFromID resolves them against activities first and groups second. RenderImageMapAreas
 * adds clickable areas with tooltips over visible rows, optionally wired to client-side script
 * functions named by the Client* properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;


using System.Web;
using System.Web.UI;

using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	[
	ToolboxData("<{0}:GanttChart runat=server></{0}:GanttChart>"),
	Description("Displays an activity-oriented Gantt Chart."),
	]
	public class GanttChart : HierarchyChart, IGanttRowController, IActivityRowController
	{
		/// <summary>
		/// Builds the inner Windows Forms chart and hands it to the base class; every member below
		/// reaches it through InnerControl.
		/// </summary>
		public GanttChart() : base(new Windows.Forms.GanttChart())
		{
		}

		[Description("Occurs when the activity sheet draws constraint links in owner draw mode."), Category("Behavior")]
		public event DrawConstraintLinkEventHandler DrawConstraintLink
		{
			// Handlers are attached directly to the inner chart's event, so they only fire in
			// owner draw mode as the inner chart raises them.
			add { InnerControl.DrawConstraintLink += value; }
			remove { InnerControl.DrawConstraintLink -= value; }
		}

		[Description("Occurs when the activity sheet does hit testing on constraint links in owner draw mode."), Category("Behavior")]
		public event HitTestConstraintLinkEventHandler HitTestConstraintLink
		{
			add { InnerControl.HitTestConstraintLink += value; }
			remove { InnerControl.HitTestConstraintLink -= value; }
		}

		internal Windows.Forms.GanttChart InnerControl
		{
			// The cast holds because the constructor always supplies a Windows.Forms.GanttChart.
			get { return (Windows.Forms.GanttChart) base.InnerControl; }
		}

		public void Collapse(IActivity activity)
		{
			InnerControl.GanttTable.CollapseRow(activity);
		}

		public void CollapseAll(IActivity activity)
		{
			InnerControl.CollapseAll(activity);
		}

		public void Expand(IActivity activity)
		{
			InnerControl.GanttTable.ExpandRow(activity);
		}

		public void ExpandAll(IActivity activity)
		{
			InnerControl.ExpandAll(activity);
		}

		/// <summary>
		/// Name of a client-side function; when non-empty, each activity area calls it with the
		/// activity's encoded ID and returns false, and when null or empty no click handler is
		/// written.
		/// </summary>
		public string ClientActivityClick
		{
			get;
			set;
		}

		public string ClientActivityDblClick
		{
			get;
			set;
		}

		/// <summary>
		/// Name of a client-side function called on constraint areas with the encoded IDs of the
		/// from and to activities.
		/// </summary>
		public string ClientConstraintDblClick
		{
			get;
			set;
		}

		[
		Category("Appearance"),
		DefaultValue(1),
		Description("The style of constraint links between activities."),
		ViewStateProperty
		]
		public ConstraintLinkStyle ConstraintLinkStyle
		{
			get {return InnerControl.ConstraintLinkStyle;}
			set {InnerControl.ConstraintLinkStyle = value;}
		}

		[
		Category("Colors"),
		AmbientValue(typeof(Color), ""),
		Description("The color of constraint links."),
		ViewStateProperty
		]
		public Color ConstraintsColor
		{
			get {return InnerControl.ConstraintsColor;}
			set {InnerControl.ConstraintsColor = value;}
		}

		/// <summary>
		/// Designer serialization defers to the inner chart's property descriptor, so the color is
		/// persisted only when the inner chart would persist it.
		/// </summary>
		private bool ShouldSerializeConstraintsColor()
		{
			return TypeDescriptor.GetProperties(InnerControl)["ConstraintsColor"].ShouldSerializeValue(InnerControl);
		}

		[
		Category("Appearance"),
		DefaultValue(1),
		Description("The width of constraint links."),
		ViewStateProperty
		]
		public float ConstraintsWidth
		{
			get {return InnerControl.ConstraintsWidth;}
			set {InnerControl.ConstraintsWidth = value;}
		}

		[
		Category("Behavior"),
		DefaultValue(false),
		Description("Indicates if the user will handle the painting of constraint links."),
		ViewStateProperty
		]
		public bool ConstraintsOwnerDraw
		{
			get {return InnerControl.ConstraintsOwnerDraw;}
			set {InnerControl.ConstraintsOwnerDraw = value;}
		}

		public IActivity GetActivityAt(int rowIndex)
		{
			return InnerControl.GetActivityAt(rowIndex);
		}

		public RectangleF GetActivityBarBounds(IActivity activity)
		{
			// Sheet bounds are relative to the sheet; for example a bar at X=40, Y=10 with
			// ScrollGanttSheet.Left=200 and GanttSheet.Top=30 is returned at X=240, Y=40.
			RectangleF bounds = InnerControl.GanttSheet.GetActivityBarBounds(activity);
			bounds.X += InnerControl.ScrollGanttSheet.Left;
			bounds.Y += InnerControl.GanttSheet.Top;
			return bounds;
		}

		public RectangleF GetActivityBounds(IActivity activity)
		{
			RectangleF bounds = InnerControl.GanttSheet.GetActivityBounds(activity);
			bounds.X += InnerControl.ScrollGanttSheet.Left;
			bounds.Y += InnerControl.GanttSheet.Top;
			return bounds;
		}

		public RectangleF GetConstraintBounds(IConstraint constraint)
		{
			RectangleF bounds = InnerControl.GanttSheet.GetConstraintBounds(constraint);
			bounds.X += InnerControl.ScrollGanttSheet.Left;
			bounds.Y += InnerControl.GanttSheet.Top;
			return bounds;
		}

		public IActivity GetCurrentActivity()
		{
			return InnerControl.GetCurrentActivity();
		}

		protected override string GetIDFromValue(object o)
		{
			// Activities map to their own ID; any other value is treated as a group and gets a
			// group ID.
			if (o is IActivity)
			{
				return (o as IActivity).ID;
			}
			else
			{
				return PropertyDescriptorUtil.GetGroupID(o);
			}
		}

		public int GetRowHeight(IActivity activity)
		{
			return InnerControl.GetRowHeight(activity);
		}

		public IActivity[] GetSelectedActivities()
		{
			return InnerControl.GetSelectedActivities();
		}

		protected override object GetValueFromID(string id)
		{
			// Without a model nothing can be resolved; otherwise an activity match wins and the
			// group lookup is only the fallback, returning null if neither matches.
			if (this.GanttModel == null) return null;
			object value;
			value = this.GanttModel.FindActivity(id);
			if (value != null) return value;
			value = InnerControl.GanttTable.TreeModelView.FindGroup(id);
			return value;
		}

		public void IndentActivity(IActivity activity)
		{
			InnerControl.IndentActivity(activity);
		}

		public bool IsExpanded(IActivity activity)
		{
			return InnerControl.GanttTable.IsRowExpanded(activity);
		}

		public bool IsRowVisible(IActivity activity)
		{
			return InnerControl.IsRowVisible(activity);
		}

		public void MoveActivityDown(IActivity activity)
		{
			InnerControl.MoveActivityDown(activity);
		}

		public void MoveActivityUp(IActivity activity)
		{
			InnerControl.MoveActivityUp(activity);
		}

		public int NewActivity(string id, string name, DateTimeInterval interval)
		{
			// A null name is passed on as an empty string.
			if (name == null) name = string.Empty;
			return InnerControl.NewActivity(id, name, interval);
		}

		public void OutdentActivity(IActivity activity)
		{
			InnerControl.OutdentActivity(activity);
		}

		protected override void RenderImageMapAreas(HtmlTextWriter writer)
		{
			base.RenderImageMapAreas(writer);

			// Rows are scanned from the first visible row and the loop stops at the first row
			// whose top lies below the time rectangle.
			int rows = this.RowCount;
			Rectangle timeRect = InnerControl.GanttSheet.TimeRectangle;
			for (int rowIndex = InnerControl.GanttSheet.FirstVisibleRow; rowIndex < rows; rowIndex++)
			{
				Rectangle rect = InnerControl.GanttSheet.GetRowBounds(rowIndex);
				if (rect.Y > timeRect.Bottom) break;
				IActivity activity = InnerControl.GanttSheet.GetActivityAt(rowIndex);
				if (activity != null)
				{
					// The ID is encoded for a quoted script string; with ClientActivityClick
					// "onAct" and ID A1 the click handler becomes "onAct('A1'); return false;".
					string id = HttpUtility.JavaScriptStringEncode(activity.ID);
					string ondblclick = (!string.IsNullOrEmpty(this.ClientActivityDblClick) ? string.Format("{0}('{1}'); return false;", this.ClientActivityDblClick, id) : string.Empty);
					string onclick = (!string.IsNullOrEmpty(this.ClientActivityClick) ? string.Format("{0}('{1}'); return false;", this.ClientActivityClick, id) : string.Empty);

					if (this.EnableStyleToolTips)
					{
						// A Graphics object is needed to measure bar and symbol bounds and is
						// disposed after the row's areas are written.
						using (Graphics g = InnerControl.CreateGraphics())
						{
							// The style list is copied and reversed, so the last style's area is
							// written first.
							ArrayList styles = new ArrayList(InnerControl.GanttSheet.InternalGetActivityBarStyles(activity));
							styles.Reverse();
							foreach (ActivityBarStyle style in styles)
							{
								if (style.ShowToolTip)
								{
									// Bounds are rounded up to whole pixels and clipped to the
									// time rectangle; styles clipped away entirely or with an
									// empty tooltip produce no area.
									Rectangle styleBounds = Rectangle.Ceiling(style.GetBarAndSymbolBounds(g, activity, InnerControl.GanttSheet, rect.Y));
									styleBounds.Intersect(timeRect);
									if (styleBounds.Width == 0 || styleBounds.Height == 0) continue;
									string tooltip = InnerControl.GanttSheet.GetStyleToolTip(activity, style);
									if (tooltip.Length == 0) continue;
									styleBounds.X += InnerControl.ScrollGanttSheet.Left;
									styleBounds.Y += InnerControl.GanttSheet.Top;
									this.AddToolTipMapArea(writer, styleBounds, tooltip, null, onclick, ondblclick);
								}
							}

							// Constraint areas are written only in style tooltip mode, one per
							// constraint in the activity's ToConstraints.
							foreach (IConstraint constraint in activity.ToConstraints)
							{
								PointF[] outline, arrowOutline;
								InnerControl.GanttSheet.GetConstraintLinkPath(g, constraint, out outline, out arrowOutline);
								// Outline points are shifted into control coordinates the same way
								// as bar bounds; a null outline is left null and passed on
								// unchanged.
								if (outline != null)
								{
									for (int i = 0; i < outline.Length; i++)
									{
										outline[i].X += InnerControl.ScrollGanttSheet.Left;
										outline[i].Y += InnerControl.GanttSheet.Top;
									}
								}
								if (arrowOutline != null)
								{
									for (int i = 0; i < arrowOutline.Length; i++)
									{
										arrowOutline[i].X += InnerControl.ScrollGanttSheet.Left;
										arrowOutline[i].Y += InnerControl.GanttSheet.Top;
									}
								}
								// The double-click handler gets the from and to activity IDs, each
								// encoded; with no ClientConstraintDblClick it is empty.
								string constraintOndblclick = (!string.IsNullOrEmpty(this.ClientConstraintDblClick) ? string.Format("{0}('{1}', '{2}'); return false;", this.ClientConstraintDblClick, HttpUtility.JavaScriptStringEncode(constraint.FromActivity.ID), HttpUtility.JavaScriptStringEncode(constraint.ToActivity.ID)) : string.Empty);
								string constraintTooltip = InnerControl.GanttSheet.GetConstraintToolTip(constraint);
								this.AddConstraintMapArea(writer, outline, arrowOutline, constraintTooltip, constraintOndblclick);
							}
						}
					}
					else
					{
						// Without style tooltips each activity gets a single area over its whole
						// bar with the activity tooltip, and no constraint areas are written.
						Rectangle barRect = Rectangle.Ceiling(InnerControl.GanttSheet.GetActivityBarBounds(activity));
						barRect.Intersect(timeRect);
						if (barRect.Width == 0 || barRect.Height == 0) continue;
						string tooltip = InnerControl.GanttSheet.GetActivityToolTip(activity);
						if (tooltip.Length == 0) continue;
						barRect.X += InnerControl.ScrollGanttSheet.Left;
						barRect.Y += InnerControl.GanttSheet.Top;
						this.AddToolTipMapArea(writer, barRect, tooltip, null, onclick, ondblclick);
					}
				}
			}
		}

		public void SetRowHeight(IActivity activity, int height)
		{
			InnerControl.SetRowHeight(activity, height);
		}



		/// <summary>
		/// Horizontal scroll bar visibility is read from and stored on the inner sheet.
		/// </summary>
		public QUAVANIA.Views.Windows.Forms.ScrollBarVisibility HScrollBar
		{
			get
			{
				return InnerControl.GanttSheet.HScrollBar;
			}

			set
			{
				InnerControl.GanttSheet.HScrollBar = value;
			}
		}

		/// <summary>
		/// Stored on the inner sheet, which supplies the text read by GetConstraintToolTip during
		/// rendering.
		/// </summary>
		public string ConstraintToolTip
		{
			get
			{
				return InnerControl.GanttSheet.ConstraintToolTip;
			}

			set
			{
				InnerControl.GanttSheet.ConstraintToolTip = value;
			}
		}


		/// <summary>
		/// The bar font is the inner sheet's Font, so setting it changes the font the whole sheet
		/// uses.
		/// </summary>
		public Font BarFont
		{
			get { return InnerControl.GanttSheet.Font;}
			set { InnerControl.GanttSheet.Font = value;}
		}
	}
}
