/*
 * Holds part of the main WPF window's state: a fixed version label, a Honeywell RS-232 barcode
 * reader reference, and delegate signatures for callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using System.ServiceModel;


namespace WinTerminal
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string _versionString = "Ver. 1.5.8";

        private Pc.Shared.Barcode.Rs232.HoneywellBarcodeReader _barcodeReader;

        public delegate void BarCodeErrorDelegate();

        public delegate void ClearDelegate();

        /// <summary>
        /// Callbacks of this type take a string plus a boolean flag.
        /// </summary>
        public delegate void GetCodeDelegate(string s, bool isCode);
    }
}
