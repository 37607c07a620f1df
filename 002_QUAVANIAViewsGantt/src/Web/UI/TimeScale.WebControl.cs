using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web.UI;

using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
using QUAVANIA.Views.Web.UI;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Defines a time scale with several rows, drawn like a table header.
	/// </summary>
	[Designer("QUAVANIA.Views.Gantt.Web.UI.Design.TimeScaleDesigner")]
	[ToolboxData("<{0}:TimeScale runat=server></{0}:TimeScale>")]
	[Description("Displays a time scale with several rows.")]
	[DefaultProperty("RowPolicy")]
	public class TimeScale : TimeControl
	{
		private bool _enableTimeScaleRowViewState;

		/// <summary>
		/// Initializes a new instance of the <see cref="TimeScale"/> class. 
		/// </summary>
		public TimeScale() : 
				base(new QUAVANIA.Views.Gantt.Windows.Forms.TimeScale())
		{
			// Rows are kept in view state by default; FilterViewStateProperties drops them only
			// when this flag is cleared.
			_enableTimeScaleRowViewState = true;

			// The inner Windows Forms control draws into an image for the page, so it is set to
			// the compatible text rendering path before any drawing happens.
			InnerControl.UseCompatibleTextRendering = true;
			// Both inner events are re-raised with this web control as the sender, so page code
			// never sees the inner control.
			InnerControl.RowsChanged += new EventHandler(RowsHasChanged);
			InnerControl.AdjustRows += new EventHandler(RowsAdjusted);
		}

		/// <summary>
		/// Adds any sub-objects to the collection of control sub-objects.
		/// </summary>
		/// <param name="obj">The sub-object parsed.</param>
		protected override void AddParsedSubObject(object obj)
		{
			// A row declared as markup inside the tag goes into the Rows collection rather than
			// the child control tree. Anything else falls through to the base parser.
			if(obj is QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRow)
			{
				Rows.Add(obj as QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRow);
				return;
			}
			base.AddParsedSubObject(obj);
		}

		/// <summary>
		/// Occurs when the rows of the time scale must be recomputed.
		/// </summary>
		[Description("Occurs when the rows of the time scale must be recomputed."), Category("Behavior")]
		public event EventHandler AdjustRows;

		/// <summary>
		/// Occurs when the rows of the time scale have changed.  
		/// </summary>
		[Description("Occurs when the rows of the time scale have changed."), Category("Property Changed")]
		public event EventHandler RowsChanged;

		/// <summary>
		/// Releases all resources used by this Control.
		/// </summary>
		public override void Dispose()
		{
			// Removing a freshly created delegate still works, because delegate equality compares
			// target and method. Without these lines the inner control would keep this instance
			// alive through its handlers.
			InnerControl.RowsChanged -= new EventHandler(RowsHasChanged);
			InnerControl.AdjustRows -= new EventHandler(RowsAdjusted);
			base.Dispose();
		}

		/// <summary>
		/// Filters view state properties
		/// </summary>
		/// <param name="properties">Properties names</param>
		protected override void FilterViewStateProperties(IDictionary properties)
		{
			base.FilterViewStateProperties(properties);
			// When row view state is off, the rows must be rebuilt on every request, for example
			// by the page or by the Computed policy, because they are not restored after a
			// postback.
			if(!this.EnableRowViewState)
			{
 				properties.Remove("Rows");
			}
		}

		/// <summary>
		/// Processes a postback data from a hit by the user.
		/// </summary>
		/// <param name="e">A <see cref="System.Web.UI.ImageClickEventArgs"/> containing the event data.</param>
		protected override void OnClick(ImageClickEventArgs e)
		{
			// The click point is in image pixels, so the inner control can hit-test it directly.
			// The inner control runs first, so base click handlers see any state it changed.
			InnerControl.OnImageClick(new System.Drawing.Point(e.X, e.Y));
			base.OnClick (e);
		}

		private void RowsAdjusted(object sender, EventArgs e)
		{
			if(AdjustRows != null)
			{
				AdjustRows(this, e);
			}
		}

		private void RowsHasChanged(object sender, EventArgs e)
		{
			// At design time, rows that still sit in the designer container after a change are
			// removed from it. This keeps stale rows from being serialized as separate components.
			if(Site != null && Site.DesignMode)
			{
				foreach(QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRow row in Rows)
				{
					if(row.Site != null)
					{
						row.Site.Container.Remove(row);
					}
				}
			}
			if(RowsChanged != null)
			{
				RowsChanged(this, e);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control automatically adjusts
		/// its height to the font height.
		/// </summary>
		[DefaultValue(true), Category("Behavior"), ViewStateProperty(), Description("Indicates whether the control automatically adjusts its height to the font height.")]
		public bool AutoSize 
		{
			get { return InnerControl.AutoSize; }
			set { InnerControl.AutoSize = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether the ViewState is enabled for <see cref="Rows"/>.
		/// </summary>
		[DefaultValue(true), Category("Behavior"), Description("Whether the control automatically saves its rows for use in round-trips.")]
		public bool EnableRowViewState 
		{
			get { return _enableTimeScaleRowViewState; }
			set { _enableTimeScaleRowViewState = value; }
		}

		/// <summary>
		/// Gets or sets the appearance of the objects drawn by the controls.
		/// </summary>
		[DefaultValue(FlatStyle.System), Category("Appearance"), ViewStateProperty(), Description("The drawing mode for separators.")]
		public FlatStyle FlatStyle 
		{
			get { return (QUAVANIA.Views.Web.UI.FlatStyle)InnerControl.FlatStyle; }
			set { InnerControl.FlatStyle = (System.Windows.Forms.FlatStyle)value; }
		}

		/// <summary>
		/// Gets or sets the culture info to use when formatting the dates.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.IFormatProvider FormatInfo
		{
			get { return InnerControl.FormatInfo; }
			set { InnerControl.FormatInfo = value; }
		}

		internal QUAVANIA.Views.Gantt.Windows.Forms.TimeScale InnerControl 
		{
			get { return (QUAVANIA.Views.Gantt.Windows.Forms.TimeScale)base.InnerControl; }
		}

		/// <summary>
		/// Whether to enable event handling in the internal control.
		/// </summary>
		protected override bool IsInteractive 
		{
			// Events are handled only while the control is enabled, so a disabled header ignores
			// clicks on postback.
			get { return Enabled; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the separators should be drawn.
		/// </summary>
		[DefaultValue(true), Category("Appearance"), Description("Indicates whether the separators should be drawn."), ViewStateProperty()]
		public bool PaintTicks 
		{
			get { return InnerControl.PaintTicks; }
			set { InnerControl.PaintTicks = value; }
		}

		/// <summary>
		/// Gets or sets the policy used to handle the time scale <see cref="Rows"/>.
		/// </summary>
		[RefreshProperties(RefreshProperties.All), DefaultValue(TimeScaleRowPolicy.Computed), Category("Appearance"), Description("The policy used to handle the time scale rows."), ViewStateProperty()]
		public TimeScaleRowPolicy RowPolicy 
		{
			get { return InnerControl.RowPolicy; }
			set { InnerControl.RowPolicy = value; }
		}
	
		/// <summary>
		/// Rows are persisted only under the Manual policy. With any other policy they are
		/// regenerated, so saving them would only duplicate derived data.
		/// </summary>
		internal bool ShouldSerializeRows()
		{
			return RowPolicy == TimeScaleRowPolicy.Manual;
		}

		/// <summary>
		/// Gets the collection of rows of the time scale.
		/// </summary>
		[MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance"), Description("The collection of rows of the time scale."), PersistenceMode(PersistenceMode.InnerProperty), ViewStateProperty(typeof(QUAVANIA.Views.Internal.HtmlTextCollectionConverter), typeof(string)), Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRowCollectionEditor), typeof(UITypeEditor)), ReadOnly(true)]
		public QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRowCollection Rows 
		{
			get { return InnerControl.Rows; }
		}

		/// <summary>
		/// Gets or sets the color of the ticks.
		/// </summary>
		[AmbientValue(typeof(Color), ""), Category("Colors"), Description("The color of the ticks."), ViewStateProperty()]
		public Color TickColor 
		{
			get { return InnerControl.TickColor; }
			set { InnerControl.TickColor = value; }
		}
 
		/// <summary>
		/// Serialization of the tick color is left to the inner control's own descriptor, so the
		/// default or ambient color is not written into the markup.
		/// </summary>
		private bool ShouldSerializeTickColor()
		{
			return TypeDescriptor.GetProperties(this.InnerControl)["TickColor"].ShouldSerializeValue(InnerControl);
		}
	}
}
