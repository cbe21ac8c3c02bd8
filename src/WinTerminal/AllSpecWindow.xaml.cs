/*
 * Shows the specialities of the LPU and branch stored in AppData.Current and prints a talon when
 * one is clicked. GetSpecialities attaches a completion handler that either binds Specialitys to
 * Speclist or logs and shows an error, then starts GetSpecialitiesByAsync. It runs on load, and
 * again after each print when a patient is set, so the list is refreshed. AppData.Current.Patient
 * chooses the call arguments and is cleared when the window closes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CustomControls;

namespace WinTerminal
{
    /// <summary>
    /// Окно отображения всех доступных специалистов
    /// </summary>
    public partial class AllSpecWindow : CustomWindow
    {
        #region Constructor
        public AllSpecWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Окно загружено
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void allSpec_Loaded(object sender, RoutedEventArgs e)
        {
            GetSpecialities();
            Activate();
        }
        #endregion

        #region Methods
        /// <summary>
        /// A new client is created on every call, so each refresh has its own handler and no
        /// handler is attached twice to one client.
        /// </summary>
        private void GetSpecialities()
        {
            var client = new MsgClient();
            client.GetSpecialitiesByCompleted += (o, args) =>
            {
                // Success needs both a completed call and a Result whose Success flag is set;
                // every other case goes to the error branch.
                if (args.Error == null && args.Result.Success)
                {
                    scrool.Visibility = args.Result.Success
                                            ? Visibility.Visible
                                            : Visibility.Hidden;
                    // noLabel appears when a successful result holds no specialities; for example,
                    // an empty Specialitys array gives Count() 0 and shows it.
                    noLabel.Visibility = args.Result.Specialitys.Count() > 0
                                             ? Visibility.Hidden
                                             : Visibility.Visible;
                    Speclist.ItemsSource = args.Result.Specialitys;
                } else
                {
                    // A failed call has no Result to read, so the logged text comes from args.Error.
                    var message = args.Error != null
                        ? string.Format("{0}: Ошибка получения специалистов. Исключение {1}", DateTime.Now.ToString(), args.Error.ToString())
                        : string.Format("{0}: Ошибка получения специалистов. Исключение {1}", DateTime.Now.ToString(), args.Result.ErrorText);
                    Trace.WriteLine(message);
                    // For a call failure the user sees a generic connection message, but for a
                    // failed result the service's own ErrorText.
                    var err = new ErrorWindow(args.Error != null ? "Ошибка связи!" : args.Result.ErrorText, null);
                    err.ShowDialog();
                }
            };

            // Without a patient the request sends Guid.Empty and 0; with one it sends the
            // patient's PatientID and 1. Both forms read SelectedLpu and SelectedBranch, so these
            // must be set before the window loads.
            if (AppData.Current.Patient == null)
            {
                client.GetSpecialitiesByAsync(AppData.Current.SelectedLpu.LpuCode, AppData.Current.SelectedBranch.BranchCode,
                                              Guid.Empty, DateTime.UtcNow, 0, false, AppData.Current.IsRegOnly);
            }
            else
            {
                client.GetSpecialitiesByAsync(AppData.Current.SelectedLpu.LpuCode, AppData.Current.SelectedBranch.BranchCode,
                                              AppData.Current.Patient.PatientID, DateTime.UtcNow, 1, false, AppData.Current.IsRegOnly);
            }
        }
        #endregion

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {            
            Close();
        }

        /// <summary>
        /// Получить родителя для FrameworkElement
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Родительский элемент</returns>
        private FrameworkElement GetParent(FrameworkElement obj)
        {
            // Recurses up the Parent chain while each parent is a FrameworkElement and returns the
            // topmost element reached; an element with no parent returns itself.
            return obj.Parent != null && obj.Parent is FrameworkElement 
                ? GetParent((FrameworkElement)obj.Parent) 
                : obj;
        }

        /// <summary>
        /// Обработчик нажатия на кнопку с врачом
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void StackPanel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // The clicked panel's DataContext is the speciality; a null DataContext makes the
            // click do nothing.
            var spec = (MsgServiceReference.Speciality)((StackPanel)sender).DataContext;
            if (spec != null)
            {
                AppData.Current.PrintTalon(spec, true);
                // With a patient present, the list is requested again after printing, so the bound
                // items are replaced by fresh data from the service.
                if (AppData.Current.Patient != null) { GetSpecialities(); }
            }
        }

        private void allSpec_Closed(object sender, EventArgs e)
        {
            // Clears the patient so that the next window starts without one.
            AppData.Current.Patient = null;
        }

    }
}
