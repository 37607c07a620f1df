using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace QUAVANIA.Views.Windows.Forms.Printing
{
	/// <summary>
	/// A PrintDocument that prints a header and a footer on every page and hands the area
	/// between them (ClientPrintingArea) to OnPrintPageContent, counting pages up to Pages.
	/// </summary>
	public class ExtendedPrintDocument : PrintDocument
	{
		private Header _header = new Header();
		private Footer _footer = new Footer();
		private string _author;
		private string _file;
		private DateTime _printingDate = DateTime.Now;
		private int _pageIndex;
		private int _pages = 1;
		private bool _overThenDown = true;
		private bool _mustPrintFrame;
		private RectangleF _clientPrintingArea;
		private RectangleF _frameSize;

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Header Header
		{
			get { return _header; }
			set { _header = value; }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Footer Footer
		{
			get { return _footer; }
			set { _footer = value; }
		}

		[DefaultValue(null)]
		public string Author
		{
			get { return _author; }
			set { _author = value; }
		}

		[DefaultValue(null)]
		public string File
		{
			get { return _file; }
			set { _file = value; }
		}

		[Browsable(false)]
		public DateTime PrintingDate
		{
			get { return _printingDate; }
		}

		/// <summary>
		/// The index of the page being printed, from 0.
		/// </summary>
		[Browsable(false)]
		public int PageIndex
		{
			get { return _pageIndex; }
		}

		[Browsable(false)]
		public int Pages
		{
			get { return _pages; }
		}

		/// <summary>
		/// True when pages are numbered across the bands first, then down.
		/// </summary>
		[DefaultValue(true)]
		public bool IsOverThenDownOrder
		{
			get { return _overThenDown; }
			set { _overThenDown = value; }
		}

		[DefaultValue(false)]
		public bool MustPrintFrame
		{
			get { return _mustPrintFrame; }
			set { _mustPrintFrame = value; }
		}

		/// <summary>
		/// The page area between the header and the footer, inside the margins.
		/// </summary>
		[Browsable(false)]
		public RectangleF ClientPrintingArea
		{
			get { return _clientPrintingArea; }
		}

		/// <summary>
		/// The frame drawn around the content when MustPrintFrame is set; the content may make it
		/// smaller than ClientPrintingArea.
		/// </summary>
		[Browsable(false)]
		public RectangleF FrameSize
		{
			get { return _frameSize; }
			set { _frameSize = value; }
		}

		protected void SetPages(int pages)
		{
			_pages = Math.Max(1, pages);
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			_pageIndex = 0;
			_printingDate = DateTime.Now;
			base.OnBeginPrint(e);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			RectangleF bounds = e.MarginBounds;
			float headerHeight = _header != null ? _header.Height : 0;
			float footerHeight = _footer != null ? _footer.Height : 0;
			if (_header != null)
				_header.Print(e.Graphics, new RectangleF(bounds.X, bounds.Y, bounds.Width, headerHeight), this);
			if (_footer != null)
				_footer.Print(e.Graphics, new RectangleF(bounds.X, bounds.Bottom - footerHeight, bounds.Width, footerHeight), this);
			_clientPrintingArea = new RectangleF(bounds.X, bounds.Y + headerHeight, bounds.Width, Math.Max(0, bounds.Height - headerHeight - footerHeight));
			_frameSize = _clientPrintingArea;
			OnPrintPageContent(e);
			if (_mustPrintFrame)
				e.Graphics.DrawRectangle(Pens.Black, _frameSize.X, _frameSize.Y, _frameSize.Width, _frameSize.Height);
			_pageIndex++;
			e.HasMorePages = _pageIndex < _pages;
		}

		/// <summary>
		/// Prints the page PageIndex inside ClientPrintingArea.
		/// </summary>
		protected virtual void OnPrintPageContent(PrintPageEventArgs ppea)
		{
		}
	}
}
