/*
 * Keeps a name-to-reader map, built either from the readers that PC/SC lists or from one CRT288
 * device when a CRT288Info is given. Setup opens the device or establishes a PC/SC context, then
 * wraps it in one CardReaderSafeContext shared by the readers it creates and fills the map. Close
 * empties the map and disposes that context. Failures from Setup are kept in LastErrorCode and
 * LastErrorMessage rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using RaldaVia.SmartCard.CRT288;

namespace RaldaVia.SmartCard
{
    public class CardReaderHolder : IEnumerable
    {
        CardReaderSafeContext readerContext;
        public CRT288Info Crt { get; private set; }
        Dictionary<string, ICardReader> readers = new Dictionary<string,ICardReader>();

        /// <summary>
        /// With no CRT288Info the holder uses the PC/SC path.
        /// </summary>
        public CardReaderHolder()
            : this(null)
        {
        }

        public CardReaderHolder(CRT288Info crt)
            : base()
        {
            Crt = crt;
        }

        public int ReadersCount
        {
            get { return readers.Count; }
        }
        /// <summary>
        /// Доступ к считывателю по имени
        /// </summary>
        /// <param name="readerName">имя считывателя, для получени списка считывателей подключенных в системе можно использовать свойство KnownReaders</param>
        /// <returns>Считыватель</returns>
        public ICardReader this[string readerName]
        {
            get {
                ICardReader reader;
                if (!readers.TryGetValue(readerName, out reader))
                    throw new Exception("Устройство чтения смарт-карт " + readerName + " не найдено");
                return reader;
            }
        }

        /// <summary>
        /// Инициализация холдера
        /// </summary>
        /// <returns>true - Ok, false - Error</returns>
        public bool Setup()
        {
            IntPtr hContext;
            // Close runs first, so calling Setup again drops the earlier readers and releases the
            // earlier context before reopening.
            Close();
            hContext = IntPtr.Zero;
            if (Crt != null)
            {
                if (!Crt.OpenDevice())
                {
                    LastErrorCode = 0x80100013;
                    LastErrorMessage =  Crt.InfoDevice  == CRT288Info.Device.Usb ? "ICRW is not found" : "Open Comm. Port Error";
                    return false;
                }
            }
            else
            {
                if (!CheckResult(SCardAPI.SCardEstablishContext(0u, IntPtr.Zero, IntPtr.Zero, out hContext)))
                {
                    return false;
                }
            }
            // In device mode hContext stays IntPtr.Zero, and the context then judges validity by
            // Crt.Handle instead.
            readerContext = new CardReaderSafeContext(Crt, hContext, true);
            return CreateReaders();
        }

        /// <summary>
        /// Закрытие холдера
        /// </summary>
        public void Close()
        {
            readers.Clear();
            if (readerContext != null && !readerContext.IsClosed)
            {
                // SCardCancel is only called on the PC/SC path. Dispose then runs ReleaseHandle,
                // which closes the device or releases the context.
                if(Crt == null)
                    SCardAPI.SCardCancel(readerContext);
                readerContext.Dispose();
                readerContext = null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return readers.Values.GetEnumerator();
        }

        /// <summary>
        /// A nonzero status is recorded with the system message for that code. With
        /// exceptionOnError it is also thrown, formatted as eight hex digits followed by the
        /// message.
        /// </summary>
        bool CheckResult(uint result, bool exceptionOnError = false)
        {
            if (result != 0)
            {
                Win32Exception exception = new Win32Exception((int)result);
                LastErrorCode = result;
                LastErrorMessage = exception.Message;

                if (exceptionOnError)
                    throw new Exception(String.Format("0x{0:X8}: {1}", result, exception.Message), exception);

                return false;
            }
            return true;
        }

        public string LastErrorMessage { get; private set; }

        public uint LastErrorCode { get; private set; }

        private bool CreateReaders()
        {    
            if (Crt == null)
            {
                uint readersLen = 0u;
                // The first call passes no buffer to learn the needed length in characters, and
                // the second call fills a buffer of that size.
                if (!CheckResult(SCardAPI.SCardListReaders(readerContext, null, null, ref readersLen)))
                    return false;

                char[] readersBuf = new char[(int)readersLen];
                if (!CheckResult(SCardAPI.SCardListReaders(readerContext, null, readersBuf, ref readersLen)))
                    return false;

                // The list is null-separated and ends in two nulls, so dropping the last two
                // characters lets Split return just the names: "A\0B\0\0" becomes "A\0B", then "A"
                // and "B".
                string readersList = new string(readersBuf, 0, readersBuf.Length - 2);

                foreach (string reader in readersList.Split('\0'))
                    readers.Add(reader, new CardReader(null, readerContext, reader));
            }
            else
            {
                // если порт работает в USB режиме, то имя кридера можно взять любое, 
                // была бы хоть одна карта (подробнее в ICRW_SDK2_150630.pdf в разд. 5.2)
                string readerName = Crt.InfoDevice == CRT288Info.Device.Com ? Crt.Com : "USB";
                readers.Add(readerName, new CardReader(Crt, readerContext, readerName));
            }
            return true;
        }
    }
}
