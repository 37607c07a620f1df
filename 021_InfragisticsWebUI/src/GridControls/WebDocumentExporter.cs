using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using Infragistics.Web.UI.Framework;
using UltraLicenseAttribute = Infragistics.WebUI.Shared.UltraLicenseAttribute;
using UltraLicenseProvider = Infragistics.WebUI.Shared.UltraLicenseProvider;

namespace Infragistics.Web.UI.GridControls
{
	[ToolboxData("<{0}:WebDocumentExporter runat=\"server\"></{0}:WebDocumentExporter>")]
	[Designer("Infragistics.Web.UI.Design.BaseExporterDesigner,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
	[ToolboxBitmap(typeof(WebDocumentExporter), "Export.WebDocumentExporter.bmp")]
	[UltraLicenseAttribute("WebDocumentExporter")]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	public class WebDocumentExporter : BaseExporter
	{
		private WebDataGrid				grid;
		private WebHierarchicalDataGrid hGrid;
		private Infragistics.Documents.Report.Section.ISection section = null;
		private Infragistics.Documents.Report.PageMargins		pageMargins = null;
		private Infragistics.Documents.Report.PageSize		targetPaperSize = null;

		private Font _customFont;

		#region Properties

		/// <summary>
		/// Gets or sets the orientation of the output document
		/// </summary>
		/// <value>The target paper orientation.</value>
		/// <remarks>This setting has effect only the DataExportMode is either <seealso cref="Infragistics.Web.UI.GridControls.DataExportMode.CurrentPage"/> or <seealso cref="Infragistics.Web.UI.GridControls.DataExportMode.AllDataInCurrentView"/>.
		/// If the DataExportMode is <seealso cref="Infragistics.Web.UI.GridControls.DataExportMode.AllDataInDataSource"/> the widest gird is used to determine the other pages orientation.</remarks>
		[DefaultValue(Infragistics.Documents.Report.PageOrientation.Vertical)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_TargetPaperOrientation")]
		[LocalizedCategory("LC_Appearance")]
		public Infragistics.Documents.Report.PageOrientation TargetPaperOrientation
		{
			get
			{
				if ( ViewState[ "TargetPaperOrientation" ] != null )
					return (Infragistics.Documents.Report.PageOrientation)ViewState[ "TargetPaperOrientation" ];

				return Infragistics.Documents.Report.PageOrientation.Vertical;
			}
			set
			{
				ViewState[ "TargetPaperOrientation" ] = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the output document paper.
		/// </summary>
		/// <value>A <seealso cref="Infragistics.Documents.Report.PageSize"/> value that specifies the size of the display area. This has a <seealso cref="Infragistics.Documents.Report.PageSize.Letter"/> default value.</value>
		/// <remarks>This setting has effect only the DataExportMode is either <seealso cref="Infragistics.Web.UI.GridControls.DataExportMode.CurrentPage"/> or <seealso cref="Infragistics.Web.UI.GridControls.DataExportMode.AllDataInCurrentView"/>.
		/// If the DataExportMode is <seealso cref="Infragistics.Web.UI.GridControls.DataExportMode.AllDataInDataSource"/> the widest gird is used to determine the other pages paper size.
		/// The paper size doesn't consider the settings of the <seealso cref="Infragistics.Web.UI.GridControls.WebDocumentExporter.Margins"/> property.</remarks>
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_TargetPaperSize")]
		[LocalizedCategory("LC_Appearance")]
		public Infragistics.Documents.Report.PageSize TargetPaperSize
		{
			get
			{
				if (targetPaperSize != null)
					return targetPaperSize;

				return Infragistics.Documents.Report.PageSizes.Letter;
			}
			set
			{
				targetPaperSize = value;
			}
		}
		
		/// <summary>
		/// Paper size in the chosen orientation with the margins added, e.g. a 612x792 vertical
		/// page with 36-point side margins yields a 684-point width.
		/// </summary>
		internal Infragistics.Documents.Report.PageSize TargetPaperSizeResolved
		{
			get
			{
				float width, height;
				Infragistics.Documents.Report.PageSize pageSize = TargetPaperSize;

				if (TargetPaperOrientation == Infragistics.Documents.Report.PageOrientation.Vertical)
				{
					width = pageSize.Width;
					height = pageSize.Height;
				}
				else
				{
					width = pageSize.Height;
					height = pageSize.Width;
				}

				// Margins are added here because the target paper size is defined without them.
				width += Margins.Left + Margins.Right;
				height += Margins.Top + Margins.Bottom;

				return new Infragistics.Documents.Report.PageSize(width, height);
			}
		}
		
		[NotifyParentProperty(true)]
		[DefaultValue(FileFormat.PDF)]
		[LocalizedCategory("LC_Behaviour")]
		[LocalizedDescription("LD_P_Format")]
		public FileFormat Format
		{
			get
			{
				if ( ViewState[ "Format" ] != null )
					return (FileFormat)ViewState[ "Format" ];

				return FileFormat.PDF;
			}
			set
			{
				ViewState[ "Format" ] = value;
			}
		}


		protected override string MimeType
		{
			get
			{
				switch (Format)
				{
					case FileFormat.PDF:
						return "application/pdf";
					case FileFormat.XPS:
						return "application/vnd.ms-xpsdocument";
				}

				return null;
			}
		}

		protected override string DownloadExtension
		{
			get
			{
				switch (Format)
				{
					case FileFormat.PDF:
						return "pdf";
					case FileFormat.XPS:
						return "xps";
				}

				return string.Empty;
			}
		}
		
		[DefaultValue(null)]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_P_CustomFont")]
		public System.Drawing.Font CustomFont
		{
			get
			{
				return this._customFont;
			}
			set
			{
				this._customFont = value;
			}
		}

		#endregion

		#region Public methods

		#region WebDataGrid versions

		/// <summary>
		/// Exports the specified <see cref="WebDataGrid"/> object to a specified report.
		/// </summary>
		/// <param name="grid">The <see cref="WebDataGrid"/> object, to be exported.</param>
		/// <param name="report">The <see cref="Infragistics.Documents.Report.Report"/> object, where the <see cref="WebDataGrid"/> will be exported.</param>
		public virtual void Export(WebDataGrid grid, Infragistics.Documents.Report.Report report)
		{
			Infragistics.Documents.Report.Section.ISection fSection = report.AddSection();

			this.Export(grid, report, fSection);
		}

		/// <summary>
		/// Exports the specified <see cref="WebDataGrid"/> object to a specified report within a specified section.
		/// </summary>
		/// <param name="grid">The <see cref="WebDataGrid"/> object, to be exported.</param>
		/// <param name="report">The <see cref="Infragistics.Documents.Report.Report"/> object, where the <see cref="WebDataGrid"/> will be exported.</param>
		/// <param name="section">The <see cref="Infragistics.Documents.Report.Section.ISection"/> object, where the <see cref="WebDataGrid"/> will be exported.</param>
		public virtual void Export(WebDataGrid grid, Infragistics.Documents.Report.Report report, Infragistics.Documents.Report.Section.ISection section)
		{
			// Orientation is set before the Exporting event so handlers see the configured
			// section.
			if ( section != null )
				section.PageOrientation = this.TargetPaperOrientation;

			DocumentExportingEventArgs args = new DocumentExportingEventArgs(report);
			this.OnExporting(args);

			// A cancelled export returns before any grid is rendered, so no Exported event fires
			// and nothing is downloaded.
			if (args.Cancel)
				return;

			//Export grid
			section = this.ConfigureFlatSection(grid, report, section);
			
			this.OnExported(new DocumentExportedEventArgs(report));

			// In ReturnFile mode the report is left to the caller; otherwise it is published to
			// memory and sent as a download.
			if (this.ExportMode != Infragistics.Web.UI.GridControls.ExportMode.ReturnFile)
			{
				MemoryStream ms = new MemoryStream();
				section.Parent.Publish(ms, this.GetReportFileFormat(this.Format));

				this.DownloadDocument(ms.ToArray());
			}
		}

		#endregion

		#region WebHierarchicalDataGrid versions

		/// <summary>
		/// Exports a <see cref="WebHierarchicalDataGrid"/> object to a specified report.
		/// </summary>
		/// <param name="grid">The <see cref="WebHierarchicalDataGrid"/> object, to be exported.</param>
		/// <param name="report">The <see cref="Infragistics.Documents.Report.Report"/> object, where the <see cref="WebHierarchicalDataGrid"/> will be exported.</param>
		public virtual void Export(WebHierarchicalDataGrid grid, Infragistics.Documents.Report.Report report)
		{
			Infragistics.Documents.Report.Section.ISection fSection = report.AddSection();

			this.Export(grid, report, fSection);
		}

		/// <summary>
		/// Exports a <see cref="WebHierarchicalDataGrid"/> object to a specified report within a specified section.
		/// </summary>
		/// <param name="grid">The <see cref="WebHierarchicalDataGrid"/> object, to be exported.</param>
		/// <param name="report">The <see cref="Infragistics.Documents.Report.Report"/> object, where the <see cref="WebHierarchicalDataGrid"/> will be exported.</param>
		/// <param name="section">The <see cref="Infragistics.Documents.Report.Section.ISection"/> object, where the <see cref="WebHierarchicalDataGrid"/> will be exported.</param>
		public virtual void Export(WebHierarchicalDataGrid grid, Infragistics.Documents.Report.Report report, Infragistics.Documents.Report.Section.ISection section)
		{
			if ( section != null )
				section.PageOrientation = this.TargetPaperOrientation;

			DocumentExportingEventArgs args = new DocumentExportingEventArgs(report);
			this.OnExporting(args);

			if (args.Cancel)
				return;

			//Export grid
			section = this.ConfigureHierarchicalSection(grid, report, section);
			
			this.OnExported(new DocumentExportedEventArgs(report));

			if (this.ExportMode != Infragistics.Web.UI.GridControls.ExportMode.ReturnFile)
			{
				MemoryStream ms = new MemoryStream();
				section.Parent.Publish(ms, this.GetReportFileFormat(this.Format));

				this.DownloadDocument(ms.ToArray());
			}
		}

		#endregion

		#region Report versions

		/// <summary>
		/// Exports a <see cref="WebDataGrid"/> or a <see cref="WebHierarchicalDataGrid"/> to a specified report.
		/// </summary>
		/// <param name="report">The <see cref="Infragistics.Documents.Report.Report"/> object, where the <see cref="WebDataGrid"/> or the <see cref="WebHierarchicalDataGrid"/> will be exported.</param>
		/// <param name="grids">The <see cref="WebDataGrid"/> or <see cref="WebHierarchicalDataGrid"/> objects, to be exported.</param>
		public virtual void Export(Infragistics.Documents.Report.Report report, params WebControl[] grids)
		{
			Infragistics.Documents.Report.Section.ISection fSection = report.AddSection();

			this.Export(report, fSection, grids);
		}

		/// <summary>
		/// Exports a <see cref="WebDataGrid"/> or a <see cref="WebHierarchicalDataGrid"/> to a specified report and a specified section.
		/// </summary>
		/// <param name="report">The <see cref="Infragistics.Documents.Report.Report"/> object, where the <see cref="WebDataGrid"/> or the <see cref="WebHierarchicalDataGrid"/> will be exported.</param>
		/// <param name="section">The <see cref="Infragistics.Documents.Report.Section.ISection"/> object, where the <see cref="WebDataGrid"/> or the <see cref="WebHierarchicalDataGrid"/> will be exported.</param>
		/// <param name="grids">The <see cref="WebDataGrid"/> or <see cref="WebHierarchicalDataGrid"/> objects, to be exported.</param>
		public virtual void Export(Infragistics.Documents.Report.Report report, Infragistics.Documents.Report.Section.ISection section, params WebControl[] grids)
		{
			if ( section != null )
				section.PageOrientation = this.TargetPaperOrientation;

			DocumentExportingEventArgs args = new DocumentExportingEventArgs(report);
			this.OnExporting(args);

			if (args.Cancel)
				return;

			//Export grids
			foreach (WebControl grid in grids)
			{
				if (grid is WebDataGrid)
				{
					section = this.ConfigureFlatSection(grid as WebDataGrid, report, section);
				}
				if (grid is WebHierarchicalDataGrid)
				{
					section = this.ConfigureHierarchicalSection(grid as WebHierarchicalDataGrid, report, section);
				}
			}

			this.OnExported(new DocumentExportedEventArgs(report));

			// With an empty grid list, section is only the one passed in, so a null section would
			// fail at publish.
			if (this.ExportMode != Infragistics.Web.UI.GridControls.ExportMode.ReturnFile)
			{
				MemoryStream ms = new MemoryStream();
				section.Parent.Publish(ms, this.GetReportFileFormat(this.Format));

				this.DownloadDocument(ms.ToArray());
			}
		}
		#endregion

		#region BaseExporter methods

		/// <summary>
		/// Exports a <see cref="WebDataGrid"/> or a <see cref="WebHierarchicalDataGrid"/>.
		/// </summary>
		/// <param name="grids">The <see cref="WebDataGrid"/> or the <see cref="WebHierarchicalDataGrid"/> objects, to be exported.</param>
		/// <remarks>This method is still available for backwards compatibility and is supported only when the WebDocumentExporter is
		/// used alone (no more than two grids, no <see cref="Infragistics.Web.UI.LayoutControls.WebAsyncRefreshPanel"/>). To export several
		/// grids in a document use the Export method, taking a Report object as a parameter.</remarks>
		public override void Export(params WebControl[] grids)
		{
			Infragistics.Documents.Report.Report report = new Infragistics.Documents.Report.Report();
			Infragistics.Documents.Report.Section.ISection fSection = report.AddSection();

			Export(report, fSection, grids);
		}

		/// <summary>
		/// Exports the specified <see cref="WebDataGrid"/> object.
		/// </summary>
		/// <remarks>This method is still available for backwards compatibility and is supported only when the WebDocumentExporter is
		/// used alone (no more than two grids, no <see cref="Infragistics.Web.UI.LayoutControls.WebAsyncRefreshPanel"/>). To export several
		/// grids in a document use the Export method, taking a Report object as a parameter.</remarks>
		public override void Export(WebDataGrid grid)
		{
			Infragistics.Documents.Report.Report report = new Infragistics.Documents.Report.Report();
			Infragistics.Documents.Report.Section.ISection fSection = report.AddSection();

			this.Export(grid, report, fSection);
		}

		/// <summary>
		/// Exports a <see cref="WebHierarchicalDataGrid"/> object.
		/// </summary>
		/// <remarks>This method is still available for backwards compatibility and is supported only when the WebDocumentExporter is
		/// used alone (no more than two grids, no <see cref="Infragistics.Web.UI.LayoutControls.WebAsyncRefreshPanel"/>). To export several
		/// grids in a document use the Export method, taking a Report object as a parameter.</remarks>
		public override void Export(WebHierarchicalDataGrid grid)
		{
			Infragistics.Documents.Report.Report report = new Infragistics.Documents.Report.Report();
			Infragistics.Documents.Report.Section.ISection fSection = report.AddSection();

			this.Export(grid, report, fSection);
		}

		#endregion

		#endregion

		#region Public extend points

		#region Private members
		private Infragistics.Documents.Report.FileFormat GetReportFileFormat(FileFormat format)
		{
			switch (format)
			{
				case FileFormat.PDF:
					return Infragistics.Documents.Report.FileFormat.PDF;
				case FileFormat.XPS:
					return Infragistics.Documents.Report.FileFormat.XPS;
			}

			// Any format other than XPS publishes as PDF.
			return Infragistics.Documents.Report.FileFormat.PDF;
		}

		private Infragistics.Documents.Report.Section.ISection ConfigureFlatSection(WebDataGrid grid, Infragistics.Documents.Report.Report report, Infragistics.Documents.Report.Section.ISection fSection)
		{
			Infragistics.Documents.Report.Section.ISection returnSction = fSection;

			if (returnSction == null)
				returnSction = report.AddSection();

			this.grid		= grid;
			this.section	= returnSction;

			bool shouldEnableVirtualScrolling	= false;
			bool shouldEnablePaging				= false;

			VirtualScrolling virtualScrolling = this.grid.Behaviors.GetBehavior<VirtualScrolling>();
			Paging paging = this.grid.Behaviors.GetBehavior<Paging>();
					
			// Must run before rendering so paging and virtual scrolling do not limit the exported
			// rows; RestoreBinding re-enables them afterwards.
			this.RebindToAllData(ref shouldEnableVirtualScrolling, ref shouldEnablePaging, virtualScrolling, paging);

			RowSelectors rowSelectors = null;
			if (this.grid.Behaviors != null && this.grid.Behaviors.RowSelectors != null)
			{
				rowSelectors = this.grid.Behaviors.RowSelectors;
			}

			//Page size
			this.section.PageSize = this.PageStyling(grid.Columns, rowSelectors);

			Infragistics.Documents.StyleSheet styleSheet = null;
			if ( this.EnableStylesExport )
			{
				styleSheet = new Infragistics.Documents.StyleSheet();
				styleSheet.LinkedClasses.AddStyles(this.LoadLinkedStyles(grid.RunBot));
				styleSheet.PageClasses.AddStyles(this.LoadPageStyles());
			}

			Infragistics.Documents.ReportRenderer reportRenderer = new Infragistics.Documents.ReportRenderer(this, grid, this.section, styleSheet);

			reportRenderer.Render();

			// Only behaviors this exporter disabled are re-enabled, leaving ones that were already
			// off untouched.
			RestoreBinding(shouldEnableVirtualScrolling, shouldEnablePaging, virtualScrolling, paging);

			return returnSction;
		}

		private static void RestoreBinding(bool shouldEnableVirtualScrolling, bool shouldEnablePaging, VirtualScrolling virtualScrolling, Paging paging)
		{
			if (shouldEnableVirtualScrolling)
			{
				virtualScrolling.Enabled = true;
			}

			if (shouldEnablePaging)
			{
				paging.Enabled = true;
			}
		}

		/// <summary>
		/// Only AllDataInDataSource turns behaviors off; the flags record which ones so they can be
		/// restored.
		/// </summary>
		private void RebindToAllData(ref bool shouldEnableVirtualScrolling, ref bool shouldEnablePaging, VirtualScrolling virtualScrolling, Paging paging)
		{
			if (this.DataExportMode == DataExportMode.AllDataInDataSource)
			{
				if (virtualScrolling != null && virtualScrolling.Enabled)
				{
					virtualScrolling.Enabled = false;
					shouldEnableVirtualScrolling = true;
				}

				if (paging != null && paging.Enabled)
				{
					paging.Enabled = false;
					shouldEnablePaging = true;
				}
			}
		}

		private Infragistics.Documents.Report.PageSize PageStyling(GridFieldCollection columns, RowSelectors rowSelectors)
		{
			this.section.PageMargins.Left		= (float)this.Margins.Left;
			this.section.PageMargins.Right		= (float)this.Margins.Right;
			this.section.PageMargins.Top		= (float)this.Margins.Top;
			this.section.PageMargins.Bottom		= (float)this.Margins.Bottom;
			
			return this.CalculateIdealPageSize(columns, rowSelectors);
		}

		private Infragistics.Documents.Report.Section.ISection ConfigureHierarchicalSection(WebHierarchicalDataGrid grid, Infragistics.Documents.Report.Report report, Infragistics.Documents.Report.Section.ISection hSection)
		{
			Infragistics.Documents.Report.Section.ISection returnSction = hSection;

			if ( returnSction == null )
				returnSction = report.AddSection();

			this.hGrid		= grid;
			this.section	= returnSction;

			bool shouldEnableVirtualScrolling = false;
			bool shouldEnablePaging = false;

			VirtualScrolling virtualScrolling = this.hGrid.Behaviors.GetBehavior<VirtualScrolling>();
			Paging paging = this.hGrid.Behaviors.GetBehavior<Paging>();

			//Export all data
			this.RebindToAllData(ref shouldEnableVirtualScrolling, ref shouldEnablePaging, virtualScrolling, paging);

			if (this.DataExportMode == Infragistics.Web.UI.GridControls.DataExportMode.AllDataInDataSource)
			{
				// Rebinding after disabling behaviors lets all rows load before every level is
				// expanded for export.
				if (shouldEnablePaging || shouldEnableVirtualScrolling)
					grid.RefreshBehaviors();

				grid.ExpandAll();
			}

			RowSelectors rowSelectors = null;
			if (this.hGrid.Behaviors != null && this.hGrid.Behaviors.RowSelectors != null)
			{
				rowSelectors = this.hGrid.Behaviors.RowSelectors;
			}

			//Page size
			this.section.PageSize = this.CalculatePageSize(grid, null, null, rowSelectors);

			Infragistics.Documents.StyleSheet styleSheet = null;
			if (this.EnableStylesExport)
			{
				styleSheet = new Infragistics.Documents.StyleSheet();
				styleSheet.LinkedClasses.AddStyles(this.LoadLinkedStyles(grid.RunBot));
				styleSheet.PageClasses.AddStyles(this.LoadPageStyles());
			}

			Infragistics.Documents.ReportRenderer reportRenderer = new Infragistics.Documents.ReportRenderer(this, grid, this.section, styleSheet);

			reportRenderer.Render();

			RestoreBinding(shouldEnableVirtualScrolling, shouldEnablePaging, virtualScrolling, paging);

			return returnSction;
		}

		/// <summary>
		/// Walks the band tree and keeps the widest page size found; each call also reapplies the
		/// section margins.
		/// </summary>
		private Infragistics.Documents.Report.PageSize CalculatePageSize(IBand band, Infragistics.Documents.Report.PageSize sectionSize, Infragistics.Documents.Report.PageSize currentSize, RowSelectors selectors)
		{
			currentSize = this.PageStyling(band.Columns, selectors);
			if (currentSize != null)
			{
				if (sectionSize == null || sectionSize.Width < currentSize.Width)
				{
					sectionSize = currentSize;
				}
			}

			//We must calculate the biggest width between the current band and its subbands
			foreach (Band subBand in band.Bands)
			{
				currentSize = this.PageStyling(subBand.Columns, selectors);
				if (currentSize != null)
				{
					if (sectionSize == null || sectionSize.Width < currentSize.Width)
					{
						sectionSize = currentSize;
					}
				}
				// Recursing with the running maximum lets deeper bands widen the result further.
				sectionSize = this.CalculatePageSize(subBand, sectionSize, currentSize,selectors);
			}

			return sectionSize;
		}

		/// <summary>
		/// Hidden and template columns are ignored; an empty or all-hidden collection counts as all
		/// relative.
		/// </summary>
		private bool HasAllRelativeWidthColumns(GridFieldCollection Columns)
		{
			foreach (GridField field in Columns)
			{
				if (field.Hidden)
					continue;
				if (field is TemplateDataField)
					continue;

				if (field.Width.Type == UnitType.Pixel)
				{
					return false;
				}
			}

			return true;
		}

		private Infragistics.Documents.Report.PageSize CalculateIdealPageSize(GridFieldCollection Columns, RowSelectors rowSelectors)
		{
			float width = this.CalculateBandExtent(Columns, rowSelectors);

			Infragistics.Documents.Report.PageSize actualPageSize = this.TargetPaperSizeResolved;

			// With no pixel widths the total width means nothing, so the paper size is used
			// unchanged.
			if (this.HasAllRelativeWidthColumns(Columns))
				return actualPageSize;

			float widthInPoints = Documents.Utils.Converter.PixelsToPoints(width);

			widthInPoints += this.Margins.Left + this.Margins.Right;
			if (widthInPoints <= actualPageSize.Width)
			{
				return actualPageSize;
			}

			// Height scales with width to keep the page proportions, e.g. 1000 points over a
			// 612-point page gives a ratio of about 1.63 and a height of about 1294 for 792.
			float scaleRatioY = widthInPoints / actualPageSize.Width;
			return new Infragistics.Documents.Report.PageSize(widthInPoints, actualPageSize.Height * scaleRatioY);
		}


		private float CalculateBandExtent(GridFieldCollection Columns, RowSelectors rowSelectors)
		{
			float width = 0f;
			foreach (GridField field in Columns)
			{
				if (field.Hidden || field is TemplateDataField)
					continue;

				if (field.Width.Type == UnitType.Pixel)
				{
					// Only pixel widths count; the cast drops any fraction per column before
					// summing.
					width += (int)field.Width.Value;
				}
			}

			if (rowSelectors != null)
			{
				// Fixed pixel allowance added for the row selector column when that behavior
				// exists.
				width += 22f;
			}

			return width;
		}
		#endregion

		#region Public properties
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_P_Margins")]
		public Infragistics.Documents.Report.PageMargins Margins
		{
			get
			{
				if ( this.pageMargins != null )
					return this.pageMargins;
					
				// When no margins are set, the Narrow preset is used.
				return Infragistics.Documents.Report.PageMargins.Narrow;
			}
			set
			{
				this.pageMargins = value;
			}
		}

		#endregion

		#region Public events

		[LocalizedDescription("LD_E_Exporting")]
		[LocalizedCategory("LC_Behavior")]
		public event EventHandler<DocumentExportingEventArgs> Exporting;
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_Exported")]
		public event EventHandler<DocumentExportedEventArgs> Exported;

		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_CellExported")]
		public event EventHandler<DocumentCellExportedEventArgs> CellExported;
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_CellExporting")]
		public event EventHandler<DocumentCellExportingEventArgs> CellExporting;

		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_RowExporting")]
		public event EventHandler<DocumentRowExportingEventArgs> RowExporting;
		[LocalizedDescription("LD_DocumentExporter_E_RowExported")]
		[LocalizedCategory("LC_Behavior")]
		public event EventHandler<DocumentRowExportedEventArgs> RowExported;

		#endregion

		#region Extender methods

		public virtual bool OnExporting( DocumentExportingEventArgs e )
		{
			if ( this.Exporting != null )
				Exporting( this, e );

			// The return value is true when no handler cancelled the operation.
			return !e.Cancel;
		}

		public virtual void OnExported( DocumentExportedEventArgs e )
		{
			if ( this.Exported != null )
				Exported( this, e );
		}

		public virtual bool OnCellExporting( DocumentCellExportingEventArgs e )
		{
			if ( this.CellExporting != null )
				CellExporting( this, e );

			return !e.Cancel;
		}

		public virtual void OnCellExported( DocumentCellExportedEventArgs e )
		{
			if ( this.CellExported != null )
				CellExported( this, e );
		}

		public virtual void OnRowExported( DocumentRowExportedEventArgs e )
		{
			if ( this.RowExported != null )
				RowExported( this, e );
		}

		public virtual bool OnRowExporting( DocumentRowExportingEventArgs e )
		{
			if ( this.RowExporting != null )
				RowExporting( this, e );

			return !e.Cancel;
		}
		#endregion

		#endregion
	}
}
