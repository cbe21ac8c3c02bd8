/*
 * Holds one shared instance with terminal settings read from appSettings and the current patient
 * session. InitializeSettings must run first: it fills the settings and starts a one-second UI
 * timer. Each tick counts seconds while any window other than the main one is visible, and at
 * InactiveWindowTimeout it calls CloseForm. CloseForm closes those windows and clears the patient,
 * LPU, branch and specialities. PrintTalon opens the schedule dialog, prints through Print only
 * when PrintMode is Terminal, and then shows a success window.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using WinTerminal.MsgServiceReference;

namespace WinTerminal
{
    /// <summary>
    /// Кто печатает талон после записи.
    /// </summary>
    public enum PrintMode
    {
        /// <summary>
        /// Талон не печатается.
        /// </summary>
        None = 0,

        /// <summary>
        /// Талон печатает терминал на принтере по умолчанию.
        /// </summary>
        Terminal = 1,

        /// <summary>
        /// Талон печатает сервер.
        /// </summary>
        Server = 2
    }

    /// <summary>
    /// Настройки терминала из App.config и данные текущего сеанса пациента.
    /// </summary>
    public class AppData
    {
        /// <summary>
        /// Created when the type initializes; the private constructor stops any other instance from
        /// being made.
        /// </summary>
        public static AppData Current { get; } = new AppData();

        /// <summary>
        /// Секунды без действий пациента.
        /// </summary>
        private int inactiveSeconds;

        /// <summary>
        /// Null until InitializeSettings runs, so no inactivity counting happens before then.
        /// </summary>
        private DispatcherTimer inactiveTimer;

        private AppData()
        {
            // Created once and later only cleared, so any code holding this collection keeps
            // seeing its changes.
            Specialitys = new ObservableCollection<Speciality>();
        }

        #region Настройки

        public int LpuCode { get; private set; }
        public bool IsPolicyWithSeria { get; private set; }
        public bool IsLpuOnly { get; private set; }
        public bool IsRegOnly { get; private set; }
        public bool IsShowOverduePolicies { get; private set; }
        public bool IsBarCodeReaderNeeded { get; private set; }
        public string COMPort { get; private set; }
        public bool IsCardReaderNeeded { get; private set; }
        public string PolicyCardInfoText { get; private set; }
        public string PolicyInfoText { get; private set; }
        public string CRT288Device { get; private set; }
        public string PolicyCardReader { get; private set; }
        public bool IsShowProfile { get; private set; }
        public int Region { get; private set; }
        public bool IsTicketInfoNeeded { get; private set; }
        public string TicketInfoText { get; private set; }
        public PrintMode PrintMode { get; private set; }
        public int PrintTalonType { get; private set; }
        public string TerminalAddress { get; private set; }
        public string ContractText { get; private set; }

        /// <summary>
        /// Через сколько секунд без действий окна поверх главного закрываются; 0 - никогда.
        /// </summary>
        public int InactiveWindowTimeout { get; private set; }

        #endregion

        #region Сеанс

        public PatientInfo Patient { get; set; }
        public PatientLpuInfo SelectedLpu { get; set; }
        public BranchInfo SelectedBranch { get; set; }

        /// <summary>
        /// Способ входа пациента; 2 - по карте полиса, главное окно напоминает забрать полис.
        /// </summary>
        public int LogonType { get; set; }

        public ObservableCollection<Speciality> Specialitys { get; private set; }

        #endregion

        /// <summary>
        /// Читает настройки appSettings из App.config и запускает таймер бездействия.
        /// </summary>
        public void InitializeSettings()
        {
            LpuCode = Setting("LpuCode", 0);
            IsPolicyWithSeria = Setting("IsPolicyWithSeria", false);
            IsLpuOnly = Setting("IsLpuOnly", false);
            IsRegOnly = Setting("IsRegOnly", false);
            IsShowOverduePolicies = Setting("IsShowOverduePolicies", false);
            IsBarCodeReaderNeeded = Setting("IsBarCodeReaderNeeded", false);
            COMPort = Setting("COMPort", "auto");
            IsCardReaderNeeded = Setting("IsCardReaderNeeded", false);
            PolicyCardInfoText = Setting("PolicyCardInfoText", string.Empty);
            PolicyInfoText = Setting("PolicyInfoText", string.Empty);
            CRT288Device = Setting("CRT288Device", string.Empty);
            PolicyCardReader = Setting("PolicyCardReader", string.Empty);
            IsShowProfile = Setting("IsShowProfile", false);
            Region = Setting("Region", 0);
            IsTicketInfoNeeded = Setting("IsTicketInfoNeeded", false);
            TicketInfoText = Setting("TicketInfoText", string.Empty);
            // Parsing ignores case, so "terminal" works; a numeric string such as "1" also parses.
            // An unknown name throws ArgumentException, which stops InitializeSettings before the
            // timer starts.
            PrintMode = (PrintMode)Enum.Parse(typeof(PrintMode), Setting("PrintMode", "None"), true);
            PrintTalonType = Setting("PrintTalonType", 0);
            TerminalAddress = Setting("TerminalAddress", string.Empty);
            ContractText = Setting("ContractText", string.Empty);
            InactiveWindowTimeout = Setting("InactiveWindowTimeout", 0);

            // A one-second interval makes inactiveSeconds a count of seconds. DispatcherTimer
            // ticks on the UI thread, so the tick handler can touch windows directly.
            inactiveTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            inactiveTimer.Tick += InactiveTimer_Tick;
            inactiveTimer.Start();
        }

        /// <summary>
        /// A missing key returns the default. A present value is converted with invariant culture:
        /// for bool, "true" or "False" parse; for int, an empty or non-numeric value throws
        /// FormatException.
        /// </summary>
        private static T Setting<T>(string key, T defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Имя шаблона основного талона, которое App.config задает для этого типа талона.
        /// </summary>
        public string GetMainTalonTemplateName(int type)
        {
            // For example, type 1 reads key "MainTalonTemplate1". A missing key gives an empty
            // string.
            return ConfigurationManager.AppSettings["MainTalonTemplate" + type] ?? string.Empty;
        }

        /// <summary>
        /// Windows call this on user input, as CancelWindow does, so an active patient never hits
        /// the timeout.
        /// </summary>
        public void ResetInactiveWindowTimerCounter()
        {
            inactiveSeconds = 0;
        }

        private void InactiveTimer_Tick(object sender, EventArgs e)
        {
            // Секунды считаются, только пока поверх главного окна открыто другое окно.
            if (!Application.Current.Windows.Cast<Window>().Any(x => x != Application.Current.MainWindow && x.IsVisible))
            {
                // The count restarts from zero each time an overlay window appears, rather than
                // adding up across separate windows.
                inactiveSeconds = 0;
                return;
            }

            inactiveSeconds++;
            // A timeout of 0 disables closing. With 60, the 60th straight tick with an overlay
            // open closes it.
            if (InactiveWindowTimeout > 0 && inactiveSeconds >= InactiveWindowTimeout)
            {
                CloseForm();
            }
        }

        /// <summary>
        /// Возврат на стартовый экран: закрывает все окна кроме главного, очищает сеанс и ввод
        /// главного окна. Способ входа сбрасывает главное окно, напомнив забрать полис.
        /// </summary>
        public void CloseForm()
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;
            // Calls from another thread are re-run synchronously on the UI thread, because windows
            // may only be closed there.
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new Action(CloseForm));
                return;
            }

            Window main = Application.Current.MainWindow;
            // ToList takes a snapshot because closing windows changes Application.Windows during
            // the loop. Closing a modal dialog makes its ShowDialog return false, so callers such
            // as PrintTalon stop.
            foreach (Window window in Application.Current.Windows.Cast<Window>().Reverse().ToList())
            {
                if (window != main)
                    window.Close();
            }

            Patient = null;
            SelectedLpu = null;
            SelectedBranch = null;
            Specialitys.Clear();
            inactiveSeconds = 0;

            // If the main window is not a MainWindow, its input is left as is.
            MainWindow mainWindow = main as MainWindow;
            if (mainWindow != null)
                mainWindow.Clear();
        }

        /// <summary>
        /// Запись к специалисту: окно расписания, после записи - печать талона, если его печатает
        /// терминал, и сообщение об успешной записи.
        /// </summary>
        public void PrintTalon(Speciality speciality, bool funcBy)
        {
            SheduleWindow shedule = new SheduleWindow(speciality, funcBy);
            // Both false and null from ShowDialog mean no record was made, so nothing is printed
            // or shown.
            if (shedule.ShowDialog() != true)
                return;

            RecordInfo ticket = shedule.Ticket;
            // In None or Server mode nothing prints here, but the success window still appears.
            if (PrintMode == PrintMode.Terminal)
                Print(ticket, speciality);

            var sw = new SucsessWindow(string.Format(
                "Запись прошла успешно.\r\nВрач: {0}\r\nНомер талона: {1}\r\nДата приема: {2}\r\nВремя приема: {3}\r\n",
                ticket.Resource, ticket.TicketNumber, ticket.TicketDate, ticket.TicketTime));
            sw.ShowDialog();
        }

        /// <summary>
        /// Печатает талон на принтере по умолчанию.
        /// </summary>
        private void Print(RecordInfo ticket, Speciality speciality)
        {
            try
            {
                var document = new FlowDocument { FontSize = 12, PagePadding = new Thickness(20) };
                // Without a selected branch, the two branch lines print as empty paragraphs.
                string[] lines =
                {
                    "ТАЛОН НА ПРИЕМ",
                    SelectedBranch == null ? string.Empty : SelectedBranch.LpuName,
                    SelectedBranch == null ? string.Empty : SelectedBranch.BranchName + ", " + SelectedBranch.BranchAddress,
                    "Пациент: " + ticket.FIO,
                    "Специальность: " + speciality.Name,
                    "Врач: " + ticket.Resource,
                    "Номер талона: " + ticket.TicketNumber,
                    "Дата приема: " + ticket.TicketDate,
                    "Время приема: " + ticket.TicketTime,
                    "Код для отмены записи: " + ticket.TicketCode,
                    ticket.Terminal
                };
                foreach (string line in lines)
                    document.Blocks.Add(new Paragraph(new Run(line)));

                var dialog = new PrintDialog { PrintQueue = LocalPrintServer.GetDefaultPrintQueue() };
                // Sets the page width to the printer's printable width so text wraps to the page
                // and not to the FlowDocument default width.
                document.PageWidth = dialog.PrintableAreaWidth;
                dialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, "Талон на прием");
            }
            catch (Exception ex)
            {
                // Any print failure is logged and shown to the patient, but the record stays made
                // because the exception is handled here.
                Trace.WriteLine(string.Format("{0}: Ошибка печати талона. Исключение {1}", DateTime.Now.ToString(), ex.ToString()));
                var err = new ErrorWindow("Не удалось напечатать талон. Запомните номер талона и код для отмены записи.");
                err.ShowDialog();
            }
        }
    }
}
