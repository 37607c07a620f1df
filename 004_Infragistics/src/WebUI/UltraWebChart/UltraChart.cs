/*
 * Exposes the chart's per-type appearance objects and its general visual settings as properties of
 * the web chart control that the designer and page markup can persist, and implements part of the
 * IChartComponent contract. Each chart-type property reads and writes one fixed slot of the shared
 * chartTypeAppearance array. Axis, Tooltips and the background settings go to their own fields or
 * to borderLayer instead. Setters replace a null value with a new default appearance built with
 * this control, call SetComponent on the stored object, then call Invalidate at layer level.
 * Invalidate stores the requested level and, unless initialization is under way or the level is
 * image or adornment only, marks chartCore dirty. The paired ShouldSerializeX and ResetX methods
 * follow the component-model naming convention that decides whether X is persisted and how the
 * designer resets it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Serialization;
using Infragistics.UltraChart.Shared.Settings;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Core;

namespace Infragistics.WebUI.UltraWebChart
{
	#region UltraChart Class
	public partial class UltraChart
	{
		/// <summary>
		/// Slot 22 of chartTypeAppearance holds the spline-area appearance, and the getter casts
		/// it, so the slot must hold that type or the cast throws InvalidCastException. Every
		/// chart-type property in this file repeats this get, set, ShouldSerialize and Reset shape,
		/// each with its own slot index.
		/// </summary>
		[LocalizedDescription("SplineAreaChartAppearance")]
		[LocalizedCategory("Web_SR_1")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SplineAreaChartAppearance SplineAreaChart
		{
			get
			{
				return (SplineAreaChartAppearance)chartTypeAppearance[22];
			}
			set
			{
				// A null assignment never empties the slot; it installs a fresh default instance,
				// which is how ResetSplineAreaChart restores defaults.
				if (value == null)
				{
					value = new SplineAreaChartAppearance(this);
				}
				chartTypeAppearance[22] = value;
				// SetComponent binds the stored appearance to this control, so an instance built
				// elsewhere reports to this chart; the Invalidate call that follows marks the
				// chart for rebuilding.
				chartTypeAppearance[22].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// Delegates to the appearance itself, so the property is persisted only when that object
		/// reports a difference from its defaults.
		/// </summary>
		protected bool ShouldSerializeSplineAreaChart()
		{
			return SplineAreaChart.ShouldSerialize();
		}

		/// <summary>
		/// Routes through the setter with null, so the reset gets the new default instance, the
		/// SetComponent call and the invalidation in one step.
		/// </summary>
		public void ResetSplineAreaChart()
		{
			SplineAreaChart = null;
		}

		/// <summary>
		/// Radar uses slot 19; get and set must keep using the same index, or the getter's cast
		/// would meet another appearance type.
		/// </summary>
		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("SR_2003")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RadarChartAppearance RadarChart
		{
			get
			{
				return (RadarChartAppearance)chartTypeAppearance[19];
			}
			set
			{
				if (value == null)
				{
					value = new RadarChartAppearance(this);
				}
				chartTypeAppearance[19] = value;
				chartTypeAppearance[19].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeRadarChart()
		{
			return RadarChart.ShouldSerialize();
		}

		public void ResetRadarChart()
		{
			RadarChart = null;
		}

		[LocalizedDescription("Web_SR_18")]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PieChartAppearance PieChart3D
		{
			get
			{
				return (PieChartAppearance)chartTypeAppearance[4];
			}
			set
			{
				if (value == null)
				{
					value = new PieChartAppearance(this);
				}
				chartTypeAppearance[4] = value;
				chartTypeAppearance[4].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializePieChart3D()
		{
			return PieChart3D.ShouldSerialize();
		}

		public void ResetPieChart3D()
		{
			PieChart3D = null;
		}

		/// <summary>
		/// Slot indices do not follow declaration order: column uses 0, bar 1, area 2, pie 4,
		/// bubble 5, heat map 7, bar 3D 8, column 3D 9, candle 14.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("Web_SR_19_0")]
		public BarChartAppearance BarChart
		{
			get
			{
				return (BarChartAppearance)chartTypeAppearance[1];
			}
			set
			{
				if (value == null)
				{
					value = new BarChartAppearance(this);
				}
				chartTypeAppearance[1] = value;
				chartTypeAppearance[1].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeBarChart()
		{
			return BarChart.ShouldSerialize();
		}

		public void ResetBarChart()
		{
			BarChart = null;
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("Web_SR_20")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarChart3DAppearance BarChart3D
		{
			get
			{
				return (BarChart3DAppearance)chartTypeAppearance[8];
			}
			set
			{
				if (value == null)
				{
					value = new BarChart3DAppearance(this);
				}
				chartTypeAppearance[8] = value;
				chartTypeAppearance[8].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeBarChart3D()
		{
			return BarChart3D.ShouldSerialize();
		}

		public void ResetBarChart3D()
		{
			BarChart3D = null;
		}

		[LocalizedDescription("Web_SR_21")]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ColumnChartAppearance ColumnChart
		{
			get
			{
				return (ColumnChartAppearance)chartTypeAppearance[0];
			}
			set
			{
				if (value == null)
				{
					value = new ColumnChartAppearance(this);
				}
				chartTypeAppearance[0] = value;
				chartTypeAppearance[0].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeColumnChart()
		{
			return ColumnChart.ShouldSerialize();
		}

		public void ResetColumnChart()
		{
			ColumnChart = null;
		}

		/// <summary>
		/// GanttChart has no setter, so it can't be replaced by assignment; it changes only through
		/// its own members or through ResetGanttChart.
		/// </summary>
		[LocalizedDescription("Web_SR_1040")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public GanttChartAppearance GanttChart
		{
			get
			{
				return (GanttChartAppearance)chartTypeAppearance[27];
			}
		}

		protected bool ShouldSerializeGanttChart()
		{
			return GanttChart.ShouldSerialize();
		}

		/// <summary>
		/// With no setter to route through, the reset writes slot 27 directly with a new instance
		/// built with this control; unlike the other resets, no SetComponent or Invalidate call
		/// follows here.
		/// </summary>
		public void ResetGanttChart()
		{
			chartTypeAppearance[27] = new GanttChartAppearance(this);
		}

		[LocalizedDescription("Web_SR_22")]
		[LocalizedCategory("Web_SR_1")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ColumnChart3DAppearance ColumnChart3D
		{
			get
			{
				return (ColumnChart3DAppearance)chartTypeAppearance[9];
			}
			set
			{
				if (value == null)
				{
					value = new ColumnChart3DAppearance(this);
				}
				chartTypeAppearance[9] = value;
				chartTypeAppearance[9].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeColumnChart3D()
		{
			return ColumnChart3D.ShouldSerialize();
		}

		public void ResetColumnChart3D()
		{
			ColumnChart3D = null;
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("Web_SR_23")]
		public AreaChartAppearance AreaChart
		{
			get
			{
				return (AreaChartAppearance)chartTypeAppearance[2];
			}
			set
			{
				if (value == null)
				{
					value = new AreaChartAppearance(this);
				}
				chartTypeAppearance[2] = value;
				chartTypeAppearance[2].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeAreaChart()
		{
			return AreaChart.ShouldSerialize();
		}

		public void ResetAreaChart()
		{
			AreaChart = null;
		}

		/// <summary>
		/// Axis is backed by its own gridAppearance field, not the shared array, and is marked
		/// Visible for designer serialization with its own converter and editor, where the
		/// chart-type properties use Content and the expandable converter.
		/// </summary>
		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("Web_SR_24")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TypeConverter(typeof(ChartTypeAppearance.ChartTypeAppearanceConverter))]
		[Editor("Infragistics.UltraChart.Resources.Editor.GridEditor, Pelvalio.WebUI.UltraChart.v10.3.Design, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ChartGridAppearance Axis
		{
			get
			{
				return gridAppearance;
			}
			set
			{
				if (value == null)
				{
					value = new ChartGridAppearance(this);
				}
				gridAppearance = value;
				gridAppearance.SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeAxis()
		{
			return gridAppearance.ShouldSerialize();
		}

		/// <summary>
		/// Unlike the chart-type resets, this resets the existing gridAppearance in place through
		/// its Reset method instead of assigning null, so the same object stays attached and no
		/// invalidation is requested here.
		/// </summary>
		public void ResetAxis()
		{
			Axis.Reset();
		}

		[LocalizedDescription("Web_SR_25")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public HeatMapChartAppearance HeatMapChart
		{
			get
			{
				return (HeatMapChartAppearance)chartTypeAppearance[7];
			}
			set
			{
				if (value == null)
				{
					value = new HeatMapChartAppearance(this);
				}
				chartTypeAppearance[7] = value;
				chartTypeAppearance[7].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeHeatMapChart()
		{
			return HeatMapChart.ShouldSerialize();
		}

		public void ResetHeatMapChart()
		{
			HeatMapChart = null;
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("Web_SR_26")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public BubbleChartAppearance BubbleChart
		{
			get
			{
				return (BubbleChartAppearance)chartTypeAppearance[5];
			}
			set
			{
				if (value == null)
				{
					value = new BubbleChartAppearance(this);
				}
				chartTypeAppearance[5] = value;
				chartTypeAppearance[5].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeBubbleChart()
		{
			return BubbleChart.ShouldSerialize();
		}

		public void ResetBubbleChart()
		{
			BubbleChart = null;
		}

		/// <summary>
		/// Back color lives on borderLayer rather than in a field of this class, so reads return
		/// whatever that layer currently holds.
		/// </summary>
		[LocalizedDescription("Win_SR_6")]
		[LocalizedCategory("Web_SR_1")]
		public override Color BackColor
		{
			get
			{
				return borderLayer.GetBackgroundColor();
			}
			set
			{
				borderLayer.SetBackgroundColor(value);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// Compares against DefaultConstants.D_TitleLayerBackgroundColor, the same value
		/// ResetBackColor assigns, so a reset color is not persisted.
		/// </summary>
		protected bool ShouldSerializeBackColor()
		{
			return BackColor != DefaultConstants.D_TitleLayerBackgroundColor;
		}

		public void ResetBackColor()
		{
			BackColor = DefaultConstants.D_TitleLayerBackgroundColor;
		}

		/// <summary>
		/// The cross-hair color and flag are plain fields whose setters call no Invalidate, so
		/// changing them does not by itself mark chartCore dirty.
		/// </summary>
		[LocalizedDescription("SR_45")]
		[LocalizedCategory("Web_SR_1")]
		public Color CrossHairColor
		{
			get
			{
				return crosshairColor;
			}
			set
			{
				crosshairColor = value;
			}
		}

		/// <summary>
		/// Blue acts as the default: the reset assigns it and any other color is persisted.
		/// </summary>
		protected bool ShouldSerializeCrossHairColor()
		{
			return !crosshairColor.Equals(Color.Blue);
		}

		public void ResetCrossHairColor()
		{
			crosshairColor = Color.Blue;
		}

		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("Web_SR_46")]
		public bool EnableCrossHair
		{
			get
			{
				return crosshair;
			}
			set
			{
				crosshair = value;
			}
		}

		/// <summary>
		/// The flag defaults to false, so it is persisted only when it is true.
		/// </summary>
		protected bool ShouldSerializeEnableCrossHair()
		{
			return crosshair;
		}

		public void ResetEnableCrossHair()
		{
			crosshair = false;
		}

		[DefaultValue("")]
		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("Web_SR_28")]
		[Editor("System.Windows.Forms.Design.FileNameEditor, System.Design", typeof(UITypeEditor))]
		public string BackgroundImageFileName
		{
			get
			{
				return backgroundImageFilename;
			}
			set
			{
				// Null and whitespace-only names count as blank, so "  " takes the else branch,
				// while " bg.png " is stored trimmed as "bg.png" and loaded from that path.
				if (value != null && value.Trim().Length > 0)
				{
					backgroundImageFilename = value.Trim();
					try
					{
						// The bitmap is loaded from the path at assignment time, so a file the
						// Bitmap constructor can't load makes this setter throw.
						Bitmap image = new Bitmap(backgroundImageFilename);
						borderLayer.SetBackgroundImage(image);
					}
					catch (ArgumentException ex)
					{
						// Only an ArgumentException whose TargetSite is declared on Bitmap becomes
						// an InvalidOperationException with the localized Web_SR_148 message; the
						// original exception is not attached as the inner exception.
						if (ex.TargetSite != null && ex.TargetSite.DeclaringType == typeof(Bitmap))
						{
							throw new InvalidOperationException(SR.GetString("Web_SR_148"));
						}
						// Any other ArgumentException, such as one raised inside
						// SetBackgroundImage, is rethrown with its stack trace intact.
						throw;
					}
				}
				else
				{
					// Blank input becomes the empty string, not null, and clears the layer's
					// image.
					backgroundImageFilename = "";
					borderLayer.SetBackgroundImage(null);
				}
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// Returns true for any non-null name, including the empty string the setter stores for
		/// blank input; only a null field, as ResetBackgroundImageFileName leaves it, skips
		/// persistence.
		/// </summary>
		protected bool ShouldSerializeBackgroundImageFileName()
		{
			return backgroundImageFilename != null;
		}

		public void ResetBackgroundImageFileName()
		{
			backgroundImageFilename = null;
		}

		[LocalizedDescription("Web_SR_29")]
		[LocalizedCategory("Web_SR_1")]
		public ImageFitStyle BackgroundImageStyle
		{
			get
			{
				return borderLayer.BackgroundImageStyle;
			}
			set
			{
				borderLayer.BackgroundImageStyle = value;
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// StretchedFit is the default: the reset assigns it back and also invalidates, while this
		/// check only compares.
		/// </summary>
		protected bool ShouldSerializeBackgroundImageStyle()
		{
			return borderLayer.BackgroundImageStyle != ImageFitStyle.StretchedFit;
		}

		public void ResetBackgroundImageStyle()
		{
			borderLayer.BackgroundImageStyle = ImageFitStyle.StretchedFit;
			((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
		}

		/// <summary>
		/// Tooltips follows the same null-to-default, SetComponent and Invalidate pattern as the
		/// chart-type properties but uses its own tooltipAppearance field.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("Web_SR_30")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("Web_SR_1")]
		public WebTooltipAppearance Tooltips
		{
			get
			{
				return tooltipAppearance;
			}
			set
			{
				if (value == null)
				{
					value = new WebTooltipAppearance(this);
				}
				tooltipAppearance = value;
				tooltipAppearance.SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeTooltips()
		{
			return tooltipAppearance.ShouldSerialize();
		}

		public void ResetTooltips()
		{
			Tooltips = null;
		}

		[LocalizedDescription("Web_SR_31")]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CandleChartAppearance CandleChart
		{
			get
			{
				return (CandleChartAppearance)chartTypeAppearance[14];
			}
			set
			{
				if (value == null)
				{
					value = new CandleChartAppearance(this);
				}
				chartTypeAppearance[14] = value;
				chartTypeAppearance[14].SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		protected bool ShouldSerializeCandleChart()
		{
			return CandleChart.ShouldSerialize();
		}

		public void ResetCandleChart()
		{
			CandleChart = null;
		}

		/// <summary>
		/// Forwards to chartCore and changes no state of this class.
		/// </summary>
		void IChartComponent.ResetDemoData()
		{
			chartCore.ResetDemoData();
		}

		/// <summary>
		/// Both property accessors pass the name and this control as the root to DVS and return its
		/// result unchanged, so resolving the name and any failure come from that call.
		/// </summary>
		object IChartComponent.GetProperty(string propName)
		{
			return DVS.DigAndGetProperty(propName, this);
		}

		object IChartComponent.SetProperty(string propName, object newValue)
		{
			return DVS.DigAndSetProperty(propName, this, newValue);
		}

		/// <summary>
		/// Does nothing in this class; the setters in this file signal changes through Invalidate
		/// instead.
		/// </summary>
		void IChartComponent.OnAppearanceChanged()
		{
		}

		/// <summary>
		/// Stores the requested cache level and decides whether chartCore must rebuild.
		/// </summary>
		void IChartComponent.Invalidate(CacheLevel cacheLevel)
		{
			// While _ChartInitilizing is true the call is dropped entirely, so even the cacheLevel
			// field keeps its old value.
			if (_ChartInitilizing)
			{
				return;
			}
			this.cacheLevel = cacheLevel;
			// ImageLevelCache and AdornmentLayerCache stop after the level is stored, without
			// setting Dirty. Every other level falls through and marks chartCore dirty, including
			// LayerLevelCache, which every Invalidate call in this file passes.
			switch (cacheLevel)
			{
				case CacheLevel.ImageLevelCache:
				case CacheLevel.AdornmentLayerCache:
					return;
			}
			chartCore.Dirty = true;
		}

		/// <summary>
		/// Returns the result of getChartType on each read rather than a stored value.
		/// </summary>
		ChartType IChartComponent.ChartType
		{
			get
			{
				return getChartType();
			}
		}
	}
	#endregion //UltraChart Class
}
