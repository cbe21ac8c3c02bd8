/*
 * A patient logs in on this screen with a policy number, typed on the on-screen keypad, scanned as
 * a barcode or read from a smart card. Every path sends it through MsgClient.LoginAsync to the one
 * completion handler, client_LoginCompleted. That handler reads the service result, settles on one
 * patient (asking through ChangeCardWindow when there are several) and stores it in
 * AppData.Current. OpenLpuWindow then has GetPatientBranch choose an LPU and branch before Window1
 * opens. AppData.Current is the shared state: configuration flags are read from it, and Patient,
 * LogonType, SelectedLpu and SelectedBranch are written to it for later windows. Methods reachable
 * from the barcode callback check Dispatcher access and re-invoke themselves on the UI thread when
 * needed.
 */
using System;
using System.IO;
using System.Linq;
using System.Printing;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using RaldaVia.SmartCard;
using RaldaVia.SmartCard.CardInfos;
using RaldaVia.SmartCard.CRT288;
using WinTerminal.Controls;
using WinTerminal.MsgServiceReference;
using Pc.Shared.Barcode.Rs232;
using Pc.Shared.Barcode.Services;
using System.Diagnostics;
using CustomControls;
using CardInformation = WinTerminal.SheduleWindow.CardInformation;

namespace WinTerminal
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public string Version
        {
            get { return _versionString; }
        }

        /// <summary>
        /// Scanner setup runs in the constructor, so the barcode reader starts listening as soon as
        /// the window is created, and only when the configuration asks for it.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            if (AppData.Current.IsBarCodeReaderNeeded)
            {         
                InitScaner();
            }
        }

        /// <summary>
        /// Инициализация сканера ШК
        /// </summary>
        private void InitScaner()
        {
            // Считывание ШК
            string port;
            // "auto" is matched case-insensitively, so "Auto" or "AUTO" also start port discovery;
            // any other value is used as the port name exactly as written.
            if (AppData.Current.COMPort.ToLower() == "auto")
            {
                port = HoneywellBarcodeReader.FindReaderPort();
            }
            else
            {
                port = AppData.Current.COMPort;
            }
            // An empty port name ends in an error message and no reader is created, so barcode
            // input stays off for this window.
            if (port != string.Empty)
            {
                try
                {
                    AppData.Current.ResetInactiveWindowTimerCounter();
                    _barcodeReader = new HoneywellBarcodeReader(port, 9600, 5000);
                    // A scan is classified by its raw byte length. More than 135 bytes is an old
                    // barcode, decoded as text with the system default encoding. Fewer than 130 is
                    // rejected. From 130 to 135 bytes it is a new barcode whose first 130 bytes
                    // are decomposed; a 132-byte scan, for example, keeps bytes 0 to 129 and drops
                    // the last two.
                    _barcodeReader.BarcodeReceived += (x, y) =>
                    {
                        try
                        {                            
                            if (y.Barcode.Length > 135)// Старый ШК
                            {
                                string oldBarcode = Encoding.Default.GetString(y.Barcode);
                                GetCode(oldBarcode, true);                                
                            }
                            else if (y.Barcode.Length < 130)// новый ШК не короче 130 символов
                            {
                                BarCodeError();
                            }
                            else// новый ШК
                            {
                                // The decomposed XML must contain /BarcodeData/PolicyNumber; if
                                // the element is absent, reading Value throws, and like any other
                                // failure in this handler it ends in the error message box below
                                // instead of a login attempt.
                                string barcodeXml = GetBarcodeXml(y.Barcode.Take(130).ToArray());
                                string securitiesNumber;
                                using (StringReader sr = new StringReader(barcodeXml))
                                {
                                    XDocument xdoc = XDocument.Load(sr);
                                    securitiesNumber = xdoc.XPathSelectElement("/BarcodeData/PolicyNumber").Value;
                                }
                                GetCode(securitiesNumber, false);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Ошибка при работе со сканером! Текст ошибки: " + Environment.NewLine + ex.ToString(),
                                "Ошибка сканера", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    };
                    // Any exception from creating or starting the reader is shown once here, and
                    // the window carries on without barcode input.
                    _barcodeReader.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Ошибка при инициализации сканера! Текст ошибки: " + Environment.NewLine + ex.ToString(),
                                "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show("Не указан порт сканера!",
                                "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The first reader enumerated seeds the result and any later reader whose name equals
        /// readerName replaces it. With readers A, B, C and readerName "B" the result is B; with no
        /// match it is A; with several matches it is the last of them; an empty holder yields null.
        /// </summary>
        private static ICardReader GetCard(CardReaderHolder manager, string readerName)
        {
            ICardReader reader = null;

            foreach (ICardReader tempReader in manager)
            {
                if (reader == null || tempReader.ReaderName == readerName)
                {
                    reader = tempReader;
                }
            }

            return reader;
        }

        /// <summary>
        /// Неизвестный ШК
        /// </summary>
        private void BarCodeError()
        {
            // From a non-UI thread, such as the barcode callback, the method re-invokes itself
            // synchronously through the Dispatcher, so the dialog is always created on the UI
            // thread and the caller waits until it is closed.
            if (this.Dispatcher.CheckAccess()) // thread-safe check
            {
                ErrorWindow err = new ErrorWindow("Считан неизвестный штрих-код!");
                err.ShowDialog();
                return;
            }
            this.Dispatcher.Invoke(new BarCodeErrorDelegate(BarCodeError), DispatcherPriority.Normal);
        }

        /// <summary>Разбор штрих кода на xml</summary>
        public static string GetBarcodeXml(byte[] barcode_data)
        {
            BarcodeService barcodeService = new BarcodeService();
            return barcodeService.DecomposeBarcode(barcode_data);
        }

        /// <summary>
        /// Очистка поля для ввода активации карты
        /// </summary>
        public void Clear()
        {
            // Same thread-hop pattern as BarCodeError; this resets the entry field after a failed
            // or cancelled login, including from the card-selection dialog's Closed handler.
            if (this.Dispatcher.CheckAccess()) // thread-safe check
            {
                policy.Text = string.Empty;
                return;
            }
            this.Dispatcher.Invoke(new ClearDelegate(Clear), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Keypad buttons identify themselves by their Tag string. Digits append only while the
        /// text is shorter than policy.MaxLength, "&lt;" drops the last character ("123" becomes
        /// "12", a single character becomes empty), and "C" clears. Other tags change nothing, but
        /// every press hides the policy-not-found label.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            string tag = (string)button.Tag;
            switch (tag)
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
                    if (policy.Text.Length < policy.MaxLength)
                    {
                        policy.Text += tag;
                    }
                    break;
                case "<":
                    if (policy.Text.Length > 1)
                    {
                        policy.Text = policy.Text.Substring(0, policy.Text.Length - 1);
                    }
                    else
                    {
                        policy.Text = string.Empty;
                    }
                    break;
                case "C":
                    policy.Text = string.Empty;
                    break;
            }

            no_policy.Visibility = Visibility.Hidden;
        }

        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the keypad grid at a 3:4 width-to-height ratio; an actual width of 300 gives a
            // height of 400.
            grid.Height = (grid.ActualWidth / 3) * 4;
        }

        /// <summary>
        /// The keypad path sends the typed text unchanged with a final argument of 1, whereas the
        /// Enter-key, barcode and smart-card paths pass 3.
        /// </summary>
        private void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The loader is hidden by client_LoginCompleted, or below when the request can't
                // be sent.
                loader.Visibility = Visibility.Visible;
                // A new client is created and subscribed for each click. Exceptions caught below
                // come only from creating the client or starting the call; the service reply
                // itself arrives in client_LoginCompleted.
                MsgClient client = new MsgClient();
                client.LoginCompleted += new EventHandler<LoginCompletedEventArgs>(client_LoginCompleted);
                client.LoginAsync(policy.Text, AppData.Current.LpuCode, false,
                    AppData.Current.IsPolicyWithSeria, AppData.Current.IsLpuOnly, AppData.Current.IsRegOnly, DateTime.Now, 1);
            }
            catch (Exception E)
            {
                Trace.WriteLine(string.Format("{0}: Ошибка несоответствия версии ИИС либо отсутствует параметр кода ЛПУ. Исключение {1}", DateTime.Now.ToString(), E.ToString()));
                loader.Visibility = Visibility.Hidden;
                ErrorWindow err = new ErrorWindow(E.Message);
                err.ShowDialog();
            }
        }

        /// <summary>
        /// Updates controls directly, relying on the event-based async completion being raised on
        /// the UI thread the call started from. The checks run in order: transport error, empty
        /// result, failure flag on the first entry, then patient filtering.
        /// </summary>
        private void client_LoginCompleted(object sender, LoginCompletedEventArgs e)
        {
            no_policy.Visibility = Visibility.Hidden;
            loader.Visibility = Visibility.Hidden;

            if (e.Error != null)// ошибка при вызове сервиса
            {
                Trace.WriteLine(string.Format("{0}: Ошибка логина. Исключение {1}", DateTime.Now.ToString(), e.Error.ToString()));
                ErrorWindow err = new ErrorWindow(e.Error.Message);
                err.ShowDialog();
                return;
            }
            else if (e.Result == null || e.Result.Count() == 0 || !e.Result[0].Success)// сервис отработал, но ошибка при входе
            {
                if (e.Result == null || e.Result.Count() == 0)// не найдено информации по пациенту (список пациентов пуст)
                {
                    ErrorWindow err = new ErrorWindow("He найдены ЛПУ в которые вы могли бы записаться");
                    err.ShowDialog();
                    return;
                }
                else if (e.Result[0].ErrorCode == 99)// полис не найден
                {
                    no_policy.Visibility = Visibility.Visible;
                    return;
                }
                else// любая другая ошибка (лпуОтсутствует, фамилияОтсутсвует, имяОтсутствует, групповаяИнформаия, другая ошибка)
                {
                    Trace.WriteLine(string.Format("{0}: Ошибка логина. Исключение {1}", DateTime.Now.ToString(), e.Result[0].ErrorText));
                    ErrorWindow err = new ErrorWindow(e.Result[0].ErrorText);
                    err.ShowDialog();
                    return;
                }
            }
            //сервис отработал успешно, выборка списка пациентов
            PatientInfo[] cardList = null;            
            // Only the first entry's Success flag was checked above, while this filter applies to
            // every entry. With overdue policies hidden, a result of two overdue patients and one
            // current one leaves exactly one, which logs in without a selection dialog.
            if (AppData.Current.IsShowOverduePolicies)
            {
                cardList = e.Result;
            }
            else
            {
                cardList = e.Result.Where(x => x.isPolicyOverdue == false).ToArray();
            }

            // After the earlier empty-result check, this can only happen when overdue policies are
            // hidden and every returned patient had an overdue policy.
            if (cardList.Count() == 0)// подходящих пациентов нет
            {
                ErrorWindow err = new ErrorWindow("Полис не найден", "Ошибка");
                err.ShowDialog();
                return;
            }
            else if (cardList.Count() == 1)// если нет необходимости в рендеринге списка карт из-за единственного пациента
            {

                AppData.Current.Patient = cardList[0];
                // The overdue notice is informational only; once it is closed, login continues to
                // LPU selection.
                if (AppData.Current.Patient.isPolicyOverdue)
                {
                    ErrorWindow err = new ErrorWindow("Ваш полис просрочен", "Уведомление");
                    err.ShowDialog();
                }
                // LogonType is copied from the chosen patient here and tested later in
                // Window_Activated.
                AppData.Current.LogonType = AppData.Current.Patient.LoginType;
                OpenLpuWindow();
            }
            else// несколько карт (пациентов) у одного пользователя
            {
                ChangeCardWindow ccw = new ChangeCardWindow();
                ccw.CardList = cardList;
                // The Closed handler is attached before ShowDialog, so the selection is read once
                // the dialog closes; a null SelectedCard clears the entry field instead of
                // proceeding.
                ccw.Closed += (x, y) =>
                {
                    if (ccw.SelectedCard != null)
                    {
                        AppData.Current.Patient = ccw.SelectedCard;
                        if (AppData.Current.Patient.isPolicyOverdue)
                        {
                            ErrorWindow err = new ErrorWindow("Ваш полис просрочен", "Уведомление");
                            err.ShowDialog();
                        }
                        AppData.Current.LogonType = AppData.Current.Patient.LoginType;
                        OpenLpuWindow();
                    }
                    else
                    {
                        Clear();
                    }
                };
                ccw.ShowDialog();
            }
        }

        /// <summary>
        /// GetPatientBranch must run first because it fills SelectedLpu and SelectedBranch,
        /// directly or through ChangeBranchWindow. When both are set, Window1 opens modally,
        /// SelectedLpu is reset afterwards, and the early return skips Clear. Otherwise any message
        /// returned is shown and the entry field is cleared.
        /// </summary>
        private void OpenLpuWindow()
        {
            string checkBranchesMessage = GetPatientBranch(AppData.Current.Patient.RegLpuList, AppData.Current.Patient.acLpuList);
            if (AppData.Current.SelectedLpu != null && AppData.Current.SelectedBranch != null)
            {
                Window1 lpu = new Window1(this);
                lpu.ShowDialog();
                AppData.Current.SelectedLpu = null;
                return;
            }
            else if (checkBranchesMessage != string.Empty)
            {
                ErrorWindow err = new ErrorWindow(checkBranchesMessage);
                err.ShowDialog();
            }
            Clear();
        }

        /// <summary>
        /// Returns error text only when either list is null or both are empty. In every other case
        /// it returns an empty string and leaves the outcome in AppData.Current.SelectedLpu and
        /// SelectedBranch.
        /// </summary>
        private string GetPatientBranch(PatientLpuInfo[] regList, PatientLpuInfo[] acList)
        {
            if (regList != null && acList != null)
            {
                string checkBranchesMessage = string.Empty;
                if (regList.Count() == 0 && acList.Count() == 0)//прикреплений нет, в регистратуру
                {
                    return "Не найдены ЛПУ в которые вы могли бы записаться, обратитесь в регистратуру для прикрепления";
                }
                else if (regList.Count() == 1)//1 прикрепление
                {
                    // The terminal's LPU code is converted with ToString and compared as text with
                    // the attachment's code, so both must be formatted identically to match.
                    if (regList[0].LpuCode == AppData.Current.LpuCode.ToString())//прикрепление к запускаемой ЛПУ
                    {
                        // Only a single matching attachment with exactly one branch is selected
                        // without asking; a matching attachment with zero branches also goes to
                        // the selection dialog.
                        if (regList[0].Branches.Count() == 1)//если филиал один, то открывается расписание        
                        {
                            AppData.Current.SelectedLpu = regList[0];
                            AppData.Current.SelectedBranch = regList[0].Branches[0];
                            return string.Empty;
                        }
                        else//если филиалов много, то выбор
                        {
                            checkBranchesMessage = "В вашем ЛПУ несколько филиалов, выберете нужный";
                        }
                    }
                    else//еще прикрепление
                    {
                        checkBranchesMessage = "Вы не прикреплены к этому ЛПУ, но можете записаться в нижеперечисленные";
                    }
                }
                else if (regList.Count() > 1)// больше одного прикрепления
                {
                    checkBranchesMessage = "У вас более одного прикрепления, выберете интересующее вас ЛПУ";
                }
                else// прикреплений на ЛПУ нет, ЛПУ и филиал выбирается пользователем
                {
                    checkBranchesMessage = "У вас нет прикреплений, но вы можете записаться в нижеперечисленные";
                }

                // Whatever the dialog holds when it closes is copied. OpenLpuWindow opens Window1
                // only if both values are non-null; otherwise it just clears the field, because
                // this path returns an empty message.
                ChangeBranchWindow cbw = new ChangeBranchWindow(regList, acList);
                cbw.Message = checkBranchesMessage;
                cbw.ShowDialog();
                AppData.Current.SelectedLpu = cbw.SelectedLpu;
                AppData.Current.SelectedBranch = cbw.SelectedBranch;
                return string.Empty;
            }
            else
            {
                // A null list is treated as a server reply that does not match this client, and
                // nothing is selected.
                return "Ошибка IIS, вероятно у вас устаревшая версия";
            }
        }

        /// <summary>
        /// Entry point for codes from the barcode reader and the Enter key. Off the UI thread it
        /// re-invokes itself with the same arguments through the Dispatcher. On the UI thread it
        /// sends a login only while this window is active, so a code arriving while another window
        /// has focus is dropped, not queued.
        /// </summary>
        private void GetCode(string s, bool isCode)
        {

            if (this.Dispatcher.CheckAccess()) // thread-safe check
            {
                if (IsActive)
                {
                    loader.Visibility = Visibility.Visible;
                    MsgClient client = new MsgClient();
                    client.LoginCompleted += new EventHandler<LoginCompletedEventArgs>(client_LoginCompleted);
                    client.LoginAsync(s, AppData.Current.LpuCode, false,
                        AppData.Current.IsPolicyWithSeria, AppData.Current.IsLpuOnly, AppData.Current.IsRegOnly, DateTime.Now, 3);
                }
                return;
            }
            this.Dispatcher.Invoke(new GetCodeDelegate(GetCode), DispatcherPriority.Normal, s, isCode);
        }

        /// <summary>
        /// Enter on a non-empty field starts a login through GetCode after converting the text with
        /// GetLatin; Enter on an empty field does nothing here. Handled stays false so the key
        /// keeps routing.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // OnPreviewKeyDown - почему то события консоли входят не в KeyDown, а в PreviewKeyDown
            if (e.Key == Key.Return && policy.Text.Length > 0)
            {
                GetCode(policy.Text.GetLatin(), true);
                e.Handled = false;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Opens the full LPU list in grid layout as a modal dialog; nothing from it is read back
        /// here.
        /// </summary>
        private void btnAllLpu_Click(object sender, RoutedEventArgs e)
        {
            AllLpuWindow window = new AllLpuWindow
            {
                Layout = Layout.GRID
            };

            window.ShowDialog();
        }

        #region События главного окна

        #region Usual events

        /// <summary>
        /// Registers the process-wide unhandled-exception logger, then applies configuration to the
        /// layout: info text, the input-format label, and visibility of the card and barcode
        /// elements. Any exception is only traced, so the window still shows with whatever was
        /// applied before the failure.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Обработчик исключений
                AppDomain currentDomain = AppDomain.CurrentDomain;
                currentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

                // Элемент "Текст информационного поля"
                string policyInfoText = AppData.Current.PolicyInfoText;
                CustomText.Inlines.Clear();
                if (!string.IsNullOrEmpty(policyInfoText))
                {
                    CustomText.Inlines.Add(policyInfoText);
                }

                if (AppData.Current.IsPolicyWithSeria)
                {
                    this.ui_tb_inputInfo.Text = "Серия и номер полиса";
                }
                else
                {
                    this.ui_tb_inputInfo.Text = "Номер полиса";
                }
                
                // Сканер карт
                if (AppData.Current.IsCardReaderNeeded)
                {              
                    ScanBtn.Visibility = Visibility.Visible;
                    ui_policyCardInfoText.Text = AppData.Current.PolicyCardInfoText;
                    ui_policyCardInfoContainer.Visibility = Visibility.Visible;
                }

                // Сканер ШК
                if (AppData.Current.IsBarCodeReaderNeeded)
                {
                    // With a barcode reader, the policy image and extra info become visible and
                    // the info panel is placed in column 1 with a span of one.
                    ui_policyImage.Visibility = Visibility.Visible;
                    
                    Grid.SetColumn(ui_PolicyInfo, 1);
                    Grid.SetColumnSpan(ui_PolicyInfo, 1);
                    polisAdditionalInfo.Visibility = Visibility.Visible;
                   
                }

                // Лог
                Trace.WriteLine(true, string.Format("{0}: Приложение запущено", DateTime.Now.ToString()));
            }
            catch (Exception E)
            {
                Trace.WriteLine(string.Format("{0}: Ошибка инициализации. Исключение {1}", DateTime.Now.ToString(), E.ToString()));
            }
        }

        /// <summary>
        /// Appends to unhandle.log, a relative path resolved against the process's current
        /// directory, so where the file lands depends on how the terminal was started. Each entry
        /// records the stack trace, the full exception object and whether the runtime is
        /// terminating.
        /// </summary>
        static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            string logFileName = "unhandle.log";
            // appending the exceptions                           
            using (StreamWriter w = new StreamWriter(logFileName, true))
            {
                // writting the stack trace exception                                
                w.WriteLine("Exception stack trace: {0}", (ex == null ? "<NULL>" : ex.StackTrace));
                w.WriteLine("Exception object: {0}", (e.ExceptionObject == null ? "<NULL>" : e.ExceptionObject.ToString()));
                w.WriteLine("IsTerminating: {0}", e.IsTerminating);
                w.Flush();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Лог
            Trace.WriteLine(true, string.Format("{0}: Приложение завершило работу", DateTime.Now.ToString()));
        }
        #endregion

        #region Smart-card
        /// <summary>
        /// Клик по кнопке "сканер"
        /// </summary>
        private void ScanBtn_Click(object sender, RoutedEventArgs e)
        {
            // Параметры сканера из конфиг-файла
            CRT288Info info = null;
            // A non-empty CRT288Device selects a CRT288 reader, reached over a COM port when the
            // name starts with "com" in any case (e.g. "COM3") and over USB otherwise. An empty
            // value falls back to the PolicyCardReader name with no CRT288 info. Either way,
            // readerName is later used to pick the reader by name.
            string readerName = (AppData.Current.CRT288Device ?? string.Empty).Trim();
            if (readerName.Length == 0)
            {
                readerName = (AppData.Current.PolicyCardReader ?? string.Empty).Trim();
            }
            else
            {
                info = new CRT288Info();
                if (string.Compare(readerName, 0, "com", 0, 3, true) == 0)
                {
                    info.InfoDevice = CRT288Info.Device.Com;
                    info.Com = readerName;
                }
                else
                {
                    info.InfoDevice = CRT288Info.Device.Usb;
                }
            }

            // Инициализация сканера карт
            CardReaderHolder holder = new CardReaderHolder(info);
            // A setup failure returns before the try block, so Close is called only on a holder
            // that set up successfully. The one status code compared here shows the no-reader
            // message; any other code is shown as eight hex digits with the holder's message.
            if (!holder.Setup())
            {
                if (holder.LastErrorCode == 0x8010002EU)
                {
                    ErrorWindow err = new ErrorWindow("В системе не найдено устройство чтения смарт-карты.");
                    err.ShowDialog();
                    return;
                }
                else
                {
                    ErrorWindow err = new ErrorWindow(string.Format("0x{0:X8}: {1}", holder.LastErrorCode, holder.LastErrorMessage));
                    err.ShowDialog();
                    return;
                }
            }

            try
            {

                // Поиск карты
                CardReader crd = GetCard(holder, readerName) as CardReader;

                // GetCard returns null only when the holder enumerates no readers; the as cast
                // also yields null when the chosen reader is not a CardReader. Both cases show the
                // not-found message.
                if (crd == null)
                {
                    ErrorWindow err = new ErrorWindow("Карта не найдена!");
                    err.ShowDialog();
                    return;
                }

                PolicyCard plc = new PolicyCard(crd);

                // Подключение к карте
                if (!plc.Connect())
                {
                    ErrorWindow err = new ErrorWindow(plc.LastErrorMessage);
                    err.ShowDialog();
                    return;
                }


                #region Считывание информации о владельце страховой карты

                // This inner finally disconnects the card on every exit after a successful
                // connect, including the early return when the card holds no data; the outer
                // finally then closes the holder.
                try
                {
                    // Попытка считать информацию о владельце
                    CardInfo ci = plc.GetOwnerInformation();

                    // Информация успешно считана
                    if (ci != null)
                    {
                        // Identity_1 to Identity_3 are copied into last, first and father names;
                        // of all these fields, only PolicyNumber is passed to the login below.
                        CardInformation cardInfo = new CardInformation();
                        cardInfo.LastName = ci.Identity_1;
                        cardInfo.FirstName = ci.Identity_2;
                        cardInfo.FatherName = ci.Identity_3;
                        cardInfo.Sex = ci.Sex;
                        cardInfo.BirthDate = ci.BirthDate;
                        cardInfo.BirthPlace = ci.BirthPlace;
                        cardInfo.PolicyNumber = ci.PolicyNumber;
                        cardInfo.IssueDate = ci.IssueDate;
                        cardInfo.ExpireDate = ci.ExpireDate;
                        cardInfo.SNILS = ci.SNILS;

                        try
                        {
                            // LoginAsync returns at once, so the card is disconnected and the
                            // holder closed before the reply reaches client_LoginCompleted. A
                            // failure to start the call is only traced, with no dialog.
                            loader.Visibility = Visibility.Visible;
                            MsgClient client = new MsgClient();
                            client.LoginCompleted += new EventHandler<LoginCompletedEventArgs>(client_LoginCompleted);
                            client.LoginAsync(cardInfo.PolicyNumber, AppData.Current.LpuCode, false,
                            AppData.Current.IsPolicyWithSeria, AppData.Current.IsLpuOnly, AppData.Current.IsRegOnly, DateTime.Now, 3);
                        }
                        catch (Exception E)
                        {
                            Trace.WriteLine(string.Format("{0}: Ошибка несоответствия версии ИИС либо отсутствует параметр кода ЛПУ. Исключение {1}", DateTime.Now.ToString(), E.ToString()));
                        }
                    }
                    // Информация на карте отсутствует
                    else
                    {
                        ErrorWindow err = new ErrorWindow("Данные отсутствуют на карте!");
                        err.ShowDialog();
                        return;
                    }
                }
                finally
                {
                    // Отключаем карту
                    plc.Disconnect();
                }
                #endregion
            }
            finally
            {
                holder.Close();
            }
        }

        #endregion

        #region Misc. Events

        private void Window_Activated(object sender, EventArgs e)
        {
            // Activated fires each time this window regains focus, for example when a modal window
            // opened from it closes. LogonType is reset before the warning dialog, so reactivation
            // after the warning closes does not show it again.
            if (AppData.Current.LogonType == 2)
            {
                // вернули карту
                AppData.Current.LogonType = 0;
                ErrorWindow err = new ErrorWindow("Пожалуйста, не забудьте забрать Ваш полис!", "Предупреждение");
                err.ShowDialog();
            }
        }
        #endregion

        #endregion
    }
}
