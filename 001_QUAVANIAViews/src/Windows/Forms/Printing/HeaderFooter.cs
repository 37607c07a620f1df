using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Windows.Forms.Printing
{
    /// <summary>
    /// Defines the parameters used to print header and footer areas
    /// of a printed page.
    /// </summary>
    public abstract class HeaderFooter: ICloneable
    {
        private StringAlignment			 _alignment;
        private Font                     _centerFont;
        private string                   _centerText;
        private Color                    _color;
        private int                      _height;
        private Font                     _leftFont;        
        private string                   _leftText;
        private Font                     _rightFont;        
        private string                   _rightText;

		/// <summary>
		/// Gets the author pattern represented by a string.
		/// </summary>
		public static readonly string                 AuthorPattern;

		/// <summary>
		/// Gets the date pattern represented by a string.
		/// </summary>
		public static readonly string                 DatePattern;

		/// <summary>
		/// Gets the document pattern represented by a string.
		/// </summary>
		public static readonly string                 DocumentPattern;

		/// <summary>
		/// Gets the file name pattern represented by a string.
		/// </summary>
		public static readonly string                 FileNamePattern;

		/// <summary>
		/// Gets the page pattern represented by a string.
		/// </summary>
		public static readonly string                 PagePattern;

		/// <summary>
		/// Gets the pages pattern represented by a string.
		/// </summary>
		public static readonly string                 PagesPattern;

		/// <summary>
		/// Gets the time pattern represented by a string.
		/// </summary>
		public static readonly string                 TimePattern;

		/// <summary>
		/// Shared by all instances and filled once in the static constructor; ListDictionary
		/// enumerates keys in insertion order, which fixes the replacement order used by
		/// Substitute.
		/// </summary>
		static ListDictionary			_Substitutions = new ListDictionary();

        static HeaderFooter()
        {
            AuthorPattern = ViewsResourceManager.GetString("Printing.authorPattern");
            DatePattern = ViewsResourceManager.GetString("Printing.datePattern");
            DocumentPattern = ViewsResourceManager.GetString("Printing.documentPattern");
            FileNamePattern = ViewsResourceManager.GetString("Printing.fileNamePattern");
            PagePattern = ViewsResourceManager.GetString("Printing.pagePattern");
            PagesPattern = ViewsResourceManager.GetString("Printing.pagesPattern");
            TimePattern = ViewsResourceManager.GetString("Printing.timePattern");
            // Registration order is replacement order: if one pattern text contained another, the
            // one registered first would be replaced first. Equal patterns would make Add throw,
            // failing the type initializer and every later use of the class.
            AddPattern(PagePattern, new GetReplacingValue (GetPageIndex));
            AddPattern(PagesPattern, new GetReplacingValue (GetPages));
            AddPattern(DatePattern, new GetReplacingValue (GetDate));
            AddPattern(TimePattern, new GetReplacingValue (GetTime));
            AddPattern(FileNamePattern, new GetReplacingValue (GetFile));
            AddPattern(DocumentPattern, new GetReplacingValue (GetDocument));
            AddPattern(AuthorPattern, new GetReplacingValue (GetAuthor));

        }
        /// <summary>
        /// Method <b>HeaderFooter</b> is a constructor for <code>HeaderFooter</code>
        /// object. 
        /// </summary>
        protected HeaderFooter()
        {
            // Height is not computed here; with all three texts empty it stays 0, which is what
            // ComputeHeight would give.
            _leftFont = System.Windows.Forms.Control.DefaultFont;
            _centerFont = System.Windows.Forms.Control.DefaultFont;
            _rightFont = System.Windows.Forms.Control.DefaultFont;
            _color = Color.Black;

            _leftText = "";
            _centerText = "";
            _rightText = "";

        }

        /// <summary>
        /// Method <b>HeaderFooter</b> is a constructor for <code>HeaderFooter</code>
        /// object with given left, center and
        /// right string texts. Within given 
        /// strings it is possible to use automatically
        /// replaced patterns defining various data
        /// regarding currently printed document, see
        /// <see cref="ViewsResourceManager"/> resources for more details.
        /// </summary>
        /// <param name="left">content string for left part of the header | footer</param>
        /// <param name="center">content string for center part of the header | footer</param>
        /// <param name="right">content string for right part of the header | footer</param>
        protected HeaderFooter(string left, string center, string right)
        {
            _leftFont = System.Windows.Forms.Control.DefaultFont;
            _centerFont = System.Windows.Forms.Control.DefaultFont;
            _rightFont = System.Windows.Forms.Control.DefaultFont;
            _color = Color.Black;

            _leftText = left; 
            _centerText = center;
            _rightText = right;

            // Must run after the fonts are assigned, because the height is derived from each
            // part's font.
            ComputeHeight();
        }

		private static void					AddPattern(string pattern, GetReplacingValue func)
		{
			_Substitutions.Add(pattern, func);
		}

        /// <summary>
		/// Method <b>Clone</b> creates a copy of itself.
		/// </summary>
		public object                       Clone()
		{
			// Shallow copy: the clone shares the same Font objects, so disposing a font through
			// one instance affects the other. Strings, Color and the alignment are immutable or
			// values.
			return this.MemberwiseClone();
		}

        /// <summary>
        /// Height is the tallest of the non-empty parts, each being font height times line count.
        /// Example: left has 2 lines in a 13-pixel font (26) and center has 1 line in a 20-pixel
        /// font (20), so the height is 26. Null or empty parts are ignored, and if all are empty
        /// the height is 0. A null font paired with non-empty text throws here.
        /// </summary>
        private void                        ComputeHeight()
        {
            _height = 0;
            if (_leftText != null && _leftText.Length > 0)
            {
                _height = _leftFont.Height * GetNumberOfLines(_leftText);
            }
            if (_centerText != null && _centerText.Length > 0)
            {
                _height = Math.Max(_height, _centerFont.Height * GetNumberOfLines(_centerText));
            }
            if (_rightText != null && _rightText.Length > 0)
            {
                _height = Math.Max(_height, _rightFont.Height * GetNumberOfLines(_rightText));
            }
        }

        private delegate string GetReplacingValue(ExtendedPrintDocument document); 


        private static string               GetAuthor(ExtendedPrintDocument doc)
        {
            if (doc.Author != null)
                return doc.Author;

            return "";
        }

        private static string               GetDate(ExtendedPrintDocument doc)
        {
            // "D" is the long date pattern and "T" the long time pattern of the current thread
            // culture at print time.
            return doc.PrintingDate.ToString ("D", CultureInfo.CurrentCulture);
        }

        private static string               GetDocument(ExtendedPrintDocument doc)
        {
            if (doc.DocumentName != null)
                return doc.DocumentName;

            return "";
        }

        private static string               GetFile(ExtendedPrintDocument doc)
        {
            if (doc.File != null)
                return doc.File;

            return "";
        }

        /// <summary>
        /// Counts '\n' characters plus one: "a\nb" gives 2, and "a\n" also gives 2 because a
        /// trailing newline adds an empty line. With "\r\n" endings, each pair counts once.
        /// </summary>
        private int                         GetNumberOfLines(string s)
        {
            int     numLines = 0;
            int     start = 0;
            int     index;

            while (start < s.Length && (index = s.IndexOf ('\n', start)) != -1)
            {
                numLines++;
                start = index + 1;
            }
            return numLines + 1;
        }

        private static string               GetPageIndex(ExtendedPrintDocument doc)
        {
            // Adds one, so a PageIndex of 0 prints as "1".
            return Convert.ToString (doc.PageIndex + 1);
        }

        private static string               GetPages(ExtendedPrintDocument doc)
        {
            return Convert.ToString (doc.Pages);
        }

        private static string               GetTime(ExtendedPrintDocument doc)
        {
            return doc.PrintingDate.ToString ("T", CultureInfo.CurrentCulture);
        }

        /// <include file='Printing.doc.xml' path='Printing/HeaderFooter[@name="Print"]/*'/>
        public void                         Print(Graphics g, RectangleF bounds, ExtendedPrintDocument doc)
        {
            // The clip is narrowed to the bounds and restored in finally, so text overflowing this
            // area is cut off and the narrower clip does not affect later drawing on the page.
            Region      oldClip = g.Clip;
            g.IntersectClip (bounds);            
            Brush       brush = new SolidBrush (this.Color);
            StringFormat        f = new StringFormat();

            f.Trimming = StringTrimming.EllipsisCharacter;
            f.LineAlignment = this.LineAlignment;
            // All three parts are drawn into the same rectangle, differing only in horizontal
            // alignment. Long texts can therefore overlap; each is trimmed with an ellipsis only
            // at the rectangle's edge.
            RectangleF  r = bounds;

            try
            {
                if (_leftText != null && _leftText.Length > 0)
                {
                    f.Alignment = StringAlignment.Near;
                    string      text = Substitute (_leftText, doc);
                    g.DrawString (text, _leftFont,  brush, r, f);
                }
                if (_centerText != null && _centerText.Length > 0)
                {
                    f.Alignment = StringAlignment.Center;
                    string      text = Substitute (_centerText, doc);
                    g.DrawString (text, _centerFont,  brush, r, f);
                }
                if (_rightText != null && _rightText.Length > 0)
                {
                    f.Alignment = StringAlignment.Far;
                    string      text = Substitute (_rightText, doc);
                    g.DrawString (text, _rightFont,  brush, r, f);
                }
            }
            finally
            {
                f.Dispose();
                brush.Dispose();
                g.Clip = oldClip;
            }
        }


        /// <summary>
        /// Every registered getter runs on each call, even for patterns absent from the text.
        /// string.Replace is ordinal and case-sensitive. A value inserted by an earlier pattern can
        /// be rewritten by a later one if it contains that pattern's text.
        /// </summary>
        private string                      Substitute (string original, ExtendedPrintDocument doc)
        {
            string      result = original;

            foreach (string pattern in _Substitutions.Keys)
            {
                string      value = ((GetReplacingValue)_Substitutions[pattern])(doc);

                result = result.Replace (pattern, value);
            }
            return result;
        }

        /// <summary>
        /// Method <b>ToString</b> returns string representation of stored string
        /// values concatenated with ';' character.
        /// </summary>
        public override string              ToString()
        {
            // Null parts become empty. A part that itself contains ';' makes the result impossible
            // to split back into three parts.
            return (_leftText == null ? "" : _leftText) + ";" + 
                (_centerText == null ? "" : _centerText) + ";" + 
                (_rightText == null ? "" : _rightText);
        }

        /// <summary>
        /// Builds a one-line summary for display outside actual printing. With no real page
        /// available, the page pattern shows "1" and the page-count pattern "?". The page-count
        /// pattern is replaced first, so any page pattern contained in it is not replaced ahead of
        /// it. Non-empty parts are joined with " , ", and if all parts are empty the
        /// "Printing.none" resource string is returned.
        /// </summary>
        internal string                     ToString(ExtendedPrintDocument document)
        {
            if ((LeftText == null || LeftText.Length == 0) &&
                (RightText == null || RightText.Length == 0) &&
                (CenterText == null || CenterText.Length == 0))
            {
                return ViewsResourceManager.GetString("Printing.none");
            }

            StringBuilder       builder = new StringBuilder();
            bool                sepNeeded = false;

            if (LeftText != null && LeftText.Length != 0)
            {
                string      s = LeftText.Replace (PagesPattern, "?").Replace (PagePattern, "1");

                builder.Append (Substitute (s, document));
                sepNeeded = true;
            }
            if (CenterText != null && CenterText.Length != 0)
            {
                if (sepNeeded)
                    builder.Append (" , ");
                string      s = CenterText.Replace (PagesPattern, "?").Replace (PagePattern, "1");

                builder.Append (Substitute (s, document));
                sepNeeded = true;
            }
            if (RightText != null && RightText.Length != 0)
            {
                if (sepNeeded)
                    builder.Append (" , ");
                string      s = RightText.Replace (PagesPattern, "?").Replace (PagePattern, "1");

                builder.Append (Substitute (s, document));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gets/sets the <see cref="System.Drawing.Font" /> object to draw the center string.
        /// </summary>
        public Font                         CenterFont
        {
            get {return _centerFont;}
            set 
            {
                _centerFont = value;
                // Every font or text setter recomputes the height; Color and LineAlignment do not
                // affect it.
                ComputeHeight();
            }
        }

        /// <summary>
        /// Gets/sets a string to print in the center of this header/footer.
        /// </summary>
        public string                       CenterText
        {
            get {return _centerText;}
            set 
            {
                _centerText = value;
                ComputeHeight();
            }
        }

        /// <summary>
        /// Gets/sets the <see cref="System.Drawing.Color" /> of this header/footer.
        /// </summary>
        public Color                        Color
        {
            get {return _color;}
            set {_color = value;}
        }        

        /// <summary>
        /// Gets the height of this header/footer.
        /// </summary>
        public int                          Height
        {
            // Read-only; it reflects the last ComputeHeight run by a constructor or setter.
            get {return _height;}
        }        

        /// <summary>
        /// Gets/sets the <see cref="System.Drawing.Font" /> object to draw the left string.
        /// </summary>
        public Font                         LeftFont
        {
            get {return _leftFont;}
            set 
            {
                _leftFont = value;
                ComputeHeight();
            }
        }

        /// <summary>
        /// Gets/sets a string to print in the left of this header/footer.
        /// </summary>
        public string                       LeftText
        {
            get {return _leftText;}
            set 
            {
                _leftText = value;
                ComputeHeight();
            }
        }

        /// <summary>
        /// Gets/sets the vertical alignment of a header/footer relative 
        /// to the top/bottom of a page.
        /// </summary>
        public StringAlignment              LineAlignment
        {
            get {return _alignment;}
            set {_alignment = value;}
        }        

        /// <summary>
        /// Gets/sets the <see cref="System.Drawing.Font" /> object to draw the right string.
        /// </summary>
        public Font                         RightFont
        {
            get {return _rightFont;}
            set 
            {
                _rightFont = value;
                ComputeHeight();
            }
        }

        /// <summary>
        /// Gets/sets a string to print in the right of this header/footer.
        /// </summary>
        public string                       RightText
        {
            get {return _rightText;}
            set 
            {
                _rightText = value;
                ComputeHeight();
            }
        }
    }
}
