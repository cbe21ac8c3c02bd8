/*
 * Counts down from ten seconds and then closes through AppData.Current.CloseForm unless the user
 * answers first. OK stops the countdown and closes only this window, while Cancel stops it and
 * calls CloseForm at once. A System.Timers.Timer ticks every 1000 ms off the UI thread and
 * decrements sec, and SetMessage routes the text update through the dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using WinTerminal.MsgServiceReference;
using System.Timers;
using CustomControls;

namespace WinTerminal
{
    public partial class ContinueWindow : CustomWindow
    {       

        private System.Timers.Timer _timer;
        private int sec = 10;

        public ContinueWindow()
        {
            InitializeComponent();
            SetMessage();

            
            _timer = new System.Timers.Timer(1000);
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
            _timer.Start();

        }

        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Ten ticks take sec from 10 to 0, about ten seconds after construction; the timer is
            // then stopped so that CloseForm runs once.
            sec--;
            SetMessage();
            if (sec <= 0)
            {
                _timer.Stop();
                AppData.Current.CloseForm();
            }
        }
                 
        private void SetMessage()
        {
            // Timer ticks arrive off the UI thread, so the method re-enters itself through
            // Dispatcher.Invoke; the constructor's call is already on the UI thread and sets the
            // text directly.
            if (!this.Dispatcher.CheckAccess())
            {
                var d = new MesDelegate(SetMessage);
                this.Dispatcher.Invoke(d, DispatcherPriority.Normal);
            }
            else
            {
                this.MesText.Text = "Через " + sec.ToString() + " секунд окно закроется автоматически";
            }
        }

        public delegate void MesDelegate();

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            _timer.Stop();          
            AppData.Current.CloseForm();

        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            _timer.Stop();
            Close();
        }

        private void CW_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }
    }
}
