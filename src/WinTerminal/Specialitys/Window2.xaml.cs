using System.Windows;
using System.Windows.Controls;

namespace WinTerminal.Specialitys
{
    /// <summary>
    /// Логика взаимодействия для Window2.xaml
    /// </summary>
    public partial class Window2 : Window
    {
        /// <summary>
        /// This window has an empty layout and only loads its XAML.
        /// </summary>
        public Window2()
        {
            this.InitializeComponent();
        }
    }
}
