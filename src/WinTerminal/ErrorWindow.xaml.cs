using System.Windows;

namespace WinTerminal
{
    /// <summary>
    /// Interaction logic for ErrorWindow.xaml
    /// </summary>
    public partial class ErrorWindow 
    {
        /// <summary>
        /// A null or empty titleText keeps the window's existing title.
        /// </summary>
        public ErrorWindow(string errorText, string titleText = null)
        {
            InitializeComponent();
            errText.Text =  errorText;
			if (!string.IsNullOrEmpty(titleText))
			    Title=titleText;
        }

        private void applyBtn_Click(object sender, RoutedEventArgs e)
        {
            // OK is the only button, so a true result just means the message was acknowledged.
            DialogResult = true;
            Close();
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
