using System;
using System.ComponentModel;
using System.Text;
using RaldaVia.SmartCard.Apdu;
using RaldaVia.SmartCard.CRT288;
namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Class which represent the card reader device
    /// </summary>
    public class CardReader : ICardReader
    {
        /// <summary>
        /// Информация по работе с картой если используется устройство Crt-288
        /// </summary>
        RaldaVia.SmartCard.CRT288.CRT288Info Crt;

        /// <summary>
        /// Имя устройства читалки. Например: OMNIKEY CardMan 5x21-CL 0
        /// </summary>
        private string readerName;

        /// <summary>
        /// Контекст данных считывателя.
        /// </summary>
        private CardReaderSafeContext context;

        /// <summary>
        /// Информация о карте вставленной в устройство
        /// </summary>
        private CardSafeHandle cardHandle;
        private SCARDPROTOCOL protocol;
        public CardReaderSafeContext Context
        {
            get
            {
                return this.context;
            }
        }

        public SCARDPROTOCOL ActiveProtocol
        {
            get
            {
                return this.protocol;
            }
        }

        public string ReaderName
        {
            get { return readerName; }
        }

        private SCARDSHAREMODE shareMode = SCARDSHAREMODE.SHARE_SHARED;
        private string atr = string.Empty;
        /// <summary>
        /// Kept across GetState calls, so the state last reported becomes the current state for the
        /// next wait.
        /// </summary>
        private SCardAPI.LPSCARD_READERSTATE readerState = new SCardAPI.LPSCARD_READERSTATE();

        public string Atr
        {
            get { return atr; }
        }

        public CardSafeHandle CardHandle
        {
            get
            {
                return cardHandle;
            }
        }

        internal CardReader(CRT288Info crt, CardReaderSafeContext readerContext, string readerName)
        {
            this.Crt = crt;
            this.context = readerContext;
            this.readerName = readerName;
            this.readerState.szReader = readerName;

        }

        public bool Connect(SCARDSHAREMODE shareMode, SCARDPROTOCOL protocol)
        {
            this.shareMode = shareMode;
            IntPtr handle = IntPtr.Zero;

            // With a CRT-288 device there is no PC/SC connection: the handle wraps a zero pointer,
            // the result is that of a cold reset, and Atr and ActiveProtocol stay unchanged.
            if (Crt != null)
            {
                this.cardHandle = new CardSafeHandle(Crt, handle, true);
                return Crt.ColdReset();
            }


            uint activeProtocol = 0;

            if (!CheckResult(SCardAPI.SCardConnect(this.context, this.readerName,
                                     (uint)((int)shareMode), (uint)((int)protocol), out handle, out activeProtocol), false))
                return false;

            this.cardHandle = new CardSafeHandle(Crt, handle, true);
            this.protocol = ((SCARDPROTOCOL)((int)activeProtocol));
            uint attrLength = 0;
            // The first call, with no buffer, only reports the attribute length; the second fills
            // a buffer of that size.
            if (!CheckResult(SCardAPI.SCardGetAttrib(this.cardHandle, 590595u, null, ref attrLength), false))
                return false;
            byte[] attrBuffer = new byte[(int)attrLength];

            if (!CheckResult(SCardAPI.SCardGetAttrib(this.cardHandle, 590595u, attrBuffer, ref attrLength), false))
                return false;
            // The ATR is kept as uppercase hex, two characters per byte.
            StringBuilder atrBuilder = new StringBuilder(attrBuffer.Length * 2);
            for (int i = 0; i < attrBuffer.Length; i++)
                atrBuilder.AppendFormat("{0:X2}", attrBuffer[i]);
            this.atr = atrBuilder.ToString();
            return true;
        }

        public void Disconnect(SCARDDISPOSITION disposition)
        {
            if (this.cardHandle != null)
            {
                // The disposition is set before Dispose so it is in place when the handle is
                // released.
                this.cardHandle.Disposition = disposition;
                this.cardHandle.Dispose();
                this.atr = String.Empty;
            }
        }

        public bool Reconnect(SCARDDISPOSITION disposition)
        {
            // Reconnects with the last share mode and the previously negotiated protocol, and
            // returns the result of Connect.
            this.Disconnect(disposition);

            return this.Connect(shareMode, this.protocol);
        }

        /// <summary>
        /// Обработка команды передаваемой карте программой
        /// </summary>
        /// <param name="command">Команда</param>
        /// <returns>Ответ карты</returns>
        public IAPDUAnswer Transmit(IAPDUCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // Byte_2 serves as Lc and Int16_0 as Le; both must fit in one byte.
            if (command.Byte_2 > 0 && command.Data == null)
                throw new ArgumentException("Lc > 0, but Data == null");

            if (command.Data != null && command.Data.Length > 255)
                throw new ArgumentException("command.Data");

            if (command.Int16_0 > 255)
                throw new ArgumentException("command.Le");

            UInt32 Lc = (UInt32)(command.Data == null ? 0 : command.Data.Length);
            // Lc is the smaller of Byte_2 and the data length, so only that many data bytes are
            // sent.
            Lc = command.Byte_2 < Lc ? command.Byte_2 : Lc;

            // 4 header bytes, one Lc byte, Lc data bytes and one Le byte.
            byte[] rqbt = new byte[6 + Lc];
            rqbt[0] = command.CLA;
            rqbt[1] = command.INS;
            rqbt[2] = command.Byte_0;
            rqbt[3] = command.Byte_1;

            uint bbq = 4;

            if (command.Byte_2 > 0)
            {
                rqbt[bbq++] = (byte)Lc;

                Array.Copy(command.Data, 0, rqbt, bbq, Lc);

                bbq += Lc;
            }
            // An Le of -1 means no Le byte is sent.
            if (command.Int16_0 > -1)
                rqbt[bbq++] = (byte)command.Int16_0;

            // Room for the reply data plus SW1 and SW2: Le 0 allows 256 bytes (258 in all), Le 16
            // gives 18, and Le -1 only the 2 status bytes.
            var buff2size = 2 + (command.Int16_0 != 0 ? (command.Int16_0 != -1 ? command.Int16_0 : 0) : 256);

            var rsp = new byte[buff2size];
            UInt32 rsplen = (uint)(rsp.Length);

            // The CRT-288 path has no result check here; only the length check below applies.
            if (Crt != null)
                Crt.SendAPDU(bbq, rqbt, ref rsplen, rsp);
            else
            {
                var protocolPCI = new SCardAPI.Class2(protocol);
                var extraPCI = new SCardAPI.Class2();
                uint transmitResult = SCardAPI.SCardTransmit(cardHandle, protocolPCI, rqbt, bbq, extraPCI, rsp, ref rsplen);
                CheckResult(transmitResult, true);
            }

            if (rsplen < 2 || rsplen > rsp.Length)
                throw new Exception(string.Format("Неверная длина ответа карты: {0}", rsplen));

            byte[] extra;

            // Everything before the last two bytes is reply data; those two are SW1 and SW2.
            if (rsplen > 2)
            {
                extra = new byte[rsplen - 2];
                Array.Copy(rsp, 0, extra, 0, extra.Length);
            }
            else
                extra = new byte[0];

            var answ_SW1 = rsp[rsplen - 2];
            var answ_SW2 = rsp[rsplen - 1];

            return new ApduAnswer(answ_SW1, answ_SW2, extra);
        }

        /// <summary>
        /// Обработка Escape-команды передаваемой карте терминалом
        /// </summary>
        public void Control(int nControlCode, byte[] input, out byte[] output)
        {
            output = null;
            // Output is limited to 1024 bytes, and stays null when the reader returns nothing.
            byte[] bbuf = new byte[1024];

            UInt32 inlen = (uint)(input != null ? input.Length : 0);
            UInt32 outlen = 0;

            CheckResult(SCardAPI.SCardControl(cardHandle, (uint)nControlCode,
                                              input, inlen, bbuf, (uint)bbuf.Length, out outlen), true);
            if (outlen > 0)
            {
                output = new byte[outlen];
                Buffer.BlockCopy(bbuf, 0, output, 0, (int)outlen);
            }
        }

        #region Вспомогательные функции (Методы)

        /// <summary>
        /// Выполняет команду драйвера
        /// </summary>
        /// <param name="CLA">команда класса</param>
        /// <param name="INS">команда инструкции</param>
        /// <param name="byte_0">параметр P1</param>
        /// <param name="byte_1">параметр P2</param>
        /// <param name="byte_2">объём команды</param>
        /// <param name="short_0">объём ответа</param>
        /// <param name="Data">Данные команды</param>
        /// <returns>Ответ устройства</returns>
        public IAPDUAnswer RunCommand(byte CLA, byte INS, byte byte_0, byte byte_1, byte byte_2, short short_0, byte[] Data)
        {
            return this.Transmit(new ApduCommand(CLA, INS, byte_0, byte_1, byte_2, short_0, Data));
        }

        public void BeginTransaction()
        {
            this.CheckResult(SCardAPI.SCardBeginTransaction(this.cardHandle), true);
        }

        public void EndTransaction(SCARDDISPOSITION disposition)
        {
            this.CheckResult(SCardAPI.SCardEndTransaction(this.cardHandle, (uint)((int)disposition)), true);
        }

        public uint GetState(bool waitUntilChange)
        {
            if (this.Crt != null)
            {
                var crtstatenow = Crt.CheckStatus();

                return (uint)(int)crtstatenow;
            }

            // Clearing the current state makes the call return at once with the present state;
            // waiting uses the infinite timeout (-1 as uint).
            if (!waitUntilChange)
                this.readerState.dwCurrentState = 0u;
            if (this.CheckResult(SCardAPI.SCardGetStatusChange(this.context, (uint)(waitUntilChange ? -1 : 0), this.readerState, 1u), false))
            {
                this.readerState.dwCurrentState = this.readerState.dwEventState;
                return this.readerState.dwEventState;
            }
            // On failure the details are in LastErrorCode and LastErrorMessage.
            return 8u;
        }


        /// <summary>
        /// Every non-zero PC/SC result is recorded in LastErrorCode and LastErrorMessage before
        /// throwing or returning false.
        /// </summary>
        private bool CheckResult(uint result, bool exceptionOnError = false)
        {
            if (result != 0)
            {
                var win32ex = new Win32Exception((int)result);
                LastErrorCode = result;
                LastErrorMessage = win32ex.Message;

                if (exceptionOnError)
                    throw new Exception(string.Format("0x{0:X8}: {1}", result, win32ex.Message), win32ex);

                return false;
            }
            return true;
        }

        #endregion Вспомогательные функции (Методы)

        public string LastErrorMessage
        {
            get;
            private set;
        }

        public uint LastErrorCode
        {
            get;
            private set;
        }
    }
}
