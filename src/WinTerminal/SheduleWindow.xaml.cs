/*
 * Code-behind for a kiosk dialog that shows one speciality's weekly doctor schedule and returns a
 * booked ticket through Ticket when DialogResult is true. Schedule weeks come from asynchronous
 * MsgClient.GetSheduleByAsync calls, and every reply is rendered by client_GetSheduleByCompleted.
 * Clicking a day opens TicketsWindow at once if AppData.Current.Patient is set. Otherwise the
 * click is stored in selSender, and a policy number is taken from the on-screen keypad or a smart
 * card and sent to LoginAsync. After login the chain runs through client_LoginCompleted,
 * CompareLpus, AfterLogin and client_CheckRecordAvailabilityCompleted, and then reopens the stored
 * day with OpenTickets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using RaldaVia.SmartCard;
using RaldaVia.SmartCard.CRT288;
using WinTerminal.MsgServiceReference;
using RaldaVia.SmartCard.CardInfos;
using CardInfo = RaldaVia.SmartCard.CardInfos.CardInfo;

namespace WinTerminal
{
    /// <summary>
    /// Окно записи
    /// </summary>
    public partial class SheduleWindow
    {
        #region Вспомогательные структуры и классы

        /// <summary>
        /// Plain holder for the fields read from a policy smart card in ScanButton_Click. Only
        /// PolicyNumber is sent on to the server; the other fields are filled but not read again
        /// here.
        /// </summary>
        [Serializable]
        public class CardInformation
        {
            public string LastName;
            public string FirstName;
            public string FatherName;
            public byte? Sex;
            public DateTime? BirthDate;
            public string BirthPlace;
            public string PolicyNumber;
            public DateTime? IssueDate;
            public DateTime? ExpireDate;
            public string SNILS;
        }

        #endregion

        /// <summary>
        /// Данные талона записи
        /// </summary>
        private RecordInfo _ticket;

        /// <summary>
        /// Backing field that ChangeWeek steps by ±7 days. Assigning the CurrentDisplayDate
        /// property instead also refreshes the enabled state of the week buttons.
        /// </summary>
        private DateTime currentDisplayDate;

        /// <summary>
        /// Показываемая на экране дата: начало недели в которой находится текущая выделенная дата
        /// </summary>
        private DateTime CurrentDisplayDate
        {
            get { return currentDisplayDate; }
            // The setter keeps both arrow buttons in step with the shown week, so every assignment
            // must go through the property rather than the field.
            set
            {
                currentDisplayDate = value;

                // Если нет смысла двигать неделю, то кнопки неактивны
                this.prevButton.IsEnabled = currentDisplayDate > DateTime.Now.Date.StartOfWeek(DayOfWeek.Monday);
                // Example: if this week's Monday is M, then prev is disabled while the shown date
                // is M or earlier, and next is disabled once it reaches M+28. Starting from M,
                // four clicks on next are allowed, so five weeks can be browsed.
                this.nextButton.IsEnabled = currentDisplayDate < DateTime.Now.Date.StartOfWeek(DayOfWeek.Monday).AddDays(28);
            }
        }

        /// <summary>
        /// Специальность, по которой надо показать расписание
        /// </summary>
        private Speciality _speciality;

        #region Properties

        /// <summary>
        /// Показывает кнопку ПРОФИЛЬ, если нужно 
        /// </summary>
        public Visibility ProfileVisibility
        {
            // Read each time the binding asks, so it follows the current AppData flag: Visible
            // when IsShowProfile is set, Collapsed otherwise.
            get
            {
                return AppData.Current.IsShowProfile ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stays null unless OpenTickets copies the ticket from an accepted TicketsWindow just
        /// before this window closes with DialogResult true.
        /// </summary>
        public RecordInfo Ticket
        {
            get { return _ticket; }
        }
        /// <summary>
        /// When true, a venue header is shown, the flag is passed to TicketsWindow, and ChangeWeek
        /// always asks for the anonymous schedule even if a patient is logged in.
        /// </summary>
        private bool _funcBy = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the main constructor first, so the window may already be maximized. In WPF,
        /// Width and Height then apply to the restored size.
        /// </summary>
        public SheduleWindow(Speciality speciality, int width, int height)
            : this(speciality)
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// A null speciality leaves the window empty and not maximized, because no schedule is
        /// requested. ChangeWeek also does nothing for it.
        /// </summary>
        public SheduleWindow(Speciality speciality, bool funcBy = false)
        {
            InitializeComponent();

            this._speciality = speciality;
            _funcBy = funcBy;

            if (speciality != null)
            {
                GetShedule();
                if (_funcBy)
                    TB_LpuName.Text = AppData.Current.SelectedBranch.LpuName + "\n" + AppData.Current.SelectedBranch.BranchName + "\n" + speciality.Name;
                WindowState = WindowState.Maximized;
            }
        }

        private void GetShedule()
        {
            // Now (with time of day) is only a provisional value for the arrow buttons and the
            // request date. The reply replaces it with the server's DateBegin.
            DateTime dateTime = CurrentDisplayDate = DateTime.Now;
            // A new client and handler per request; each reply is rendered by the same completion
            // handler.
            MsgClient client = new MsgClient();
            client.GetSheduleByCompleted +=
                new EventHandler<GetSheduleByCompletedEventArgs>(client_GetSheduleByCompleted);


            // A logged-in patient is sent with their PatientID and the flag 1. Otherwise
            // Guid.Empty and 0 are sent. ChangeWeek uses the same pairs.
            if (AppData.Current.Patient != null)
            {
                client.GetSheduleByAsync(
                    AppData.Current.SelectedLpu.LpuCode,
                    AppData.Current.SelectedBranch.BranchCode,
                    this._speciality.Id,
                    AppData.Current.Patient.PatientID,
                    dateTime,
                    1,
                    AppData.Current.IsRegOnly);
            }
            else
            {
                client.GetSheduleByAsync(
                    AppData.Current.SelectedLpu.LpuCode,
                    AppData.Current.SelectedBranch.BranchCode,
                    this._speciality.Id,
                    Guid.Empty,
                    dateTime,
                    0,
                    AppData.Current.IsRegOnly);
            }
        }

        /// <summary>
        /// Runs for both the initial load and every week change. The shown week is whatever
        /// DateBegin the server returns, not the date that was requested.
        /// </summary>
        void client_GetSheduleByCompleted(object sender, GetSheduleByCompletedEventArgs e)
        {
            if (e.Error == null && e.Result != null && e.Result.Success)
            {
                // Все нормально
                // Отобразить неделю начиная с понедельника
                DateTime today = CurrentDisplayDate = e.Result.DateBegin;

                // Builds seven column headers starting at DateBegin: the upper-cased day
                // abbreviation in the current culture, a line break, then a two-digit day and
                // month.
                List<string> dayList = new List<string>(7);
                for (int i = 0; i < 7; i++)
                {
                    dayList.Add(today.AddDays(i).ToString("ddd").ToUpper() + "\r\n" + today.AddDays(i).ToString("dd.MM"));
                }

                this.dayNames.ItemsSource = dayList;
                // With no doctors the list is hidden and noLabel is shown instead. Hidden, not
                // Collapsed, keeps the layout space.
                this.scrool.Visibility = e.Result.Doctors.Count() > 0 ? Visibility.Visible : Visibility.Hidden;
                this.noLabel.Visibility = e.Result.Doctors.Count() > 0 ? Visibility.Hidden : Visibility.Visible;
                this.Speclist.ItemsSource = e.Result.Doctors;
            }
            else
            {
                // A failed call has no Result to read, so the error text comes from e.Error.
                Trace.WriteLine(e.Error != null ?
                    string.Format("{0}: Ошибка получения расписания. Исключение {1}", DateTime.Now.ToString(), e.Error.ToString()) :
                    string.Format("{0}: Ошибка получения расписания. Исключение {1}", DateTime.Now.ToString(), e.Result.ErrorText));

                // Connection failures get a fixed message. Server-side failures show the server's
                // ErrorText.
                ErrorWindow ew = new ErrorWindow(e.Error != null ? "Ошибка связи!" : e.Result.ErrorText);
                ew.ShowDialog();
            }
        }

        /// <summary>
        /// Only a Border named "br" whose DataContext is a Day with a non-empty TicketFullCount
        /// opens tickets. Other senders, and days with an empty count, only reset the inactivity
        /// counter.
        /// </summary>
        private void OpenTickets(object sender)
        {
            if (sender is Border && ((Border)sender).Name == "br" && ((Border)sender).DataContext is Day)
            {
                if (((Day)((Border)sender).DataContext).TicketFullCount != "")
                {
                    // Undoes the login-pad state set by StackPanel_MouseLeftButtonDown, because
                    // this is also reached after a successful login.
                    LoginPad.Visibility = Visibility.Hidden;
                    scrool.IsEnabled = true;
                    // Modal ticket picker for the clicked Day, fixed at 800×800, with the _funcBy
                    // flag passed through.
                    TicketsWindow ticks = new TicketsWindow(((Day)((Border)sender).DataContext), 800, 800, _funcBy);
                    var res = ticks.ShowDialog();
                    // A null or false result from TicketsWindow keeps this window open on the
                    // schedule.
                    if (res.GetValueOrDefault(false))
                    {
                        _ticket = ticks.Ticket;
                        // Setting DialogResult ends this window's own ShowDialog, and the caller
                        // then reads Ticket.
                        this.DialogResult = true;
                        this.Close();
                    }
                }
            }
            // Runs for every click, whether or not a ticket window opened.
            AppData.Current.ResetInactiveWindowTimerCounter();
        }

        /// <summary>
        /// Entry point for a day click. An anonymous user is first shown the login pad, and the
        /// click is replayed after login through selSender.
        /// </summary>
        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (AppData.Current.Patient != null)
            {
                OpenTickets(sender);
            }
            else
            {
                // Same filter as OpenTickets, so the login pad never opens for a day that could
                // not open tickets.
                if (sender is Border && ((Border)sender).Name == "br" && ((Border)sender).DataContext is Day)
                {
                    if (((Day)((Border)sender).DataContext).TicketFullCount != "")
                    {
                        // Every opening of the pad starts from an empty field with the not-found
                        // label hidden.
                        this.policy.Clear();
                        this.no_policy.Visibility = Visibility.Hidden;
                        LoginPad.Visibility = Visibility.Visible;
                        // Only the prompt text depends on the region setting; the keypad input is
                        // handled the same way either way.
                        if (AppData.Current.Region == 1)
                        {
                            tb_Message.Text = "Серия и номер полиса";
                        }
                        else
                        {
                            tb_Message.Text = "Номер полиса";
                        }
                        // Disabling the schedule stops another day from being clicked while the
                        // pad is up. OpenTickets and CancelButton_Click enable it again.
                        scrool.IsEnabled = false;
                        if (sender is Border && ((Border)sender).Name == "br" && ((Border)sender).DataContext is Day)
                        {
                            if (((Day)((Border)sender).DataContext).TicketFullCount != "")
                            {
                                // Remembered for AfterLogin and
                                // client_CheckRecordAvailabilityCompleted, which both cast it back
                                // to a Border and read its Day.
                                this.selSender = sender;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set only by a day click on the anonymous path. Cancelling the pad does not clear it.
        /// </summary>
        private object selSender;

        #endregion

        #region Event Handlers
        /// <summary>
        /// Следующая неделя
        /// </summary>
        private void ButtonNextWeek_Click(object sender, RoutedEventArgs e)
        {
            ChangeWeek(true);
        }

        /// <summary>
        /// Предыдущая неделя
        /// </summary>
        private void ButtonPrevWeek_Click(object sender, RoutedEventArgs e)
        {
            ChangeWeek(false);
        }

        /// <summary>
        /// Предыдущая/следующая неделя
        /// </summary>
        private void ChangeWeek(bool inc)
        {
            // The setter also rechecks the arrow limits, so the buttons disable themselves at the
            // edges of the allowed range.
            if (inc)
                CurrentDisplayDate = currentDisplayDate.AddDays(7);
            else
                CurrentDisplayDate = currentDisplayDate.AddDays(-7);

            // Reads the new value back after the setter runs. It is Monday-based only if the
            // server's DateBegin was.
            DateTime weekStart = CurrentDisplayDate;
            if (_speciality != null)
            {
                MsgClient client = new MsgClient();
                // Unlike GetShedule, _funcBy forces the anonymous pair (Guid.Empty, 0) even when a
                // patient is logged in.
                if (_funcBy || AppData.Current.Patient == null)
                {
                    client.GetSheduleByCompleted +=
                        new EventHandler<GetSheduleByCompletedEventArgs>(client_GetSheduleByCompleted);

                    client.GetSheduleByAsync(
                        AppData.Current.SelectedLpu.LpuCode,
                        AppData.Current.SelectedBranch.BranchCode,
                        this._speciality.Id,
                        Guid.Empty,
                        weekStart,
                        0,
                        AppData.Current.IsRegOnly);
                }
                else
                {
                    client.GetSheduleByCompleted +=
                        new EventHandler<GetSheduleByCompletedEventArgs>(client_GetSheduleByCompleted);

                    client.GetSheduleByAsync(
                        AppData.Current.SelectedLpu.LpuCode,
                        AppData.Current.SelectedBranch.BranchCode,
                        this._speciality.Id,
                        AppData.Current.Patient.PatientID,
                        weekStart,
                        1,
                        AppData.Current.IsRegOnly);
                }
            }

            AppData.Current.ResetInactiveWindowTimerCounter();
        }

        /// <summary>
        /// Назад
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Leaves Ticket null, which tells the caller that no record was made.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Keypad input for the policy number. Each button's Tag must be a string: a digit, "&lt;",
        /// "C" or something ignored.
        /// </summary>
        private void NumberButton_Click(object sender, RoutedEventArgs e)
        {
            // The direct casts throw if a non-Button sender or a non-string Tag is wired to this
            // handler.
            Button b = (Button)sender;
            string buttonTag = (string)b.Tag;
            switch (buttonTag)
            {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                    // Digits stop being added once the TextBox's MaxLength is reached.
                    if (this.policy.Text.Length < this.policy.MaxLength)
                        this.policy.Text += buttonTag;
                    break;
                case "<":
                    // Backspace: with one or zero characters the field simply becomes empty, so
                    // Substring is never called on an empty string.
                    if (this.policy.Text.Length > 1)
                        this.policy.Text = this.policy.Text.Substring(0, this.policy.Text.Length - 1);
                    else
                        this.policy.Text = string.Empty;
                    break;
                case "C":
                    this.policy.Text = string.Empty;
                    break;
                default:
                    break;
            }
            // Any key press hides the "policy not found" label left by an earlier attempt.
            this.no_policy.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sends the typed policy number to LoginAsync with final argument 1. The card path in
        /// ScanButton_Click sends 2. Both replies go to client_LoginCompleted.
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            this.loader.Visibility = Visibility.Visible;
            MsgClient client = new MsgClient();
            client.LoginCompleted += new EventHandler<LoginCompletedEventArgs>(client_LoginCompleted);
            client.LoginAsync(policy.Text, AppData.Current.LpuCode, false, AppData.Current.IsPolicyWithSeria, AppData.Current.IsLpuOnly, AppData.Current.IsRegOnly, DateTime.Now, 1);
        }

        /// <summary>
        /// Shared by keypad and card logins. The loader is hidden first so every branch below
        /// leaves it off.
        /// </summary>
        private void client_LoginCompleted(object sender, LoginCompletedEventArgs e)
        {
            this.no_policy.Visibility = Visibility.Hidden;
            this.loader.Visibility = Visibility.Hidden;

            // Only the first result entry's Success decides whether the whole reply counts as a
            // success.
            if (e.Error != null)
            {
                Trace.WriteLine(string.Format("{0}: Ошибка логина. Исключение {1}", DateTime.Now.ToString(), e.Error.ToString()));
                ErrorWindow ew = new ErrorWindow("Нет связи с сервером");
                ew.ShowDialog();
            }
            else if (e.Result != null && e.Result.Count() > 0 && e.Result[0].Success)
            {
                // Все нормально
                PatientInfo[] res = null;
                // Overdue policies are dropped unless the setting allows them. If every entry was
                // overdue, the user sees "not found".
                if (AppData.Current.IsShowOverduePolicies)
                {
                    res = e.Result;
                }
                else
                {
                    res = e.Result.Where(x => x.isPolicyOverdue == false).ToArray();
                }
                // Zero matches gives a message, one match logs in directly, and several open
                // ChangeCardWindow to pick one.
                if (res.Count() == 0)
                {
                    var ew = new ErrorWindow("Полис не найден", "Ошибка");
                    ew.ShowDialog();
                }
                else if (res.Count() == 1)
                {
                    // Только 1 карточка
                    AppData.Current.Patient = res[0];
                    // Reachable only when overdue policies are allowed, since they are filtered
                    // out otherwise. The warning does not stop the login.
                    if (AppData.Current.Patient.isPolicyOverdue)
                    {
                        var ew = new ErrorWindow("Ваш полис просрочен", "Уведомление");
                        ew.ShowDialog();
                    }

                    // The patient's LoginType is copied into AppData before the LPU check.
                    AppData.Current.LogonType = AppData.Current.Patient.LoginType;
                    this.CompareLpus();
                }
                else
                {
                    // Более 1 карточки, надо выбрать
                    ChangeCardWindow ccw = new ChangeCardWindow();
                    // Candidate cards for the picker; they have already been through the overdue
                    // filter above.
                    ccw.CardList = res;
                    // The handler is attached before ShowDialog, so it runs while ShowDialog is
                    // closing. Closing with no selection leaves Patient unchanged and goes no
                    // further.
                    ccw.Closed += (x, y) =>
                    {
                        if (ccw.SelectedCard != null)
                        {
                            AppData.Current.Patient = ccw.SelectedCard;
                            if (AppData.Current.Patient.isPolicyOverdue)
                            {
                                var ew = new ErrorWindow("Ваш полис просрочен", "Уведомление");
                                ew.ShowDialog();
                            }

                            AppData.Current.LogonType = AppData.Current.Patient.LoginType;
                            this.CompareLpus();
                        }
                    };
                    // Blocks until the picker closes; the login chain continues inside the Closed
                    // handler above.
                    ccw.ShowDialog();
                }
            }
            else
            {
                // An unsuccessful reply with no entries gets the "no LPUs" message. Otherwise the
                // first entry's error code decides the message.
                if (e.Result.Count() == 0)
                {
                    var ew = new ErrorWindow("He найдены ЛПУ в которые вы могли бы записаться");
                    ew.ShowDialog();
                }
                else
                {
                    // Error code 99 only shows the inline not-found label on the pad instead of a
                    // dialog, so the user can retype.
                    if (e.Result[0].ErrorCode == 99)
                        this.no_policy.Visibility = Visibility.Visible;
                    else
                    {
                        Trace.WriteLine(string.Format("{0}: Ошибка логина. Исключение {1}", DateTime.Now.ToString(), e.Result[0].ErrorText));

                        ErrorWindow ew = new ErrorWindow(e.Result[0].ErrorText);
                        ew.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Binds the new patient to the LPU of the selected branch, searching RegLpuList before
        /// acLpuList. The first matching LpuCode becomes SelectedLpu.
        /// </summary>
        private void CompareLpus()
        {
            bool found = false;

            // Both lists are scanned in order and the first hit wins. An empty list is skipped.
            if (AppData.Current.Patient.RegLpuList.Count() > 0)
            {
                foreach (var item in AppData.Current.Patient.RegLpuList)
                {
                    if (item.LpuCode == AppData.Current.SelectedBranch.LpuCode)
                    {
                        found = true;
                        AppData.Current.SelectedLpu = item;
                        break;
                    }
                }
            }

            // acLpuList is only searched when RegLpuList had no match, so a RegLpuList entry takes
            // priority.
            if (!found)
            {
                if (AppData.Current.Patient.acLpuList.Count() > 0)
                {
                    foreach (var item in AppData.Current.Patient.acLpuList)
                    {
                        if (item.LpuCode == AppData.Current.SelectedBranch.LpuCode)
                        {
                            found = true;
                            AppData.Current.SelectedLpu = item;
                            break;
                        }
                    }
                }
            }

            // The ContractWindow must be accepted before the booking check goes on.
            if (found)
            {
                ContractWindow cw = new ContractWindow();
                cw.ShowDialog();
                // Declining, or closing without a result, goes to AppData.CloseForm instead of
                // returning to the schedule.
                if (!cw.DialogResult.GetValueOrDefault(false))
                {
                    AppData.Current.CloseForm();
                }
                else
                {
                    this.TB_Patient.Text = "ФИО: " + AppData.Current.Patient.FIO;
                    AfterLogin();
                }
            }
            else
            {
                // Clearing Patient makes the next day click ask for login again instead of calling
                // OpenTickets.
                AppData.Current.Patient = null;
                var ew = new ErrorWindow("Вы не можете записаться в это ЛПУ");
                ew.ShowDialog();
            }
        }

        /// <summary>
        /// Asks the server whether this patient may book the Day remembered in selSender, using the
        /// LPU chosen by CompareLpus.
        /// </summary>
        private void AfterLogin()
        {
            MsgClient client = new MsgClient();
            client.CheckRecordAvailabilityCompleted +=
                new EventHandler<CheckRecordAvailabilityCompletedEventArgs>(client_CheckRecordAvailabilityCompleted);
            // Expects selSender to hold the Border from StackPanel_MouseLeftButtonDown; the whole
            // Day object is sent to the service.
            var day = (Day)((Border)this.selSender).DataContext;
            client.CheckRecordAvailabilityAsync(
                AppData.Current.SelectedLpu.LpuCode,
                AppData.Current.SelectedBranch.BranchCode,
                AppData.Current.Patient.PatientID,
                day,
                AppData.Current.IsLpuOnly,
                AppData.Current.IsRegOnly);

        }

        /// <summary>
        /// Last step of the login chain: it either opens the remembered day or explains why booking
        /// is refused.
        /// </summary>
        private void client_CheckRecordAvailabilityCompleted(object sender, CheckRecordAvailabilityCompletedEventArgs e)
        {
            // A transport error and a reply with Success false both end in the same "no
            // connection" dialog.
            if (e.Error == null && e.Result.Success)
            {
                // Available false means the service refused this patient for this day, and no
                // tickets are shown.
                if (!e.Result.Available)
                {
                    // Запись для данного пациента невозможна
                    var ew = new ErrorWindow("Вы не можете записаться к этому специалисту");
                    ew.ShowDialog();
                }
                else
                {
                    // Replays the original day click now that Patient is set. OpenTickets may
                    // close this window if a ticket is chosen.
                    OpenTickets(selSender);
                }
                // Reloads the schedule for the logged-in patient (PatientID with flag 1). This
                // runs whether or not booking was allowed.
                GetShedule();
            }
            else
            {
                var ew = new ErrorWindow("Нет связи с сервером");
                ew.ShowDialog();
            }
        }


        #endregion

        /// <summary>
        /// Keeps the grid at a 3:4 width-to-height ratio. Example: 600 px wide gives 600 / 3 * 4 =
        /// 800 px tall.
        /// </summary>
        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.grid.Height = this.grid.ActualWidth / 3 * 4;
        }

        /// <summary>
        /// Closes the login pad without logging in. selSender keeps the last clicked day.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            LoginPad.Visibility = Visibility.Hidden;
            this.scrool.IsEnabled = true;
        }

        /// <summary>
        /// Applies per-terminal AppData options once the window has loaded: the patient name, the
        /// card-scan button and the ticket info text.
        /// </summary>
        private void whd_Loaded(object sender, RoutedEventArgs e)
        {
            // показать ФИО пациента, если уже авторизовался
            if (AppData.Current.Patient != null)
            {
                this.TB_Patient.Text = "ФИО: " + AppData.Current.Patient.FIO;
            }

            // показать кнопку для считывания ID карты, если нужно
            if (AppData.Current.IsCardReaderNeeded)
                this.ScanBtn.Visibility = Visibility.Visible;

            // Показать инфу о талоне, если нужно
            if (AppData.Current.IsTicketInfoNeeded)
            {
                // The text is shown only when IsTicketInfoNeeded is set; otherwise the element
                // keeps its XAML visibility.
                this.ui_ticketInfoText.Text = AppData.Current.TicketInfoText;
                this.ui_ticketInfoText.Visibility = Visibility.Visible;
            }

            // Brings the window to the foreground once loading is done.
            this.Activate();
        }

        /// <summary>
        /// Reads a policy number from a smart card and logs in with it through the same handler as
        /// the keypad. Reader and card are released in finally blocks whatever happens.
        /// </summary>
        private void ScanButton_Click(object sender, RoutedEventArgs e)
        {
            CRT288Info crtInfo = null;
            // A blank CRT288Device setting means a plain reader, matched by the PolicyCardReader
            // name, with no CRT288Info.
            string readerName = (AppData.Current.CRT288Device ?? String.Empty).Trim();

            // Only whitespace counts as blank, because both settings are trimmed before the length
            // check.
            if (readerName.Length == 0)
            {
                readerName = (AppData.Current.PolicyCardReader ?? String.Empty).Trim();
            }
            else
            {
                // A CRT288 name is still kept as readerName and later compared in GetCard.
                crtInfo = new CRT288Info();

                // A name whose first three characters are "com" in any case selects a serial
                // device; for example "COM3" gives Device.Com with port "COM3". Any other name
                // selects USB.
                if (String.Compare(readerName, 0, "com", 0, 3, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    crtInfo.InfoDevice = CRT288Info.Device.Com;
                    crtInfo.Com = readerName;
                }
                else
                {
                    crtInfo.InfoDevice = CRT288Info.Device.Usb;
                }
            }

            // crtInfo is null here on the plain-reader path.
            CardReaderHolder readerManager = new CardReaderHolder(crtInfo);

            // If Setup fails, nothing is opened, so there is no Close in that branch.
            if (readerManager.Setup())
            {
                try
                {
                    // The "as" cast turns a non-CardReader result into null, which is reported the
                    // same way as finding no reader.
                    CardReader card = GetCard(readerManager, readerName) as CardReader;

                    if (card != null)
                    {
                        PolicyCard policyCard = new PolicyCard(card);

                        // A failed Connect shows the card's LastErrorMessage, and Disconnect is
                        // skipped because the finally belongs to the connected branch.
                        if (policyCard.Connect())
                        {
                            try
                            {
                                // A null result means the card has no owner data.
                                CardInfo cardInfo = policyCard.GetOwnerInformation();

                                if (cardInfo != null)
                                {
                                    // The card's Identity_1/2/3 fields are copied as last, first
                                    // and father's name.
                                    CardInformation cardInformation = new CardInformation();

                                    cardInformation.LastName = cardInfo.Identity_1;
                                    cardInformation.FirstName = cardInfo.Identity_2;
                                    cardInformation.FatherName = cardInfo.Identity_3;
                                    cardInformation.Sex = cardInfo.Sex;
                                    cardInformation.BirthDate = cardInfo.BirthDate;
                                    cardInformation.BirthPlace = cardInfo.BirthPlace;
                                    cardInformation.PolicyNumber = cardInfo.PolicyNumber;
                                    cardInformation.IssueDate = cardInfo.IssueDate;
                                    cardInformation.ExpireDate = cardInfo.ExpireDate;
                                    cardInformation.SNILS = cardInfo.SNILS;

                                    // Only exceptions thrown while starting the call are caught
                                    // here. Errors that come back in the reply go to
                                    // client_LoginCompleted.
                                    try
                                    {
                                        this.loader.Visibility = Visibility.Visible;
                                        MsgClient client = new MsgClient();
                                        client.LoginCompleted += new EventHandler<LoginCompletedEventArgs>(client_LoginCompleted);
                                        // Same login call as NextButton_Click, but with the card's
                                        // policy number and final argument 2.
                                        client.LoginAsync(cardInformation.PolicyNumber, AppData.Current.LpuCode, false, AppData.Current.IsPolicyWithSeria, AppData.Current.IsLpuOnly, AppData.Current.IsRegOnly, DateTime.Now, 2);
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.WriteLine(string.Format("{0}: Ошибка несоответствия версии ИИС либо отсутствует параметр кода ЛПУ. Исключение {1}", DateTime.Now.ToString(), ex.ToString()));
                                        // Ошибка несоответствия версии ИИС либо отсутствует параметр кода ЛПУ
                                        this.loader.Visibility = Visibility.Hidden;
                                        var ew = new ErrorWindow("Нет связи с сервером");
                                        ew.ShowDialog();
                                    }
                                }
                                else
                                {
                                    var ew = new ErrorWindow("Данные отсутствуют на карте!");
                                    ew.ShowDialog();
                                }
                            }
                            finally
                            {
                                // Runs before readerManager.Close in the outer finally, so the
                                // card is released before its reader.
                                policyCard.Disconnect();
                            }
                        }
                        else
                        {
                            var ew = new ErrorWindow(policyCard.LastErrorMessage);
                            ew.ShowDialog();
                        }
                    }
                    else
                    {
                        var ew = new ErrorWindow("Карта не найдена!");
                        ew.ShowDialog();
                    }
                }
                finally
                {
                    // Runs on every path after a successful Setup, including exceptions thrown
                    // from GetCard or PolicyCard.
                    readerManager.Close();
                }
            }
            else
            {
                // That one code gets a fixed message. Any other code is shown as eight hex digits
                // followed by the holder's LastErrorMessage.
                if (readerManager.LastErrorCode == 0x8010002Eu)
                {
                    var ew = new ErrorWindow("В системе не найдено устройство чтения смарт-карты.");
                    ew.ShowDialog();
                }
                else
                {
                    string info = string.Format(
                                    "0x{0:X8}: {1}",
                                    readerManager.LastErrorCode,
                                    readerManager.LastErrorMessage
                    );
                    var ew = new ErrorWindow(info);
                    ew.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Получить указанный кардридер.
        /// </summary>
        private static ICardReader GetCard(CardReaderHolder manager, string readerName)
        {
            // Returns the reader whose name matches exactly, or else the first reader listed. An
            // empty holder gives null.
            ICardReader result = null;

            foreach (ICardReader item in manager)
            {
                // The first reader is taken as a fallback, and any later exact, case-sensitive
                // name match replaces it. Example: readers A, B, C with name "B" give A, then B.
                // With name "X" the result stays A.
                if (result == null || item.ReaderName == readerName)
                {
                    result = item;
                }
            }

            // If several readers have the same name, the last one listed is returned.
            return result;
        }

    }
}
