/*
 * Shows the progress of one update run and lets the user retry or roll it back. A BackgroundWorker
 * runs the Copy operation chosen by m_mode, and each Copy event raised during that run is
 * forwarded through ReportProgress as an object array whose first element is a message code. On
 * the UI thread, ProgressChanged uses that code to append to the rtbProtocol log, hide or close
 * the form, or switch the buttons to a retry/roll-back state after an error. Log colours are kept
 * as flat lists of start/length pairs per category, and after every change the whole text is reset
 * to black and every pair is applied again by FillingText. The buttons set m_mode and build a
 * fresh worker, so each run uses its own BackgroundWorker instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Allabex.WCF.UpdateService.Common;

namespace Reload
{
    /// <summary>
    /// Класс главного окна обновления.
    /// 
    /// Свойства:
    /// Copy m_copy - Класс копирования
    /// bool flagClose - флаг закрытия формы. Управляет закрытия формы после проверки 
    ///                  списка обновления
    /// int m_formW - Ширина формы
    /// int m_formH - Длина формы
    /// string m_name - Имя последнего обновления
    /// 
    /// </summary>
    public partial class FormUpdate : Form
    {
        #region Events
        /// <summary>
        /// Replaced by every InitializeBackgroundWorker call; the Copy event handlers report
        /// through whichever worker this field holds at the moment they fire.
        /// </summary>
        private System.ComponentModel.BackgroundWorker m_backgroundWorker;
        /// <summary>
        /// Supplied by the caller. Its Params seed the log, its Copydir decides what the buttons
        /// do, and its events are the source of the progress messages.
        /// </summary>
        private Copy m_copy;
        private bool flagClose;
        private int m_formW;
        private int m_formH;
        /// <summary>
        /// Name from the last EventCopyFile call, kept so that an immediately repeated name is not
        /// reported again.
        /// </summary>
        private string m_name;
        /// <summary>
        /// Operation code read by DoWork: 1 Start, 2 StartArchive, 3 RestoryArchive, 4 RallBack;
        /// with any other value the run only subscribes and unsubscribes.
        /// </summary>
        private int m_mode;
        private Point m_txtList;
        #endregion        

        #region Constructors
        /// <summary>
        /// Конструктор формы обновления.
        /// </summary>
        /// <param name="copy">Класс копирования</param>
        public FormUpdate(Copy copy)
        {
            // InitializeComponent has to run first because InitializeContorl reads panel1,
            // rtbProtocol and the labels it creates.
            InitializeComponent();
            // Set before InitializeContorl, which seeds the log and its colours from
            // m_copy.Params.
            m_copy = copy;
            InitializeContorl();
            // The worker starts last, so the preloaded log and colour lists exist before any
            // progress message can append to them.
            InitializeBackgroundWorker();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Инициализация контролов
        /// </summary>
        private void InitializeContorl()
        {
            this.Text = string.Format("Обновление {0}", StaticVariables.AppAlias);

            // The first run is the plain update (Start); the buttons change this to 2 or 3 before
            // starting another worker.
            m_mode = 1;
            // добавление линии панели
            SeparatorLine sep = new SeparatorLine();
            // With the designer layout the separator sits directly under panel1 (212 + 53 = 265)
            // and spans the form width minus 30 pixels.
            sep.Location = new System.Drawing.Point(12, panel1.Location.Y + panel1.Height);
            sep.Name = "SeparatorLine";
            sep.Orientation = System.Windows.Forms.Orientation.Horizontal;
            sep.Size = new System.Drawing.Size(this.Width - 30, 2);
            sep.TabIndex = 24;
            sep.TabStop = false;
            this.Controls.Add(sep);
            
            rtbProtocol.Text += m_copy.Params.Protocol;
            // The green "added" ranges are taken from m_copy.Params.ListGOOD, so the preloaded
            // protocol text can be coloured by the FillingText call below.
            m_fileAdd = m_copy.Params.ListGOOD;
            // Покраска текста
            rtbProtocol.Select(0, rtbProtocol.Text.Length);
            // Setting Text on a RichTextBox drops its character formatting, so the whole text is
            // first made black and then every stored range is recoloured; the same three steps
            // follow each coloured append.
            rtbProtocol.SelectionColor = Color.Black;
            FillingText();
            // Скролим текст
            rtbProtocol.SelectionStart = rtbProtocol.Text.Length;
            // Caret moved to the end and scrolled into view so the newest line is visible.
            rtbProtocol.ScrollToCaret();

            // label4 shows the old version and lbVersion the new one, both from TransferParams.
            label4.Text = StaticVariables.TransferParams.AppVersionOld;
            lbVersion.Text = StaticVariables.TransferParams.AppVersion;            
            // The designer sets StartPosition to Manual, so this location from TransferParams is
            // where the window opens.
            Location = new Point(StaticVariables.TransferParams.LocationX, StaticVariables.TransferParams.LocationY);                     
        }
        /// <summary>
        /// Иниализация переменнорго потока
        /// </summary>
        private void InitializeBackgroundWorker()
        {
            try
            {
                m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
                m_backgroundWorker.WorkerSupportsCancellation = true;
                m_backgroundWorker.WorkerReportsProgress = true;
                m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(m_backgroundWorker_DoWork);
                m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(m_backgroundWorker_RunWorkerCompleted);
                m_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(m_backgroundWorker_ProgressChanged);
                // Every call creates a new instance before starting it, so a previous worker that
                // is still busy or already disposed does not block the new run. Since the worker
                // is created on the UI thread, ProgressChanged and RunWorkerCompleted are raised
                // there.
                m_backgroundWorker.RunWorkerAsync();
            }
            catch(Exception)
            {
                throw;
            }            
        }

        #region Основной класс копирования
        /// <summary>
        /// Основный метод запускающий обновление и обрабатывающий события основного класса
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Subscribing on the worker thread before the copy call means every Copy event raised
            // during the operation reaches these handlers; all but AbortForm only post a message
            // through ReportProgress and touch no controls.
            m_copy.HandleForm += new Copy.delHandleForm(copy_HandleForm);
            m_copy.AbortForm += new Copy.delAbortForm(m_copy_AbortForm);
            m_copy.HideForm += new Copy.delHideForm(m_copy_HideForm);
            m_copy.EventCopyFile += new Copy.delCopyFile(m_copy_EventCopyFile);
            m_copy.EventErrorCopy += new Copy.delErrorCopy(m_copy_EventErrorCopy);
            m_copy.EventClaerList += new Copy.delClearList(m_copy_EventClaerList);
            m_copy.EventBackOff += new Copy.delBackOff(m_copy_EventBackOff);
            m_copy.NormForm += new Copy.delNormForm(m_copy_NormForm);
            m_copy.EventCloseForm += new Copy.delCloseForm(m_copy_EventCloseForm);

            // Blocks the worker thread until the selected operation returns; after DoWork ends,
            // RunWorkerCompleted calls m_copy_AbortForm.
            switch (m_mode)
            {
                case 1: m_copy.Start();
                    break;
                case 2: m_copy.StartArchive();
                    break;
                case 3: m_copy.RestoryArchive();
                    break;
                case 4: m_copy.RallBack();
                    break;
            }

            // The worker is disposed once the copy call returns, which is why every run builds a
            // new one in InitializeBackgroundWorker. The relaunched program's exit
            // (Functions.proc_Exited) may still restore and relaunch: its messages no longer reach
            // this finished worker, whose ReportProgress would throw and stop the restore.
            m_copy.HandleForm -= new Copy.delHandleForm(copy_HandleForm);
            m_copy.EventCopyFile -= new Copy.delCopyFile(m_copy_EventCopyFile);
            m_backgroundWorker.CancelAsync();
            m_backgroundWorker.Dispose();
        }
        /// <summary>
        /// Закрытие формы
        /// </summary>
        void m_copy_EventCloseForm()
        {
            // Code 8: ProgressChanged closes the form.
            m_backgroundWorker.ReportProgress(0, new object[] { 8});
        }
        /// <summary>
        /// Событие о увелечении формы обнолвения.
        /// </summary>
        /// <param name="sizeform"> Флаг значит/маленькая форма</param>
        void m_copy_NormForm(bool sizeform)
        {
            // Code 7 with the flag: true calls NormForm, false calls SmallForm.
            m_backgroundWorker.ReportProgress(0, new object[] { 7, sizeform });
        }
        /// <summary>
        /// Событие окончания откатки обновления
        /// </summary>
        /// <param name="Name"></param>
        void m_copy_EventBackOff(string Name)
        {
            // Code 6 carries the name, which ProgressChanged compares with
            // StaticVariables.BackOffGood.
            m_backgroundWorker.ReportProgress(0, new object[] { 6, Name });
        }
        /// <summary>
        /// Событие очистки списка обновления в протоколе
        /// </summary>
        void m_copy_EventClaerList()
        {
            // Code 1 reaches an empty case in ProgressChanged.
            m_backgroundWorker.ReportProgress(0, new object[] { 1});
        }
        /// <summary>
        /// Событие ошибки обновления. Защита от двойного вызова сообщения
        /// </summary>
        void m_copy_EventErrorCopy()
        {
            // Code 2 puts the form into its error state; the guard against a repeated message is
            // the IndexOf check on Protocol20 in ProgressChanged.
            m_backgroundWorker.ReportProgress(0, new object[] { 2});
        }
        /// <summary>
        /// Событие копирования файла. Добавление сообщения в протокол
        /// </summary>
        /// <param name="Name"></param>
        void m_copy_EventCopyFile(string Name)
        {
            // Only a change of name is reported: the names "a", "a", "b" post two messages. The
            // array has just two elements, so ProgressChanged finds no mode at index 2 and colours
            // the line by its bracket tag.
            if (m_name != Name)
            {
                m_backgroundWorker.ReportProgress(0, new object[] { 3, Name });
            }

            m_name = Name;
        }
        /// <summary>
        /// Событие скрытия формы
        /// </summary>
        void m_copy_HideForm()
        {
            m_backgroundWorker.ReportProgress(0, new object[] { 5 });
        }
        /// <summary>
        /// Событие закрытия формы
        /// </summary>
        void m_copy_AbortForm()
        {
            // Reached from the worker thread (Copy event) and from the UI thread (completed event,
            // Cancel button); BeginInvoke reruns it on the UI thread without waiting, so the
            // worker thread is not held up.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(m_copy_AbortForm));
                return;
            }
            StopAnimation();
            // CancelAsync only sets CancellationPending; DoWork does not read it, so a copy call
            // already in progress keeps running.
            m_backgroundWorker.CancelAsync();
            flagClose = false;
        }
        /// <summary>
        /// Событие увлечения формы. Добавление сообщения в протокол
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="name"></param>
        void copy_HandleForm(int mode, string name)
        {
            // Three-element message: ProgressChanged reads the mode at index 2 and colours the
            // whole line by it (0 black, 1 green, 2 red).
            m_backgroundWorker.ReportProgress(0, new object[] {3, name, mode});
        }
        #endregion Основной класс копирования
        /// <summary>
        /// Подтверждения завершения потока
        /// </summary>
        void m_backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {   
            // Each worker run ends here, whether its operation returned or threw, so the stopped
            // image is shown after every run.
            m_copy_AbortForm();
        }
        /// <summary>
        /// Основной метод обработки события класса копирования в форме обновления
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>  
        private void m_backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Выбор действия самих событий
            int type = (int)((object[])e.UserState)[0];
            // Element 0 of the array is the message code set by the forwarding handlers above; the
            // remaining elements depend on the code.
            switch (type)
            {
                // Ошибка копирования
                case 2:
                    StopAnimation();
                    // Error state: Update becomes "Повторить" and Cancel becomes "Откатить", which
                    // makes btnCancel_Click start a restore instead of closing.
                    btnUpdate.Enabled = true;
                    btnUpdate.Text = "Повторить";
                    btnCancel.Text = "Откатить";
                    // Protocol20 is added only if it is not already in the log, so repeated error
                    // events show it once.
                    if (rtbProtocol.Text.IndexOf(Protocol20) == -1)
                    {
                        AddTextToProtocol(0, Protocol20);
                    }
                    m_backgroundWorker.CancelAsync();
                    m_backgroundWorker.Dispose();
                    break;
                // Добавление текста
                case 3:
                    string str = ((object[])e.UserState)[1].ToString();
                    // Фильтрация текста
                    string tt = "\n" + str;
                    if (rtbProtocol.Text == "")
                    {
                        tt = str;
                    }
                    // If this exact text already appears in the log the message is dropped, and
                    // the recolouring below is skipped because the text is unchanged.
                    if (rtbProtocol.Text.IndexOf(tt) != -1)
                    {
                        return;                        
                    }
                    rtbProtocol.Text += tt;
                    // Определение типа добавляемого файла
                    try
                    {
                        // Messages from copy_HandleForm carry a mode at index 2; those from
                        // m_copy_EventCopyFile have only two elements, so the index throws and the
                        // catch stores ranges from the bracket tag instead.
                        int mode = (int)((object[])e.UserState)[2];
                        FillArrays(mode, tt);
                    }
                    catch
                    {
                        FillArrays(tt);
                    }
                    
                    // Покраска текста
                    rtbProtocol.Select(0, rtbProtocol.Text.Length);
                    rtbProtocol.SelectionColor = Color.Black;
                    FillingText();
                    // Скролим текст
                    rtbProtocol.SelectionStart = rtbProtocol.Text.Length;
                    rtbProtocol.ScrollToCaret();
                    break;
                // Добавление текста
                case 4:
                    string str1 = ((object[])e.UserState)[1].ToString();
                    // Unlike code 3, this appends with no duplicate check and no recolouring.
                    rtbProtocol.Text += "\n" + str1;
                    // Скролим текст
                    rtbProtocol.SelectionStart = rtbProtocol.Text.Length;
                    rtbProtocol.ScrollToCaret();
                    break;
                // Скрываем
                case 5:
                    flagClose = false;
                    // Opacity 0 makes the window invisible while it stays open, so later messages
                    // are still processed.
                    this.Opacity = 0;
                    break;
                // откат обновления
                case 6:
                        string name = ((object[])e.UserState)[1].ToString();
                        if (name == StaticVariables.BackOffGood)
                        {
                        }
                    break;
                // Form Size
                case 7:
                        bool formSize = (bool)((object[])e.UserState)[1];
                        if (formSize)
                        {
                            NormForm();
                        }
                        else
                        {
                            SmallForm();
                        }
                    break;
                // Closing Form
                case 8:
                    flagClose = false;
                    // Runs on the UI thread as a posted message, so closing from a Copy event
                    // needs no Invoke.
                    Close();
                    break;
                case 1:                    
                    break;
            }
        }
        /// <summary>
        /// Очищение текста из протокола и удаление из форматированного текста смен цвета
        /// </summary>
        void ClearText()
        {
            m_fileBusy.Clear();
            m_fileRecovery.Clear();
            m_fileAdd.Clear();
            m_fileDelete.Clear();
            m_fileUpdate.Clear();
        }

        /// <summary>
        /// Чистим протокол обновления только с ошибками
        /// </summary>
        void ClearTextBusyFiles()
        {
            // Cuts the log right after the "Архив создан." marker so the lines of the failed run
            // are gone before a retry. If the marker is missing, IndexOf gives -1 and the cut
            // falls at the marker's length minus one.
            string findString = "Архив создан.";
            string protocol = rtbProtocol.Text;
            int i = protocol.IndexOf(findString) + findString.Length;
            protocol = protocol.Substring(0, i);
            rtbProtocol.Text = protocol;

            // In each colour list the first value greater than the cut offset and everything after
            // it are removed, which also ends that loop because Count becomes h; start and length
            // entries are both checked.
            for (int h = 0; h < m_fileBusy.Count; h++ )
            {
                if (m_fileBusy[h] > i)
                {
                    m_fileBusy.RemoveRange(h, m_fileBusy.Count - h);
                }
            }
            for (int h = 0; h < m_fileRecovery.Count; h++)
            {
                if (m_fileRecovery[h] > i)
                {
                    m_fileRecovery.RemoveRange(h, m_fileRecovery.Count - h);
                }
            }
            for (int h = 0; h < m_fileAdd.Count; h++)
            {
                if (m_fileAdd[h] > i)
                {
                    m_fileAdd.RemoveRange(h, m_fileAdd.Count - h);
                }
            }
            for (int h = 0; h < m_fileDelete.Count; h++)
            {
                if (m_fileDelete[h] > i)
                {
                    m_fileDelete.RemoveRange(h, m_fileDelete.Count - h);
                }
            }
            for (int h = 0; h < m_fileUpdate.Count; h++)
            {
                if (m_fileUpdate[h] > i)
                {
                    m_fileUpdate.RemoveRange(h, m_fileUpdate.Count - h);
                }
            }
            // Возобновление главного события
            m_copy.HandleForm -= new Copy.delHandleForm(copy_HandleForm);
            // Removing and then adding leaves a single copy_HandleForm subscription if there was
            // one, and adds it back if the end of DoWork had removed it.
            m_copy.HandleForm += new Copy.delHandleForm(copy_HandleForm);
        }

        /// <summary>
        /// Заполнение массивов позиции и длины текста для покраски текста
        /// </summary>
        /// <param name="tt"></param>
        void FillArrays(string tt)
        {
            // The tag is everything up to and including the first "]", with the newline stripped:
            // "\n[Удален] x" gives "[Удален]". Text without "]" gives an empty tag, and no range
            // is stored.
            string str = (string)tt.Substring(0, tt.IndexOf("]") + 1);
            // Фильтрация текста
            str = str.Replace("\n", "");
            switch(str)
            {
                case "[Добавлен]":
                    // A pair is stored as start, then length. The start is where tt begins: after
                    // appending 30 characters to a 70-character log the text is 100 long, so the
                    // start is 70. The length is the tag constant's length plus one for the
                    // leading newline of tt.
                    m_fileAdd.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileAdd.Add(Functions.FILE_ADD.Length +1);
                    break;
                case "[Удален]":
                    m_fileDelete.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileDelete.Add(Functions.FILE_DELETE.Length + 1);
                    break;
                case "[Занят]":
                    m_fileBusy.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileBusy.Add(Functions.FILE_BUSY.Length + 1);
                    break;
                case "[Обновлен]":
                    m_fileUpdate.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileUpdate.Add(Functions.FILE_UPDATE.Length + 1);
                    break;
                case "[Восстановлен]":
                    m_fileRecovery.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileRecovery.Add(Functions.FILE_RECOVERY.Length + 1);
                    break;
            }
        }
        /// <summary>
        /// This overload colours the whole appended text, not just a tag: 0 goes to m_fileNone
        /// (black), 1 to m_fileAdd (green), 2 to m_fileBusy (red); any other value stores nothing.
        /// </summary>
        void FillArrays(int color, string tt)
        {
            switch (color)
            {
                case 0:
                    m_fileNone.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileNone.Add(tt.Length);
                    break;
                case 1:
                    m_fileAdd.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileAdd.Add(tt.Length);
                    break;
                case 2:
                    m_fileBusy.Add(rtbProtocol.Text.Length - tt.Length);
                    m_fileBusy.Add(tt.Length);
                    break;
            }
        }
        /// <summary>
        /// Заполнение точек для покраски текста
        /// </summary>
        void FillingText()
        {
            // Занят
            for(int i = 0; i < m_fileBusy.Count; i++)
            {
                // Each list holds pairs, so the body reads entries i and i + 1, and the extra i++
                // moves on to the next pair; the lists must have even length. Passes run red
                // first, then the green lists, then black, and a later pass wins where ranges
                // overlap.
                if (m_fileBusy.Count != 0)
                {
                    rtbProtocol.SelectionStart = m_fileBusy[i];
                    rtbProtocol.SelectionLength = m_fileBusy[i + 1];
                    rtbProtocol.SelectionColor = Color.Red;
                    i++;
                }
            }
            // Восстановлен
            for (int i = 0; i < m_fileRecovery.Count; i++ )
            {
                if (m_fileRecovery.Count != 0)
                {
                    rtbProtocol.SelectionStart = m_fileRecovery[i];
                    rtbProtocol.SelectionLength = m_fileRecovery[i + 1];
                    rtbProtocol.SelectionColor = Color.Green;
                    i++;
                }
            }
            // Добавлен
            for (int i = 0; i < m_fileAdd.Count; i++)
            {
                if (m_fileAdd.Count != 0)
                {
                    rtbProtocol.SelectionStart = m_fileAdd[i];
                    rtbProtocol.SelectionLength = m_fileAdd[i + 1];
                    rtbProtocol.SelectionColor = Color.Green;
                    i++;
                }
            }
            // Удален
            for (int i = 0; i < m_fileDelete.Count; i++)
            {
                if (m_fileDelete.Count != 0)
                {
                    rtbProtocol.SelectionStart = m_fileDelete[i];
                    rtbProtocol.SelectionLength = m_fileDelete[i + 1];
                    rtbProtocol.SelectionColor = Color.Green;
                    i++;
                }
            }
            // Обновлен
            for (int i = 0; i < m_fileUpdate.Count; i++)
            {
                if (m_fileUpdate.Count != 0)
                {
                    rtbProtocol.SelectionStart = m_fileUpdate[i];
                    rtbProtocol.SelectionLength = m_fileUpdate[i + 1];
                    rtbProtocol.SelectionColor = Color.Green;
                    i++;
                }
            }
            for (int i = 0; i < m_fileNone.Count; i++)
            {
                if (m_fileUpdate.Count != 0)
                {
                    rtbProtocol.SelectionStart = m_fileNone[i];
                    rtbProtocol.SelectionLength = m_fileNone[i + 1];
                    rtbProtocol.SelectionColor = Color.Black;
                    i++;
                }
            }
        }
        /// <summary>
        /// Обработка полученных обновлений
        /// </summary>
        /// <param name="list"></param>
        private void ShowVersion(List<UpdateInfo> list)
        {
            btnUpdate.Enabled = true;
            if (list.Count == 1)
            {
                label1.Text = "Доступная версия:";
                lbVersion.Text = list[0].VersionString;
                cmbVersion.Visible = false;
                lbVersion.Visible = true;
                lbVersion.Enter += new EventHandler(lbVersion_Enter);
            }
            else
            {
                cmbVersion.DropDownWidth = list[0].VersionString.Length * 6;
                lbVersion.Visible = false;
                lbVersion.Text = string.Empty;
                cmbVersion.Visible = true;
                cmbVersion.DataSource = list;
                cmbVersion.DisplayMember = "VersionString";
                cmbVersion.ValueMember = "Version";
                cmbVersion.SelectedIndexChanged += new EventHandler(cmbVersion_SelectedIndexChanged);
            }

        }

        void lbVersion_Enter(object sender, EventArgs e)
        {
        }

        void cmbVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #region Изменение формы
        /// <summary>
        /// Маленькая форма.
        /// </summary>
        private void SmallForm()
        {
        }
        /// <summary>
        /// Нормальная форма обновления.
        /// </summary>
        private void NormForm()
        {
        }
        #endregion Изменение формы

        #region Animation
        /// <summary>
        /// Запускает анимацию обновления
        /// </summary>
        private void ShowAnimation()
        {
            // Both PictureBoxes share the same location and size, so showing one and hiding the
            // other swaps the stopped image for the running one. Update is disabled while a run is
            // in progress.
            pbProgress.Visible = true;
            pbProgressStop.Visible = false;
            btnUpdate.Enabled = false;
        }
        /// <summary>
        /// Оснавливает анимацию обновления
        /// </summary>
        private void StopAnimation()
        {

            // Swaps back to the stopped image; the button states are left to the caller.
            pbProgressStop.Visible = true;
            pbProgress.Visible = false;
        }
        #endregion Animation
        #endregion Methods
        #region Events

        #region EventControl
        /// <summary>
        /// Отмена обновления
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The text "Отмена" means the form is not in the error state, so the run is aborted
            // and the form closed. After an error the text is "Откатить", and a click starts a
            // restore (mode 3) only when Copydir is Archive; the text is reset so a second click
            // closes.
            if (btnCancel.Text == "Отмена")
            {
                m_copy_AbortForm();
                this.Close();
                return;
            }
            switch(m_copy.Copydir)
            {
                case AdminToolsEnum.StartApp.Archive:
                    ShowAnimation();
                    m_mode = 3;
                    btnCancel.Text = "Отмена";
                    // Re-enabled as a retry right after ShowAnimation disabled it.
                    btnUpdate.Enabled = true;
                    btnUpdate.Text = "Повторить";
                    InitializeBackgroundWorker();
                    break;
            }
        }
        /// <summary>
        /// Старт обновления
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            switch (m_copy.Copydir)
            {
                // Retry acts only for Archive: it reruns the archive step (mode 2) after trimming
                // the log.
                case AdminToolsEnum.StartApp.Archive:
                    ShowAnimation();
                    m_mode = 2;
                    // Trimming happens before the new worker starts, so the cut log and colour
                    // lists are in place before its messages arrive.
                    ClearTextBusyFiles();
                    InitializeBackgroundWorker();
                    break;
            }
        }        
        #endregion EventControl

        #region Invoke
        /// <summary>
        /// Добавление текста в протакол
        /// </summary>
        /// <param name="color"></param>
        /// <param name="text"></param>
        private void AddTextToProtocol(int color, string text)
        { 
            // Appends the text as given, with no newline added, then stores its range through the
            // mode overload of FillArrays and recolours the whole log.
            rtbProtocol.Text += text;
            // Определение типа добавляемого файла
            FillArrays(color, text);
            // Покраска текста
            rtbProtocol.Select(0, rtbProtocol.Text.Length);
            rtbProtocol.SelectionColor = Color.Black;
            FillingText();
            // Скролим текст
            rtbProtocol.SelectionStart = rtbProtocol.Text.Length;
            rtbProtocol.ScrollToCaret();
        }
        #endregion Invoke
        #endregion Events
        #region Protocol
        // Массивы для раскраски
        private List<int> m_fileBusy = new List<int>();
        /// <summary>
        /// Every list is a flat sequence of start, length pairs into rtbProtocol.Text; these
        /// offsets become invalid if text before them is removed, which is why ClearTextBusyFiles
        /// cuts the lists together with the text.
        /// </summary>
        private List<int> m_fileRecovery = new List<int>();
        private List<int> m_fileAdd = new List<int>();
        private List<int> m_fileDelete = new List<int>();
        private List<int> m_fileUpdate = new List<int>();
        /// <summary>
        /// Black ranges, filled only by the mode-0 overload of FillArrays.
        /// </summary>
        private List<int> m_fileNone = new List<int>();

        private const string Protocol1 = "> Cоединение с сервером обновлений...";
        private const string Protocol2 = "   Соединение установлено.";
        private const string Protocol3 = "   Сервер обновлений не доступен.";
        private const string Protocol4 = "> Определение новой версии...";
        private const string Protocol5 = "   Версии для обновления не найдены.";
        private const string Protocol6 = "   Вы используете актуальную версию.";
        private const string Protocol7 = "   Найдена новая версия.";
        private const string Protocol8 = "   Найдены новые версии.";
        private const string Protocol9 = "> Получение списка файлов на сервере...";
        private const string Protocol10 = "   Файлы отсутствуют.";
        private const string Protocol11 = "   Список файлов получен.";
        private const string Protocol12 = "   На сервере отсутствуют файлы для обновления.";
        private const string Protocol13 = "Несколько ваших файлов отличаются от файлов на сервере. Для обновления нажмите кнопку \"Обновить\", для продолжения работы – \"Отмена\".";
        private const string Protocol14 = "Обновление не требуется.";
        private const string Protocol15 = "> Загрузка файлов...";
        private const string Protocol16 = "   Файлы загружены.";
        private const string Protocol17 = "> Закрытие приложения...";
        private const string Protocol18 = "Обновление не требуется, но доступна новая базовая версия.";
        /// <summary>
        /// Begins with two newlines to set it apart from the file lines above. In the error state
        /// it is appended with colour 0, so it stays black.
        /// </summary>
        private const string Protocol20 = "\n\n  Один или несколько файлов заняты, попробуйте освободить файлы и повторить операцию.";
        #endregion Protocol

    }
}
