/*
 * Shows the tickets available for one day, lets the user book one for the current patient, and
 * hands the booking back to the caller. Loading starts in the constructor with an asynchronous
 * service call, and its completion handler fills ticketList. Clicking a ticket enables booking
 * only for an EmptyTicket selection. btnApply sends the booking request, and its completion
 * handler stores the result and closes the window with DialogResult true. Any failure is shown in
 * an ErrorWindow or a message box, and the window stays open.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinTerminal.MsgServiceReference;

namespace WinTerminal
{
    /// <summary>
    /// Interaction logic for TicketsWindow.xaml
    /// </summary>
    public partial class TicketsWindow 
    {
       /// <summary>
       /// Stays null until a booking succeeds, so callers should read Ticket only after the dialog
       /// returns true.
       /// </summary>
       private RecordInfo ticket;
        private bool FuncBy;

        public TicketsWindow(Day day)
        {
            InitializeComponent();
            var client = new MsgClient();					
            client.GetTicketsCompleted += client_GetTicketsCompleted; 					
            // The second argument is true only when the day has free tickets, so a count of 3
            // sends true and 0 sends false. The list is filled later, in
            // client_GetTicketsCompleted.
            client.GetTicketsAsync(day.ID, (day.AvailableTicketsCount > 0));			
        }
        /// <summary>
        /// Chains to the day constructor, so the ticket request is already sent before the size and
        /// FuncBy are applied. FuncBy set to true also shows the patient's name.
        /// </summary>
        public TicketsWindow(Day day, int width, int height,bool funcBy):this(day)
        {
            Width = width;
            Height = height;
            FuncBy = funcBy;
            if(FuncBy)
                TB_Patient.Text = "ФИО: " + AppData.Current.Patient.FIO;
        }
        public RecordInfo Ticket
        {
            get { return ticket; }
        }
			
		 private void client_GetTicketsCompleted(object sender, GetTicketsCompletedEventArgs e)
        {
            // A transport error leaves result null, which logs the exception and shows "Ошибка
            // связи!". A server-side failure shows result.ErrorText instead.
            var result = (e.Error == null) ? e.Result : null;
            if (result != null && result.Success)
            {
                ticketList.ItemsSource = result.Tickets;
                // Nothing starts selected, so the user must click a ticket before
                // Viewbox_MouseLeftButtonDown can enable btnApply.
                ticketList.SelectedItem = null;
            }
            else
            {
                Trace.WriteLine((result == null)
                                    ? string.Format("{0}: Ошибка получения талонов. Исключение {1}", DateTime.Now.ToString(),
                                                    e.Error.ToString())
                                    : string.Format("{0}: Ошибка получения талонов. Исключение {1}", DateTime.Now.ToString(),
                                                    result.ErrorText));

                var window = new ErrorWindow((result == null) ? "Ошибка связи!" : result.ErrorText);
                window.ShowDialog();
            }
        }

        private void Viewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var viewBox = sender as Viewbox;
            if (viewBox != null )
            {
                // Only an EmptyTicket selection enables booking, and any other item disables the
                // button. Resetting the timer counts the click as user activity.
                if (ticketList.SelectedItem != null && ticketList.SelectedItem is EmptyTicket )
                    btnApply.IsEnabled = true;
                else
                    btnApply.IsEnabled = false;
                AppData.Current.ResetInactiveWindowTimerCounter();
            }
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (ticketList.SelectedItem != null)
            {
                var selectedTicket = (MsgServiceReference.Ticket)ticketList.SelectedItem;
                var client = new MsgClient();
                client.RecordPersonCompleted += client_RecordPersonCompleted;
                // The print mode enum is sent as its integer text, and the talon template is
                // chosen from the current PrintTalonType.
                client.RecordPersonAsync(AppData.Current.Patient.PatientID, selectedTicket.ID, ((int)AppData.Current.PrintMode).ToString(),
                    AppData.Current.GetMainTalonTemplateName(AppData.Current.PrintTalonType), selectedTicket.Type);
            }
        }
		 private void client_RecordPersonCompleted(object sender, RecordPersonCompletedEventArgs e)
        {
            // A transport error is shown only in a message box with no trace entry, while a
            // server-side failure is traced and shown in an ErrorWindow.
            if (e.Error == null)
                if (e.Result.Success)
                {
                    // The server result is kept and given the patient's name and the terminal
                    // address before closing.
                    ticket = e.Result;
                    ticket.FIO = AppData.Current.Patient.FIO;
                    ticket.Terminal = string.Format("Адрес терминала: {0}", AppData.Current.TerminalAddress);
                    DialogResult = true;
                    Close();
                }
                else
                {
                    Trace.WriteLine((e.Result == null)
                                        ? string.Format("{0}: Ошибка записи на прием. Исключение {1}", DateTime.Now.ToString(),
                                                        e.Error.ToString())
                                        : string.Format("{0}: Ошибка записи на прием. Исключение {1}", DateTime.Now.ToString(),
                                                        e.Result.ErrorText));
                    var errorWindow = new ErrorWindow((e.Result == null) ? "Ошибка связи!" : e.Result.ErrorText);
                    errorWindow.ShowDialog();
                }
            else
                MessageBox.Show(e.Error.Message);
        }
		
		/// <summary>
        ///     основные действия, выполняемые при загрузке формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TW_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }
    }
}
