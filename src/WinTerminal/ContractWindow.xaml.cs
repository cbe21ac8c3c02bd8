using System.Windows;

namespace WinTerminal
{
    /// <summary>
    /// Соглашение, которое пациент принимает перед записью; текст - настройка ContractText.
    /// Принятие дает DialogResult true, отказ - false.
    /// </summary>
    public partial class ContractWindow
    {
        public ContractWindow()
        {
            InitializeComponent();
            contractText.Text = AppData.Current.ContractText;
        }

        private void acceptBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void declineBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void CW_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }
    }
}
