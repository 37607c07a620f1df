/*
 * Runs a Copy operation on a BackgroundWorker and mirrors its progress in this dialog. Handlers
 * for Copy's events run on the worker thread and forward each event through ReportProgress as an
 * object array: the first element is an integer code from 1 to 8, and any later element is the
 * payload. ProgressChanged runs on the thread that started the worker and switches on that code to
 * clear, append or colour the file list, show the error buttons, resize, hide or close the form.
 * m_mode chooses which Copy method the worker runs, and the two buttons change it and start a
 * fresh worker. flagClose blocks user closing until a handler clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Reload
{
    public partial class FormProgress : Form
    {
        /// <summary>
        /// Each of these five lists holds flat pairs for one kind of line: the start offset in
        /// txtListFiles, then the highlight length. FillArrays adds to them, FillingText reads them
        /// two at a time, and ClearText empties them.
        /// </summary>
        List<int> m_fileBusy = new List<int>();
        List<int> m_fileRecovery = new List<int>();
        List<int> m_fileAdd = new List<int>();
        List<int> m_fileDelete = new List<int>();
        List<int> m_fileUpdate = new List<int>();
        /// <summary>
        /// InitializeBackgroundWorker replaces this field on every call, and the Copy event
        /// handlers report through whichever worker the field holds at that moment.
        /// </summary>
        private BackgroundWorker m_backgroundWorker;

        private readonly Copy m_copy;

        /// <summary>
        /// While true, FormClosing cancels any close. AbortForm, code 5 and code 8 set it to false.
        /// </summary>
        private bool flagClose;
        /// <summary>
        /// Width and height as laid out in the designer, captured before SmallForm shrinks the
        /// form, so the full height can be restored later.
        /// </summary>
        private int m_formW;
        private int m_formH;
        /// <summary>
        /// The last name passed to EventCopyFile, used to drop a name that repeats the one just
        /// before it.
        /// </summary>
        private string m_name;
        /// <summary>
        /// Selects the Copy method in DoWork. It starts at 1, btnRepeat_Click sets 2 and
        /// btnBackOff_Click sets 3; nothing here sets 4.
        /// </summary>
        private int m_mode;
        /// <summary>
        /// The designer position of txtListFiles, which SmallForm shifts and NormForm restores.
        /// </summary>
        private Point m_txtList;

        /*
         * mode:
         * 1 - обновление
         * 2 - повторить создание архива
         * 3 - восстановление из архива
         * 4 - откат с архива
        */

        public FormProgress(Copy copy)
        {
            // The designer controls must exist before InitializeContorl reads their sizes, and the
            // worker starts last so that m_copy and m_mode are already set when DoWork reads them.
            InitializeComponent();
            m_copy = copy;
            InitializeContorl();
            InitializeBackgroundWorker();
        }

        private void InitializeContorl()
        {
            Text = string.Format(" {0}",StaticVariables.AppAlias);
            // The sizes are read before SmallForm runs; reading them afterwards would store the
            // shrunken height as m_formH.
            m_formW = Size.Width;
            m_formH = Size.Height;
            m_txtList = txtListFiles.Location;
            SmallForm();
            flagClose = true;
            m_mode = 1;

            // StartPosition is Manual, so these values decide where the form opens. For a
            // 1920×1040 working area and a width of 354, Left = 960 − 177 = 783 and Top = 520 −
            // 150 = 370.
            Left = Screen.PrimaryScreen.WorkingArea.Width / 2 - m_formW/2;
            Top = Screen.PrimaryScreen.WorkingArea.Height/2 - 150;
        }

        private void SmallForm()
        {
            btnRepeat.Visible = false;
            btnBackOff.Visible = false;
            // With the designer list at Y 74, the form becomes 109 pixels tall and the list moves
            // to Y 84, leaving only the status text and bar in view.
            Size = new Size(m_formW, m_txtList.Y + 35);
            txtListFiles.Location = new Point(m_txtList.X, m_txtList.Y + 10);
        }

        private void NormForm()
        {
            // Keeps the current width and sets the height 40 pixels below the designed height;
            // codes 2 and 6 set the full m_formH instead. Button visibility is not changed here.
            Size = new Size(Size.Width, m_formH - 40);
            txtListFiles.Location = m_txtList;
        }

        private void InitializeBackgroundWorker()
        {
            try
            {
                // ReportProgress throws unless WorkerReportsProgress is true, and every Copy event
                // handler below depends on it.
                m_backgroundWorker = new BackgroundWorker
                                         {
                                             WorkerSupportsCancellation = true,
                                             WorkerReportsProgress = true,
                                         };
                m_backgroundWorker.DoWork += m_backgroundWorker_DoWork;
                m_backgroundWorker.RunWorkerCompleted += m_backgroundWorker_RunWorkerCompleted;
                m_backgroundWorker.ProgressChanged += m_backgroundWorker_ProgressChanged;
                // DoWork starts on a thread-pool thread, so the Copy call never blocks the UI
                // thread.
                m_backgroundWorker.RunWorkerAsync();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The subscriptions are made inside DoWork, so they are added again each time a new
            // worker runs.
            m_copy.HandleForm += copy_HandleForm;
            m_copy.AbortForm += m_copy_AbortForm;
            m_copy.HideForm += m_copy_HideForm;
            m_copy.EventCopyFile += m_copy_EventCopyFile;
            m_copy.EventErrorCopy += m_copy_EventErrorCopy;
            m_copy.EventClaerList += m_copy_EventClaerList;
            m_copy.EventBackOff += m_copy_EventBackOff;
            m_copy.NormForm += m_copy_NormForm;
            m_copy.EventCloseForm += m_copy_EventCloseForm;

            // The Copy call runs synchronously on the worker thread and raises its events while it
            // runs. An m_mode outside 1 to 4 runs nothing, and the worker finishes at once.
            switch (m_mode)
            {
                case 1:
                    m_copy.Start();
                    break;
                case 2:
                    m_copy.StartArchive();
                    break;
                case 3:
                    m_copy.RestoryArchive();
                    break;
                case 4:
                    m_copy.RallBack();
                    break;
            }

            m_backgroundWorker.CancelAsync();
            m_backgroundWorker.Dispose();
        }

        /// <summary>
        /// Code 8 makes ProgressChanged close the form.
        /// </summary>
        void m_copy_EventCloseForm()
        {
            m_backgroundWorker.ReportProgress(0, new object[] {8});
        }

        void m_copy_NormForm(bool sizeform)
        {
            // Code 7 carries a bool: true calls NormForm, false calls SmallForm.
            m_backgroundWorker.ReportProgress(0, new object[] { 7, sizeform });
        }

        void m_copy_EventBackOff(string Name)
        {
            // Code 6 carries the back-off result text, which ProgressChanged compares with
            // StaticVariables.BackOffGood.
            m_backgroundWorker.ReportProgress(0, new object[] { 6, Name});
        }

        void m_copy_EventClaerList()
        {
            // Code 1 clears the list text and the highlight spans.
            m_backgroundWorker.ReportProgress(0, new object[] { 1 });
        }

        void m_copy_EventErrorCopy()
        {
            // Code 2 switches the form into the error state with the retry and back-off buttons.
            m_backgroundWorker.ReportProgress(0, new object[] { 2 });
        }

        void m_copy_EventCopyFile(string Name)
        {
            // Only a change of name is reported. For the sequence "a", "a", "b", two lines are
            // added: "a" and "b".
            if (m_name != Name)
                m_backgroundWorker.ReportProgress(0, new object[] { 3, Name });
            m_name = Name;
        }

        void m_copy_HideForm()
        {
            // Code 5 makes the form invisible and lets it close.
            m_backgroundWorker.ReportProgress(0, new object[] { 5 });
        }

        /// <summary>
        /// Called from RunWorkerCompleted, from the exit button and, through Copy.AbortForm, from
        /// the worker thread. It resets the bar and allows the form to close.
        /// </summary>
        void m_copy_AbortForm()
        {
            // This method is also reached from the worker thread through Copy.AbortForm, so it
            // re-posts itself with BeginInvoke; the worker thread does not wait for it to finish.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(m_copy_AbortForm));
                return;
            }
            // Switching from Marquee to Blocks with value 0 stops the running animation.
            progressBar.Style = ProgressBarStyle.Blocks;
            progressBar.Value = 0;
            m_backgroundWorker.CancelAsync();
            flagClose = false;
        }

        private void copy_HandleForm(int mode, string name)
        {
            // Code 4 shows name as the status text; mode is not used.
            m_backgroundWorker.ReportProgress(0, new object[] { 4, name });
        }

        private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Once the worker finishes, however Copy ended, the bar stops and the form can be
            // closed.
            m_copy_AbortForm();
        }

        private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The first element is the boxed code and is unboxed to int; any payload sits at index
            // 1.
            var tt = ((object[]) e.UserState)[0];
            switch ((int) tt)
            {
                case 1:  // очистка списка
                    txtListFiles.Text = "";
                    ClearText();
                    break;
                case 2:  // ошибка копирования
                    btnRepeat.Visible = true;
                    btnBackOff.Visible = true;
                    // Full height and visible buttons let the user retry or back off once the busy
                    // files are freed.
                    Size = new Size(Size.Width, m_formH);
                    progressBar.Style = ProgressBarStyle.Blocks;
                    progressBar.Value = 0;
                    // The prefix depends only on whether m_mode is 2; both messages end with the
                    // same advice about busy files.
                    txtProcessName.Text = m_mode == 2
                        ? string.Format("Обновление файлов...{0}",
                                        "Один или несколько файлов заняты, попробуйте освободить файлы и повторить операцию.")
                        : string.Format("Создание архива...{0}",
                                        "Один или несколько файлов заняты, попробуйте освободить файлы и повторить операцию.");
                    // Cancels and disposes the worker that is current when the error is shown.
                    m_backgroundWorker.CancelAsync();
                    m_backgroundWorker.Dispose();
                    break;
                case 3: // просто копирование файлов
                    var name = ((object[]) e.UserState)[1].ToString();
                    // Only the first line is added without a leading newline. Starting from "",
                    // adding "a" gives "a", and then adding "b" gives "a\nb".
                    string nametwo = "\n" + name;
                    if (txtListFiles.Text == "")
                        nametwo = name;
                    txtListFiles.Text += nametwo;
                    // FillArrays works out the span from the text length after the append, so it
                    // must run after the text is updated.
                    FillArrays(nametwo);
                    // Assigning Text rewrites the whole box, so all text is reset to black and
                    // FillingText then reapplies every recorded span from the start.
                    txtListFiles.Select(0, txtListFiles.Text.Length);
                    txtListFiles.SelectionColor = Color.Black;
                    FillingText();
                    // Moving the caret to the end and scrolling to it keeps the newest line in
                    // view.
                    txtListFiles.SelectionStart = txtListFiles.Text.Length;
                    txtListFiles.ScrollToCaret();
                    break;
                case 4:   // обновление статуса прогресса
                    var nameStatus = ((object[]) e.UserState)[1].ToString();
                    txtProcessName.Text = nameStatus;
                    break;
                case 5: // скрытие формы
                    flagClose = false;
                    // Opacity 0 hides the form but keeps it alive and pumping events, and the
                    // cleared flag allows a later Close.
                    Opacity = 0;
                    break;
                case 6:
                    var name2 = ((object[]) e.UserState)[1].ToString();
                    txtProcessName.Text = name2;
                    // Only an exact match with BackOffGood counts as success. On success the
                    // button becomes an exit button, which btnBackOff_Click then treats as a
                    // close.
                    if (name2 == StaticVariables.BackOffGood)
                    {
                        Size = new Size(Size.Width, m_formH);
                        btnBackOff.Text = "Выход";
                    }
                    else
                    {
                        // Any other result is replaced by the busy-files message, and the button
                        // goes back to offering another back-off.
                        txtProcessName.Text = "Откат... Один или несколько файлов заняты, попробуйте освободить файлы и повторить операцию.";
                        btnBackOff.Enabled = true;
                        btnBackOff.Text = "Откатить";
                    }
                    break;
                case 7:  // размер формы нормальный ил уменьшаем его
                    var m = (bool) ((object[]) e.UserState)[1];
                    if (m)
                        NormForm();
                    else
                        SmallForm();
                    break;
                case 8:
                    // The flag is cleared first; otherwise FormClosing would cancel this Close.
                    flagClose = false;
                    Close();
                    break;
            }
        }

        private void frmProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = flagClose;
        }

        private void btnBackOff_Click(object sender, EventArgs e)
        {
            // Whether the button means exit depends on its text, which code 6 sets.
            if (btnBackOff.Text == "Выход")
            {
                m_copy_AbortForm();
                Close();
                return;
            }
            // Only the Archive value of Copydir does anything; any other value makes the click do
            // nothing.
            var ss = m_copy.Copydir;
            switch (ss)
            {
                case AdminToolsEnum.StartApp.Archive:
                    txtProcessName.Text = "Откат...";
                    progressBar.Style = ProgressBarStyle.Marquee;
                    // Mode 3 makes the new worker call RestoryArchive. The list and spans are
                    // cleared first so their offsets start again from zero.
                    m_mode = 3;
                    txtListFiles.Text = "";
                    ClearText();
                    InitializeBackgroundWorker();
                    break;
            }
        }

        private void btnRepeat_Click(object sender, EventArgs e)
        {
            var ss = m_copy.Copydir;
            switch (ss)
            {
                case AdminToolsEnum.StartApp.Archive:
                    progressBar.Style = ProgressBarStyle.Marquee;
                    btnBackOff.Text = "Откатить";
                    btnBackOff.Enabled = true;
                    // Mode 2 makes the new worker call StartArchive. The spans are cleared, but
                    // the list text is left as it is.
                    m_mode = 2;
                    ClearText();
                    InitializeBackgroundWorker();
                    break;
            }
        }

        private void ClearText()
        {
            m_fileBusy.Clear();
            m_fileRecovery.Clear();
            m_fileAdd.Clear();
            m_fileDelete.Clear();
            m_fileUpdate.Clear();
        }

        private void FillArrays(string tt)
        {
            // Takes everything up to and including the first ']' and removes the newline. For
            // "\n[Удален] x", this gives "[Удален]". With no ']', IndexOf returns −1, the
            // substring is empty, and no case matches.
            var st = tt.Substring(0, tt.IndexOf("]") + 1);
            st = st.Replace("\n", "");
                switch (st)
                {
                    case "[Добавлен]":
                        // The start is the text length minus the appended piece, so for a line
                        // other than the first it points at the newline. For example, "a" plus
                        // "\n[T] b" gives a length of 7 and a start of 1. The length is the
                        // matching Functions constant plus one.
                        m_fileAdd.Add(txtListFiles.Text.Length - tt.Length);
                        m_fileAdd.Add(Functions.FILE_ADD.Length + 1);
                        break;
                    case "[Удален]":
                        m_fileDelete.Add(txtListFiles.Text.Length - tt.Length);
                        m_fileDelete.Add(Functions.FILE_DELETE.Length + 1);
                        break;
                    case "[Занят]":
                        m_fileBusy.Add(txtListFiles.Text.Length - tt.Length);
                        m_fileBusy.Add(Functions.FILE_BUSY.Length + 1);
                        break;
                    case "[Обновлен]":
                        m_fileUpdate.Add(txtListFiles.Text.Length - tt.Length);
                        m_fileUpdate.Add(Functions.FILE_UPDATE.Length + 1);
                        break;
                    case "[Восстановлен]":
                        m_fileRecovery.Add(txtListFiles.Text.Length - tt.Length);
                        m_fileRecovery.Add(Functions.FILE_RECOVERY.Length + 1);
                        break;
                }
          
        }

        private void FillingText()
        {
            // Each pass reads a pair and then increments i inside the body, so i moves by two.
            // Busy spans are red, recovered spans yellow, and added, deleted and updated spans
            // green; where spans overlap, a later loop wins.
            for (var i = 0; i < m_fileBusy.Count; i++)
            {
                if (m_fileBusy.Count != 0)
                {
                    txtListFiles.SelectionStart = m_fileBusy[i];
                    txtListFiles.SelectionLength = m_fileBusy[i + 1];
                    txtListFiles.SelectionColor = Color.Red;
                    i++;
                }
            }
            for (var i = 0; i < m_fileRecovery.Count; i++)
            {
                if (m_fileRecovery.Count != 0)
                {
                    txtListFiles.SelectionStart = m_fileRecovery[i];
                    txtListFiles.SelectionLength = m_fileRecovery[i + 1];
                    txtListFiles.SelectionColor = Color.Yellow;
                    i++;
                }
            }
            for (var i = 0; i < m_fileAdd.Count; i++)
            {
                if (m_fileAdd.Count != 0)
                {
                    txtListFiles.SelectionStart = m_fileAdd[i];
                    txtListFiles.SelectionLength = m_fileAdd[i + 1];
                    txtListFiles.SelectionColor = Color.Green;
                    i++;
                }
            }
            for (var i = 0; i < m_fileDelete.Count; i++)
            {
                if (m_fileDelete.Count != 0)
                {
                    txtListFiles.SelectionStart = m_fileDelete[i];
                    txtListFiles.SelectionLength = m_fileDelete[i + 1];
                    txtListFiles.SelectionColor = Color.Green;
                    i++;
                }
            }
            for (var i = 0; i < m_fileUpdate.Count; i++)
            {
                if (m_fileUpdate.Count != 0)
                {
                    txtListFiles.SelectionStart = m_fileUpdate[i];
                    txtListFiles.SelectionLength = m_fileUpdate[i + 1];
                    txtListFiles.SelectionColor = Color.Green;
                    i++;
                }
            }
        }
    }
}
