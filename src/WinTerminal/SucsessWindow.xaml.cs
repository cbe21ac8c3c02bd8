using System.Windows;

namespace WinTerminal
{
    /// <summary>
    /// Interaction logic for SucsessWindow.xaml
    /// </summary>
    public partial class SucsessWindow
    {
        /// <summary>
        /// Shows the given text as a success message. Closing this window always leads on to the
        /// follow-up prompt.
        /// </summary>
        public SucsessWindow(string text)
        {
            InitializeComponent();
            errText.Text = text;
        }

        private void applyBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Visibility = Visibility.Hidden;
			          Close();
        }
		   private void TW_Closed(object sender, System.EventArgs e)
        {
		            // Runs on every close, not only OK. ShowDialog blocks here until the prompt is
		            // dismissed.
		            ContinueWindow continueWindow=new ContinueWindow();
		            continueWindow.ShowDialog();
        }
    /// <summary>
        ///     основные действия, выполняемые при загрузке формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TW_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the window to the front so kiosk input reaches it.
            Activate();
        }
    }
}
