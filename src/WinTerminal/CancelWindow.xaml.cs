/*
 * Lets the patient type a ticket code on an on-screen keypad and cancel that record through
 * MsgClient. The code must parse as digits; it is then sent asynchronously with the current
 * patient's ID. The completion handler re-enables the button and either closes the window and
 * reports success, or logs and shows the error. Each keypad or cancel press resets the shared
 * inactivity counter.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using WinTerminal.MsgServiceReference;

namespace WinTerminal
{
    /// <summary>
    /// Отмена записи по коду талона.
    /// </summary>
    public partial class CancelWindow
    {
        public CancelWindow()
        {
            InitializeComponent();
        }

        private void NumberButton_Click(object sender, RoutedEventArgs e)
        {
            // Tag "C" clears the field and "<" drops the last character, so "12" becomes "1" and
            // "1" becomes empty. Any other tag is appended only while the text is shorter than
            // MaxLength.
            string tag = (string)((Button)sender).Tag;
            if (tag == "C")
                code.Text = string.Empty;
            else if (tag == "<")
                code.Text = code.Text.Length > 1 ? code.Text.Substring(0, code.Text.Length - 1) : string.Empty;
            else if (code.Text.Length < code.MaxLength)
                code.Text += tag;
            AppData.Current.ResetInactiveWindowTimerCounter();
        }

        private void cancelRecordBtn_Click(object sender, RoutedEventArgs e)
        {
            int ticketCode;
            // Пустой или нечисловой код не отправляется.
            if (!int.TryParse(code.Text, NumberStyles.None, CultureInfo.InvariantCulture, out ticketCode))
            {
                var err = new ErrorWindow("Введите код талона цифрами");
                err.ShowDialog();
                return;
            }

            // The button stays disabled until the completion handler runs, so one code cannot be
            // sent twice.
            cancelRecordBtn.IsEnabled = false;
            var client = new MsgClient();
            client.CancelRecordCompleted += client_CancelRecordCompleted;
            // Requires AppData.Current.Patient to be set. The generated client raises the
            // completed event on the calling UI thread's context.
            client.CancelRecordAsync(AppData.Current.Patient.PatientID, ticketCode);
            AppData.Current.ResetInactiveWindowTimerCounter();
        }

        private void client_CancelRecordCompleted(object sender, CancelRecordCompletedEventArgs e)
        {
            cancelRecordBtn.IsEnabled = true;
            // e.Result is read only when Error is null, because reading Result throws when the
            // call failed.
            if (e.Error == null && e.Result.Success)
            {
                // This window closes before the success window opens, so the success window shows
                // over the main window.
                Close();
                var sw = new SucsessWindow("Запись отменена.");
                sw.ShowDialog();
            }
            else
            {
                Trace.WriteLine((e.Error != null)
                                    ? string.Format("{0}: Ошибка отмены записи. Исключение {1}", DateTime.Now.ToString(), e.Error.ToString())
                                    : string.Format("{0}: Ошибка отмены записи. Исключение {1}", DateTime.Now.ToString(), e.Result.ErrorText));
                // A transport failure shows a generic connection message; a failure reported by
                // the service shows its own ErrorText.
                var err = new ErrorWindow((e.Error != null) ? "Ошибка связи!" : e.Result.ErrorText);
                err.ShowDialog();
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CnW_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }
    }
}
