/*
 * Loads the specialities for the selected LPU, branch and patient when the window opens, then lets
 * the user pick one to book. Window_Loaded starts an asynchronous request, and its completion
 * handler refills the shared AppData.Current.Specialitys collection. Selecting an item dims the
 * window, opens SheduleWindow modally and, after a confirmed booking, shows a ticket summary and
 * then closes this window.
 */
using CustomControls;
using WinTerminal.MsgServiceReference;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace WinTerminal
{
	public partial class SpecialitysWindow : Window
	{
		public SpecialitysWindow()
		{
			this.InitializeComponent();
		}

		void client_GetSpecialitiesCompleted(object sender, GetSpecialitiesCompletedEventArgs e)
		{
			// The shared list is emptied before the result is checked, so a failed call or an
			// unsuccessful result leaves it empty.
			AppData.Current.Specialitys.Clear();
			if (e.Error == null && e.Result.Success)
		    {
		        foreach (Speciality speciality in e.Result.Specialitys)
		            AppData.Current.Specialitys.Add(speciality);
                this.InvalidateArrange();
            }
		}
        
		private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		    if((sender as ListBox).SelectedItem != null)
		    {
		        // A semi-transparent black overlay (alpha 100 of 255) covers the window while the
		        // dialog is open and is removed afterwards, whether or not a booking was made.
		        var rect = new Rectangle() {Width = this.ActualWidth, Height = this.ActualHeight, Fill = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0))};
                DC.Children.Add(rect);

		        // The dialog is seven eighths of the width and nine tenths of the height, so
		        // 1280x1024 gives 1120x921.
		        var shedule = new SheduleWindow(((Speciality)(sender as ListBox).SelectedItem), (int)(this.ActualWidth - this.ActualWidth / 8), (int)(this.ActualHeight - this.ActualHeight / 10));
                shedule.Layout = Layout.Vertical;
                if (shedule.ShowDialog() == true)
                {
                    var sb = new System.Text.StringBuilder();
                    sb.AppendLine("Запись прошла успешно.");
                    sb.AppendLine(String.Format("Врач: {0}", shedule.Ticket.Resource));
                    sb.AppendLine(String.Format("Номер талона: {0}", shedule.Ticket.TicketNumber));
                    sb.AppendLine(String.Format("Дата приема: {0}", shedule.Ticket.TicketDate));
                    sb.AppendLine(String.Format("Время приема: {0}", shedule.Ticket.TicketTime));

                    var sw = new SucsessWindow(sb.ToString());
                    // Closing the success window also closes this one.
                    sw.Closing += (x, y) => Close();
                    sw.ShowDialog();
                }
                DC.Children.Remove(rect);
		    }
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var client = new MsgClient();
            client.GetSpecialitiesCompleted += new EventHandler<GetSpecialitiesCompletedEventArgs>(client_GetSpecialitiesCompleted);
            client.GetSpecialitiesAsync(AppData.Current.SelectedLpu.LpuCode, AppData.Current.SelectedBranch.BranchCode, AppData.Current.Patient.PatientID, DateTime.UtcNow, 1, AppData.Current.IsRegOnly);	
		}
	}
}
