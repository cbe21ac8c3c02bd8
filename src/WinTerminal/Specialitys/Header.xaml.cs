using System.Windows.Controls;

namespace WinTerminal.Specialitys
{
	/// <summary>
	/// Логика взаимодействия для Header.xaml
	/// </summary>
	public partial class Header : UserControl
	{
		/// <summary>
		/// Window1 sets LpuName, Branch and LpuAdress directly after a clinic change.
		/// </summary>
		public Header()
		{
			this.InitializeComponent();
		}
	}
}
