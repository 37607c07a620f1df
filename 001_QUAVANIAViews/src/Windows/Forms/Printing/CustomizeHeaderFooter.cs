/*
 * A modal dialog for editing three header/footer text sections (left, center, right) and a font
 * for each. The caller sets LeftSection, CenterSection and RightSection before the form loads, and
 * the Load handler splits each string on '\n' into its text box. Clicking OK joins each box's
 * lines back with '\n' into the same strings, which the caller then reads back; Cancel leaves them
 * as they were. The pattern buttons and the font button act on _currentSection, the box that last
 * received focus.
 */
namespace QUAVANIA.Views.Windows.Forms.Printing
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Security.Permissions;

    [UIPermission(SecurityAction.Assert, Unrestricted = true)]
    internal class CustomizeHeaderFooter : Form
    {
        private Button _cancelButton;
        private Label _centerLabel;
        private TextBox _centerText;
        private TextBox _currentSection;
        private Button _dateButton;
        private Button _documentButton;
        private TextBox _ExplanationText;
        private Button _fileButton;
        private Button _fontButton;
        private Label _lefstectionLabel;
        private TextBox _leftText;
        private Button _OKButton;
        private Button _pageButton;
        private Button _pagesButton;
        private Label _rightLabel;
        private TextBox _rightText;
        private Button _timeButton;
        private Container components;
        private HelpProvider helpProvider;
        /// <summary>
        /// Section strings by position: 0 is left, 1 is center, 2 is right.
        /// </summary>
        private string[] _texts = new string[3];

        public CustomizeHeaderFooter()
        {
            this.InitializeComponent();
            this.Name = string.Empty;
            // Starts on the left box; BecomeActive moves it whenever one of the three boxes raises
            // Enter.
            this._currentSection = this._leftText;
            // Empty rather than null, so Load fills empty boxes when the caller sets no section.
            this._texts[0] = "";
            this._texts[1] = "";
            this._texts[2] = "";
        }

        /// <summary>
        /// Runs before the form closes with DialogResult.OK, so the joined strings are ready for
        /// the caller. For example, a left box holding lines "A" and "B" gives "A\nB".
        /// </summary>
        private void _OKButton_Click(object sender, EventArgs e)
        {
            string str = "\n";
            this._texts[0] = string.Join(str, this._leftText.Lines);
            this._texts[1] = string.Join(str, this._centerText.Lines);
            this._texts[2] = string.Join(str, this._rightText.Lines);
        }

        private void BecomeActive(object sender, EventArgs e)
        {
            this._currentSection = (TextBox) sender;
        }

        /// <summary>
        /// Rebuilds each box from its stored string, so section values set after the form has
        /// loaded do not show until it loads again. For example, "A\nB" becomes the lines "A" and
        /// "B", and a null section clears the box.
        /// </summary>
        private void CustomizeHeaderFooter_Load(object sender, EventArgs e)
        {
            char[] separator = new char[] { '\n' };
            if (this._texts[0] != null)
            {
                this._leftText.Lines = this._texts[0].Split(separator);
            }
            else
            {
                this._leftText.Lines = null;
            }
            if (this._texts[1] != null)
            {
                this._centerText.Lines = this._texts[1].Split(separator);
            }
            else
            {
                this._centerText.Lines = null;
            }
            if (this._texts[2] != null)
            {
                this._rightText.Lines = this._texts[2].Split(separator);
            }
            else
            {
                this._rightText.Lines = null;
            }
            this._currentSection.Focus();
        }

        private void DateClick(object sender, EventArgs e)
        {
            this.Insert(HeaderFooter.DatePattern);
            this._currentSection.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void DocumentClick(object sender, EventArgs e)
        {
            this.Insert(HeaderFooter.DocumentPattern);
            this._currentSection.Focus();
        }

        private void FileClick(object sender, EventArgs e)
        {
            this.Insert(HeaderFooter.FileNamePattern);
            this._currentSection.Focus();
        }

        /// <summary>
        /// The dialog opens with the active box's font and applies a new one only on OK. The font
        /// goes straight onto the text box, which is what the matching LeftFont, CenterFont or
        /// RightFont property returns.
        /// </summary>
        private void FontClick(object sender, EventArgs e)
        {
            FontDialog dialog = new FontDialog {
                Font = this._currentSection.Font
            };
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this._currentSection.Font = dialog.Font;
            }
            this._currentSection.Focus();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(CustomizeHeaderFooter));
            this._OKButton = new Button();
            this._cancelButton = new Button();
            this._lefstectionLabel = new Label();
            this._centerLabel = new Label();
            this._rightLabel = new Label();
            this._fontButton = new Button();
            this._leftText = new TextBox();
            this._centerText = new TextBox();
            this._rightText = new TextBox();
            this._pageButton = new Button();
            this._pagesButton = new Button();
            this._dateButton = new Button();
            this._timeButton = new Button();
            this._documentButton = new Button();
            this._fileButton = new Button();
            this._ExplanationText = new TextBox();
            this.helpProvider = new HelpProvider();
            base.SuspendLayout();
            this._OKButton.AccessibleDescription = null;
            this._OKButton.AccessibleName = null;
            manager.ApplyResources(this._OKButton, "_OKButton");
            this._OKButton.BackgroundImage = null;
            this._OKButton.DialogResult = DialogResult.OK;
            this._OKButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._OKButton, null);
            this.helpProvider.SetHelpNavigator(this._OKButton, (HelpNavigator) manager.GetObject("_OKButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._OKButton, manager.GetString("_OKButton.HelpString"));
            this._OKButton.Name = "_OKButton";
            this.helpProvider.SetShowHelp(this._OKButton, (bool) manager.GetObject("_OKButton.ShowHelp"));
            this._OKButton.Click += new EventHandler(this._OKButton_Click);
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            manager.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._cancelButton, null);
            this.helpProvider.SetHelpNavigator(this._cancelButton, (HelpNavigator) manager.GetObject("_cancelButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._cancelButton, manager.GetString("_cancelButton.HelpString"));
            this._cancelButton.Name = "_cancelButton";
            this.helpProvider.SetShowHelp(this._cancelButton, (bool) manager.GetObject("_cancelButton.ShowHelp"));
            this._lefstectionLabel.AccessibleDescription = null;
            this._lefstectionLabel.AccessibleName = null;
            manager.ApplyResources(this._lefstectionLabel, "_lefstectionLabel");
            this._lefstectionLabel.Font = null;
            this.helpProvider.SetHelpKeyword(this._lefstectionLabel, null);
            this.helpProvider.SetHelpNavigator(this._lefstectionLabel, (HelpNavigator) manager.GetObject("_lefstectionLabel.HelpNavigator"));
            this.helpProvider.SetHelpString(this._lefstectionLabel, null);
            this._lefstectionLabel.Name = "_lefstectionLabel";
            this.helpProvider.SetShowHelp(this._lefstectionLabel, (bool) manager.GetObject("_lefstectionLabel.ShowHelp"));
            this._centerLabel.AccessibleDescription = null;
            this._centerLabel.AccessibleName = null;
            manager.ApplyResources(this._centerLabel, "_centerLabel");
            this._centerLabel.Font = null;
            this.helpProvider.SetHelpKeyword(this._centerLabel, null);
            this.helpProvider.SetHelpNavigator(this._centerLabel, (HelpNavigator) manager.GetObject("_centerLabel.HelpNavigator"));
            this.helpProvider.SetHelpString(this._centerLabel, null);
            this._centerLabel.Name = "_centerLabel";
            this.helpProvider.SetShowHelp(this._centerLabel, (bool) manager.GetObject("_centerLabel.ShowHelp"));
            this._rightLabel.AccessibleDescription = null;
            this._rightLabel.AccessibleName = null;
            manager.ApplyResources(this._rightLabel, "_rightLabel");
            this._rightLabel.Font = null;
            this.helpProvider.SetHelpKeyword(this._rightLabel, null);
            this.helpProvider.SetHelpNavigator(this._rightLabel, (HelpNavigator) manager.GetObject("_rightLabel.HelpNavigator"));
            this.helpProvider.SetHelpString(this._rightLabel, null);
            this._rightLabel.Name = "_rightLabel";
            this.helpProvider.SetShowHelp(this._rightLabel, (bool) manager.GetObject("_rightLabel.ShowHelp"));
            this._fontButton.AccessibleDescription = null;
            this._fontButton.AccessibleName = null;
            manager.ApplyResources(this._fontButton, "_fontButton");
            this._fontButton.BackgroundImage = null;
            this._fontButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._fontButton, null);
            this.helpProvider.SetHelpNavigator(this._fontButton, (HelpNavigator) manager.GetObject("_fontButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._fontButton, manager.GetString("_fontButton.HelpString"));
            this._fontButton.Name = "_fontButton";
            this.helpProvider.SetShowHelp(this._fontButton, (bool) manager.GetObject("_fontButton.ShowHelp"));
            this._fontButton.Click += new EventHandler(this.FontClick);
            this._leftText.AccessibleDescription = null;
            this._leftText.AccessibleName = null;
            manager.ApplyResources(this._leftText, "_leftText");
            this._leftText.BackgroundImage = null;
            this._leftText.Font = null;
            this.helpProvider.SetHelpKeyword(this._leftText, null);
            this.helpProvider.SetHelpNavigator(this._leftText, (HelpNavigator) manager.GetObject("_leftText.HelpNavigator"));
            this.helpProvider.SetHelpString(this._leftText, manager.GetString("_leftText.HelpString"));
            this._leftText.Name = "_leftText";
            this.helpProvider.SetShowHelp(this._leftText, (bool) manager.GetObject("_leftText.ShowHelp"));
            this._leftText.Enter += new EventHandler(this.BecomeActive);
            this._centerText.AccessibleDescription = null;
            this._centerText.AccessibleName = null;
            manager.ApplyResources(this._centerText, "_centerText");
            this._centerText.BackgroundImage = null;
            this._centerText.Font = null;
            this.helpProvider.SetHelpKeyword(this._centerText, null);
            this.helpProvider.SetHelpNavigator(this._centerText, (HelpNavigator) manager.GetObject("_centerText.HelpNavigator"));
            this.helpProvider.SetHelpString(this._centerText, manager.GetString("_centerText.HelpString"));
            this._centerText.Name = "_centerText";
            this.helpProvider.SetShowHelp(this._centerText, (bool) manager.GetObject("_centerText.ShowHelp"));
            this._centerText.Enter += new EventHandler(this.BecomeActive);
            this._rightText.AccessibleDescription = null;
            this._rightText.AccessibleName = null;
            manager.ApplyResources(this._rightText, "_rightText");
            this._rightText.BackgroundImage = null;
            this._rightText.Font = null;
            this.helpProvider.SetHelpKeyword(this._rightText, null);
            this.helpProvider.SetHelpNavigator(this._rightText, (HelpNavigator) manager.GetObject("_rightText.HelpNavigator"));
            this.helpProvider.SetHelpString(this._rightText, manager.GetString("_rightText.HelpString"));
            this._rightText.Name = "_rightText";
            this.helpProvider.SetShowHelp(this._rightText, (bool) manager.GetObject("_rightText.ShowHelp"));
            this._rightText.Enter += new EventHandler(this.BecomeActive);
            this._pageButton.AccessibleDescription = null;
            this._pageButton.AccessibleName = null;
            manager.ApplyResources(this._pageButton, "_pageButton");
            this._pageButton.BackgroundImage = null;
            this._pageButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._pageButton, null);
            this.helpProvider.SetHelpNavigator(this._pageButton, (HelpNavigator) manager.GetObject("_pageButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._pageButton, manager.GetString("_pageButton.HelpString"));
            this._pageButton.Name = "_pageButton";
            this.helpProvider.SetShowHelp(this._pageButton, (bool) manager.GetObject("_pageButton.ShowHelp"));
            this._pageButton.Click += new EventHandler(this.PageClick);
            this._pagesButton.AccessibleDescription = null;
            this._pagesButton.AccessibleName = null;
            manager.ApplyResources(this._pagesButton, "_pagesButton");
            this._pagesButton.BackgroundImage = null;
            this._pagesButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._pagesButton, null);
            this.helpProvider.SetHelpNavigator(this._pagesButton, (HelpNavigator) manager.GetObject("_pagesButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._pagesButton, manager.GetString("_pagesButton.HelpString"));
            this._pagesButton.Name = "_pagesButton";
            this.helpProvider.SetShowHelp(this._pagesButton, (bool) manager.GetObject("_pagesButton.ShowHelp"));
            this._pagesButton.Click += new EventHandler(this.PagesClick);
            this._dateButton.AccessibleDescription = null;
            this._dateButton.AccessibleName = null;
            manager.ApplyResources(this._dateButton, "_dateButton");
            this._dateButton.BackgroundImage = null;
            this._dateButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._dateButton, null);
            this.helpProvider.SetHelpNavigator(this._dateButton, (HelpNavigator) manager.GetObject("_dateButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._dateButton, manager.GetString("_dateButton.HelpString"));
            this._dateButton.Name = "_dateButton";
            this.helpProvider.SetShowHelp(this._dateButton, (bool) manager.GetObject("_dateButton.ShowHelp"));
            this._dateButton.Click += new EventHandler(this.DateClick);
            this._timeButton.AccessibleDescription = null;
            this._timeButton.AccessibleName = null;
            manager.ApplyResources(this._timeButton, "_timeButton");
            this._timeButton.BackgroundImage = null;
            this._timeButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._timeButton, null);
            this.helpProvider.SetHelpNavigator(this._timeButton, (HelpNavigator) manager.GetObject("_timeButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._timeButton, manager.GetString("_timeButton.HelpString"));
            this._timeButton.Name = "_timeButton";
            this.helpProvider.SetShowHelp(this._timeButton, (bool) manager.GetObject("_timeButton.ShowHelp"));
            this._timeButton.Click += new EventHandler(this.TimeClick);
            this._documentButton.AccessibleDescription = null;
            this._documentButton.AccessibleName = null;
            manager.ApplyResources(this._documentButton, "_documentButton");
            this._documentButton.BackgroundImage = null;
            this._documentButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._documentButton, null);
            this.helpProvider.SetHelpNavigator(this._documentButton, (HelpNavigator) manager.GetObject("_documentButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._documentButton, manager.GetString("_documentButton.HelpString"));
            this._documentButton.Name = "_documentButton";
            this.helpProvider.SetShowHelp(this._documentButton, (bool) manager.GetObject("_documentButton.ShowHelp"));
            this._documentButton.Click += new EventHandler(this.DocumentClick);
            this._fileButton.AccessibleDescription = null;
            this._fileButton.AccessibleName = null;
            manager.ApplyResources(this._fileButton, "_fileButton");
            this._fileButton.BackgroundImage = null;
            this._fileButton.Font = null;
            this.helpProvider.SetHelpKeyword(this._fileButton, null);
            this.helpProvider.SetHelpNavigator(this._fileButton, (HelpNavigator) manager.GetObject("_fileButton.HelpNavigator"));
            this.helpProvider.SetHelpString(this._fileButton, manager.GetString("_fileButton.HelpString"));
            this._fileButton.Name = "_fileButton";
            this.helpProvider.SetShowHelp(this._fileButton, (bool) manager.GetObject("_fileButton.ShowHelp"));
            this._fileButton.Click += new EventHandler(this.FileClick);
            this._ExplanationText.AccessibleDescription = null;
            this._ExplanationText.AccessibleName = null;
            manager.ApplyResources(this._ExplanationText, "_ExplanationText");
            this._ExplanationText.BackColor = SystemColors.Control;
            this._ExplanationText.BackgroundImage = null;
            this._ExplanationText.BorderStyle = BorderStyle.None;
            this.helpProvider.SetHelpKeyword(this._ExplanationText, null);
            this.helpProvider.SetHelpNavigator(this._ExplanationText, (HelpNavigator) manager.GetObject("_ExplanationText.HelpNavigator"));
            this.helpProvider.SetHelpString(this._ExplanationText, null);
            this._ExplanationText.Name = "_ExplanationText";
            this._ExplanationText.ReadOnly = true;
            this.helpProvider.SetShowHelp(this._ExplanationText, (bool) manager.GetObject("_ExplanationText.ShowHelp"));
            this._ExplanationText.TabStop = false;
            this.helpProvider.HelpNamespace = null;
            base.AcceptButton = this._OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            manager.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            base.CancelButton = this._cancelButton;
            base.Controls.Add(this._ExplanationText);
            base.Controls.Add(this._rightText);
            base.Controls.Add(this._centerText);
            base.Controls.Add(this._leftText);
            base.Controls.Add(this._fileButton);
            base.Controls.Add(this._documentButton);
            base.Controls.Add(this._timeButton);
            base.Controls.Add(this._dateButton);
            base.Controls.Add(this._pagesButton);
            base.Controls.Add(this._pageButton);
            base.Controls.Add(this._fontButton);
            base.Controls.Add(this._rightLabel);
            base.Controls.Add(this._centerLabel);
            base.Controls.Add(this._lefstectionLabel);
            base.Controls.Add(this._cancelButton);
            base.Controls.Add(this._OKButton);
            this.Font = null;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.helpProvider.SetHelpKeyword(this, null);
            this.helpProvider.SetHelpNavigator(this, (HelpNavigator) manager.GetObject("$this.HelpNavigator"));
            this.helpProvider.SetHelpString(this, null);
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CustomizeHeaderFooter";
            this.helpProvider.SetShowHelp(this, (bool) manager.GetObject("$this.ShowHelp"));
            base.ShowInTaskbar = false;
            this.TopMost = true;
            base.Load += new EventHandler(this.CustomizeHeaderFooter_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// SelectedText replaces the current selection, or inserts at the caret when nothing is
        /// selected, in whichever box was last active.
        /// </summary>
        private void Insert(string txt)
        {
            this._currentSection.SelectedText = txt;
            this._currentSection.Focus();
        }

        private void PageClick(object sender, EventArgs e)
        {
            this.Insert(HeaderFooter.PagePattern);
            this._currentSection.Focus();
        }

        private void PagesClick(object sender, EventArgs e)
        {
            this.Insert(HeaderFooter.PagesPattern);
            this._currentSection.Focus();
        }

        private void TimeClick(object sender, EventArgs e)
        {
            this.Insert(HeaderFooter.TimePattern);
            this._currentSection.Focus();
        }

        /// <summary>
        /// Reads and writes the center box's font directly, so a value set here is what FontClick
        /// starts from.
        /// </summary>
        public Font CenterFont
        {
            get
            {
                return this._centerText.Font;
            }
            set
            {
                this._centerText.Font = value;
            }
        }

        /// <summary>
        /// Holds the center string that Load uses and OK rewrites. Set it before showing the form
        /// and read it after the form closes.
        /// </summary>
        public string CenterSection
        {
            get
            {
                return this._texts[1];
            }
            set
            {
                this._texts[1] = value;
            }
        }

        public Font LeftFont
        {
            get
            {
                return this._leftText.Font;
            }
            set
            {
                this._leftText.Font = value;
            }
        }

        public string LeftSection
        {
            get
            {
                return this._texts[0];
            }
            set
            {
                this._texts[0] = value;
            }
        }

        public Font RightFont
        {
            get
            {
                return this._rightText.Font;
            }
            set
            {
                this._rightText.Font = value;
            }
        }

        public string RightSection
        {
            get
            {
                return this._texts[2];
            }
            set
            {
                this._texts[2] = value;
            }
        }
    }
}
