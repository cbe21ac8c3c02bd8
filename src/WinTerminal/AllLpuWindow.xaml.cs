/*
 * Loads the LPU list from the message service when the window loads, binds it to Speclist, and
 * lets the user open one LPU's branch list at a time. Picking a branch stores it in
 * AppData.Current and opens AllSpecWindow modally. AppData.Current carries the choice onward:
 * expanding an LPU sets SelectedLpu, and clicking a branch sets SelectedBranch, so a branch click
 * relies on its LPU having been expanded first. Loading also clears AppData.Current.Patient.
 */
namespace WinTerminal
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using CustomControls;
    public partial class AllLpuWindow : CustomWindow
    {
        #region Constructor
        public AllLpuWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers

        private void allMed_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts without a patient; AllSpecWindow checks Patient for null to decide which
            // GetSpecialitiesByAsync arguments it sends.
            AppData.Current.Patient = null;
            var client = new MsgClient();
            // The completion handler is attached before GetLpuListAsync is called, so the result
            // event always has a subscriber; it hides the loader in every outcome.
            client.GetLpuListCompleted += (o, args) =>
            { loader.Visibility = Visibility.Hidden;
                if (args.Error == null)
                {
                    // Only the first element's Success flag decides the outcome. A non-empty
                    // result whose first entry succeeded is bound as a whole; one whose first
                    // entry failed is treated as a service error carrying that entry's ErrorText;
                    // an empty array means no LPU is available.
                    if (args.Result.Count() > 0 && args.Result[0].Success)
                    {
                        scrool.Visibility = args.Result.Count() > 0
                                                ? Visibility.Visible
                                                : Visibility.Hidden;
                        noLabel.Visibility = args.Result.Count() > 0
                                                 ? Visibility.Hidden
                                                 : Visibility.Visible;
                        Speclist.ItemsSource = args.Result;
                    }
                    else
                        if (args.Result.Count() > 0)
                    {
                        Trace.WriteLine(string.Format("{0}: Ошибка получения списка ЛПУ. Исключение {1}", DateTime.Now.ToString(), args.Result[0].ErrorText));
                        var err = new ErrorWindow(args.Result[0] == null ? "Ошибка связи!" : args.Result[0].ErrorText, null);
                        err.ShowDialog();
                    }
                    else
                    {
                        Trace.WriteLine(string.Format("{0}: Нет доступных ЛПУ.", DateTime.Now.ToString()));
                        var err = new ErrorWindow("Нет доступных ЛПУ!", null);
                        err.ShowDialog();
                    }                    
                }
                else
                {
                    // The call itself failed, so there is no usable Result and the exception
                    // message is logged and shown instead.
                    Trace.WriteLine(string.Format("{0}: Ошибка получения списка ЛПУ. Исключение {1}", DateTime.Now.ToString(), args.Error.Message));
                    var err = new ErrorWindow(args.Error.Message, null);
                    err.ShowDialog();
                }
            };
            // The loader is shown before the call starts and is hidden again by the completion
            // handler.
            loader.Visibility = Visibility.Visible;
            client.GetLpuListAsync(AppData.Current.LpuCode, AppData.Current.IsLpuOnly);
            Activate();
        }
        #endregion
        /// <summary>
        /// The branch list that is currently open, kept so that opening another one collapses it
        /// first; null when none is open.
        /// </summary>
        private  ItemsControl expandedBranches;

        /// <summary>
        /// Обработчик нажатия на раскрытие списка филиалов
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void StackPanel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The last child of the Grid holding the clicked header is taken as that LPU's branch
            // list; a Collapsed list is opened, and any other state closes it.
            if (((Grid)((StackPanel)sender).Parent).Children[((Grid)((StackPanel)sender).Parent).Children.Count - 1].Visibility == Visibility.Collapsed)
            {
                if (expandedBranches != null) { expandedBranches.Visibility = Visibility.Collapsed;}
                expandedBranches = (ItemsControl)((Grid)((StackPanel)sender).Parent).Children[((Grid)((StackPanel)sender).Parent).Children.Count - 1];
                expandedBranches.Visibility = Visibility.Visible;
                // The branch list's DataContext is the LPU item, stored for the branch click and
                // for AllSpecWindow; collapsing a list leaves SelectedLpu unchanged.
                AppData.Current.SelectedLpu = (MsgServiceReference.PatientLpuInfo)expandedBranches.DataContext;
            }
            else
            {
                ((Grid)((StackPanel)sender).Parent).Children[((Grid)((StackPanel)sender).Parent).Children.Count - 1].Visibility = Visibility.Collapsed;
                expandedBranches = null;
            }
        }

        private void SelectLpu_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The clicked panel's DataContext is the branch, and it is stored before AllSpecWindow
            // opens because that window reads SelectedLpu and SelectedBranch when it loads;
            // ShowDialog blocks here until it closes.
            AppData.Current.SelectedBranch = (MsgServiceReference.BranchInfo) ((StackPanel)sender).DataContext;
            var window = new AllSpecWindow { Layout = Layout.LPU_Complete };
            window.ShowDialog();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

}
