using System.Windows;

namespace CustomControls
{
    /// <summary>
    /// Как окно занимает экран.
    /// </summary>
    public enum Layout
    {
        /// <summary>
        /// Весь экран.
        /// </summary>
        GRID,

        /// <summary>
        /// Весь экран (список ЛПУ и специалистов).
        /// </summary>
        LPU_Complete,

        /// <summary>
        /// Окно сохраняет заданные ему ширину и высоту.
        /// </summary>
        Vertical
    }

    /// <summary>
    /// Окно киоска: без рамки и заголовка, по центру экрана.
    /// </summary>
    public class CustomWindow : Window
    {
        private Layout layout = Layout.Vertical;

        public CustomWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// GRID и LPU_Complete разворачивают окно на весь экран, Vertical оставляет его Width и Height.
        /// </summary>
        public Layout Layout
        {
            get { return layout; }
            set
            {
                layout = value;
                WindowState = value == Layout.Vertical ? WindowState.Normal : WindowState.Maximized;
            }
        }
    }
}
