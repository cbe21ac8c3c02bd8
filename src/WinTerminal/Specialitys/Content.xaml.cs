/*
 * Handles clicks on speciality buttons. A button carrying a Speciality in its Tag gets a
 * PrintTalon call with that Speciality and false.
 */
using System.Windows;
using System.Windows.Controls;
using WinTerminal.MsgServiceReference;

namespace WinTerminal.Specialitys
{
    /// <summary>
    /// Логика взаимодействия для Content.xaml
    /// </summary>
    public partial class Content : UserControl
    {
        public Content()
        {
            this.InitializeComponent();
        }

        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (((Button)sender).Tag != null)
            {
                AppData.Current.PrintTalon((Speciality)((Button)sender).Tag, false);
               
                
            }
            // Runs on every click, even for untagged buttons.
            AppData.Current.ResetInactiveWindowTimerCounter();
        }
    }
}
