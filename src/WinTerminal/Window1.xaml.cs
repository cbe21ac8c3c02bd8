/*
 * Shows the specialities for the selected clinic and branch. On load, a ContractWindow dialog must
 * return true, or AppData closes the form. Otherwise specialities are requested asynchronously
 * through MsgClient, and client_GetSpecialitiesCompleted refills AppData.Current.Specialitys and
 * binds the list to the content control. Changing the clinic sends the same request again with the
 * new selection. The close button clears the parent MainWindow before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using WinTerminal.MsgServiceReference;

namespace WinTerminal
{
    /// <summary>
    /// Логика взаимодействия для Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
		/// <summary>
		/// The MainWindow that created this window, kept so the close button can call its Clear.
		/// </summary>
		private MainWindow parent;

        public Window1(MainWindow wnd)
        {
            this.InitializeComponent();
            this.parent = wnd;
        }

        void client_GetSpecialitiesCompleted(object sender, GetSpecialitiesByCompletedEventArgs e)
        {
            // The shared list is emptied before the result is checked, so a failed request leaves
            // no specialities from the previous clinic.
            AppData.Current.Specialitys.Clear();
            if (e.Error == null && e.Result.Success)
            {
                foreach (Speciality speciality in e.Result.Specialitys)
                {
                    AppData.Current.Specialitys.Add(speciality);
                }
                this.InvalidateArrange();
                // The same collection is bound on each success, so the content control shows the
                // refilled AppData list.
                this.content.DataContext = AppData.Current.Specialitys;
            }
            else
            {
                // When the call itself failed, the log and message use the exception; otherwise
                // they use the service's ErrorText.
                Trace.WriteLine((e.Error != null) ? string.Format("{0}: Ошибка получения специалистов. Исключение {1}", DateTime.Now.ToString(), e.Error.ToString()) : string.Format("{0}: Ошибка получения специалистов. Исключение {1}", DateTime.Now.ToString(), e.Result.ErrorText));
                ErrorWindow err = new ErrorWindow((e.Error != null) ? "Ошибка связи!" : e.Result.ErrorText);
                err.ShowDialog();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ContractWindow wnd = new ContractWindow();
            wnd.ShowDialog();
            // DialogResult is nullable, and a dialog closed without a result (null) counts as a
            // refusal.
            if ((wnd.DialogResult == null) || wnd.DialogResult == false)
            {
                AppData.Current.CloseForm();
                return;
            }
            // A new client is made for each request, and its handler is attached before the async
            // call starts, so the completion is not missed.
            MsgClient client = new MsgClient();
            client.GetSpecialitiesByCompleted += new EventHandler<GetSpecialitiesByCompletedEventArgs>(this.client_GetSpecialitiesCompleted);
            client.GetSpecialitiesByAsync(AppData.Current.SelectedLpu.LpuCode, AppData.Current.SelectedBranch.BranchCode, AppData.Current.Patient.PatientID, DateTime.UtcNow, 1, true, AppData.Current.IsRegOnly);
            this.Activate();

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.parent.Clear();
            this.Close();
        }

        private void cancelRecord_Click(object sender, RoutedEventArgs e)
        {
            CancelWindow wnd = new CancelWindow();
            wnd.ShowDialog();
        }

        private void ChangeLpuButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeBranchWindow wnd = new ChangeBranchWindow(AppData.Current.Patient.RegLpuList, AppData.Current.Patient.acLpuList);
            wnd.Message = "Выберете интересующее вас ЛПУ";
            wnd.ShowDialog();
            // A null SelectedBranch means nothing was chosen, so the clinic, header and list stay
            // as they were.
            if (wnd.SelectedBranch != null)
            {
                AppData.Current.SelectedLpu = wnd.SelectedLpu;
                AppData.Current.SelectedBranch = wnd.SelectedBranch;
                // The header fields are filled from the chosen branch, and then specialities are
                // requested again for it.
                this.head.LpuName.Text = AppData.Current.SelectedBranch.LpuName;
                this.head.Branch.Text = AppData.Current.SelectedBranch.BranchName;
                this.head.LpuAdress.Text = AppData.Current.SelectedBranch.BranchAddress;
                MsgClient client = new MsgClient();
                client.GetSpecialitiesByCompleted += new EventHandler<GetSpecialitiesByCompletedEventArgs>(this.client_GetSpecialitiesCompleted);
                client.GetSpecialitiesByAsync(AppData.Current.SelectedLpu.LpuCode, AppData.Current.SelectedBranch.BranchCode, AppData.Current.Patient.PatientID, DateTime.UtcNow, 1, true, AppData.Current.IsRegOnly);
            }
        }
    }
}
