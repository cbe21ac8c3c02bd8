// Stand-in for the outside library Pc.Shared.Barcode: a barcode scanner on a serial port, with only
// the members that the terminal calls.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Pc.Shared.Barcode.Rs232
{
    /// <summary>
    /// Аргументы события: байты одного считанного штрих-кода.
    /// </summary>
    public class BarcodeReceivedEventArgs : EventArgs
    {
        public byte[] Barcode { get; private set; }

        public BarcodeReceivedEventArgs(byte[] barcode)
        {
            Barcode = barcode;
        }
    }

    /// <summary>
    /// Сканер штрих-кода на последовательном порту. Одно сканирование - байты, пришедшие без паузы
    /// дольше GapMilliseconds.
    /// </summary>
    public class HoneywellBarcodeReader
    {
        private const int GapMilliseconds = 100;

        private readonly SerialPort port;
        private readonly int timeout;

        public event EventHandler<BarcodeReceivedEventArgs> BarcodeReceived;

        public HoneywellBarcodeReader(string portName, int baudRate, int timeout)
        {
            this.port = new SerialPort(portName, baudRate);
            this.timeout = timeout;
        }

        /// <summary>
        /// Имя первого последовательного порта системы или string.Empty, если портов нет.
        /// </summary>
        public static string FindReaderPort()
        {
            return SerialPort.GetPortNames().OrderBy(x => x).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Открывает порт и читает сканирования в фоновом потоке.
        /// </summary>
        public void Start()
        {
            port.ReadTimeout = timeout;
            port.Open();
            new Thread(Read) { IsBackground = true, Name = "Barcode " + port.PortName }.Start();
        }

        private void Read()
        {
            var buffer = new byte[1024];
            while (port.IsOpen)
            {
                var scan = new List<byte>();
                try
                {
                    port.ReadTimeout = timeout;
                    int count = port.Read(buffer, 0, buffer.Length);
                    scan.AddRange(buffer.Take(count));
                    port.ReadTimeout = GapMilliseconds;
                    while (true)
                    {
                        count = port.Read(buffer, 0, buffer.Length);
                        scan.AddRange(buffer.Take(count));
                    }
                }
                catch (TimeoutException)
                {
                }
                catch (InvalidOperationException)
                {
                    return;
                }

                var handler = BarcodeReceived;
                if (scan.Count > 0 && handler != null)
                    handler(this, new BarcodeReceivedEventArgs(scan.ToArray()));
            }
        }
    }
}
