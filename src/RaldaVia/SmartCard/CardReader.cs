/*
 * Drives one card reader either through a CRT288Info device object or through the PC/SC SCard
 * functions, choosing by whether a CRT288Info was given. Connect must run before Transmit, Control
 * or the transaction calls, since it creates the card handle they use. On the PC/SC path, Connect
 * also records the negotiated protocol and the ATR as an upper-case hex string. Transmit builds a
 * short APDU, sends it and splits the reply into data and two status bytes. Failing PC/SC calls
 * pass through CheckResult, which records the error and either throws or returns false.
 */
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
        CRT288Info Crt;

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
        /// <summary>
        /// Set only by the PC/SC branch of Connect; Transmit builds its protocol header from it and
        /// Reconnect passes it back to Connect.
        /// </summary>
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
        /// Kept across GetState calls so that a waiting call compares against the state seen last
        /// time.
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

        /// <summary>
        /// A null crt selects the PC/SC path for every later call.
        /// </summary>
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

            // With a CRT288 device no PC/SC connection is made. The handle wraps a zero pointer,
            // the result is that of a cold reset, and Atr and ActiveProtocol are left unchanged.
            if (Crt != null)
            {
                this.cardHandle = new CardSafeHandle(Crt, handle, true);
                return Crt.ColdReset();
            }


            uint activeProtocol = 0;

            if (!CheckResult(SCardAPI.SCardConnect(this.context, this.readerName,
                                     (uint)shareMode, (uint)protocol, out handle, out activeProtocol), false))
                return false;

            this.cardHandle = new CardSafeHandle(Crt, handle, true);
            this.protocol = (SCARDPROTOCOL)activeProtocol;
            uint attrLength = 0;
            // The first call passes a null buffer only to learn the attribute's length, and the
            // second fills a buffer of that size. On failure it returns false with the handle
            // already stored.
            if (!CheckResult(SCardAPI.SCardGetAttrib(this.cardHandle, 590595u, null, ref attrLength), false))
                return false;
            byte[] attrBuffer = new byte[(int)attrLength];

            if (!CheckResult(SCardAPI.SCardGetAttrib(this.cardHandle, 590595u, attrBuffer, ref attrLength), false))
                return false;
            // Each byte becomes two upper-case hex digits, so bytes 3B 8F give "3B8F".
            StringBuilder atrBuilder = new StringBuilder(attrBuffer.Length * 2);
            for (int i = 0; i < attrBuffer.Length; i++)
                atrBuilder.AppendFormat("{0:X2}", attrBuffer[i]);
            this.atr = atrBuilder.ToString();
            return true;
        }

        public void Disconnect(SCARDDISPOSITION disposition)
        {
            // Before the first Connect there is no handle and nothing happens.
            if (this.cardHandle != null)
            {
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

            // Lc and Le must both fit in one byte.
            if (command.Lc > 0 && command.Data == null)
                throw new ArgumentException("Lc > 0, but Data == null");

            if (command.Data != null && command.Data.Length > 255)
                throw new ArgumentException("command.Data");

            if (command.Le > 255)
                throw new ArgumentException("command.Le");

            UInt32 dataLength = (UInt32)(command.Data == null ? 0 : command.Data.Length);
            // The Lc sent is the smaller of the command's Lc and the data length, so only that many
            // data bytes are sent.
            dataLength = command.Lc < dataLength ? command.Lc : dataLength;

            // Room for the four header bytes, one Lc byte, the data and one Le byte; requestLength
            // counts how many are used. Example: Lc 3 with 3 data bytes and Le 0 gives 4 + 1 + 3 +
            // 1 = 9.
            byte[] request = new byte[6 + dataLength];
            request[0] = command.CLA;
            request[1] = command.INS;
            request[2] = command.P1;
            request[3] = command.P2;

            uint requestLength = 4;

            if (command.Lc > 0)
            {
                request[requestLength++] = (byte)dataLength;

                Array.Copy(command.Data, 0, request, requestLength, dataLength);

                requestLength += dataLength;
            }
            // An Le of -1 sends no Le byte at all.
            if (command.Le > -1)
                request[requestLength++] = (byte)command.Le;

            // The buffer holds the expected data plus SW1 and SW2: Le 16 gives 18 bytes, Le 0
            // (meaning 256) gives 258, and Le -1 gives 2 for status only.
            var responseSize = 2 + (command.Le != 0 ? (command.Le != -1 ? command.Le : 0) : 256);

            var response = new byte[responseSize];
            UInt32 responseLength = (uint)(response.Length);

            // On the CRT288 path the reply is validated only by the length check below.
            if (Crt != null)
                Crt.SendAPDU(requestLength, request, ref responseLength, response);
            else
            {
                var protocolPCI = new SCardAPI.SCARD_IO_REQUEST(protocol);
                var extraPCI = new SCardAPI.SCARD_IO_REQUEST();
                uint transmitResult = SCardAPI.SCardTransmit(cardHandle, protocolPCI, request, requestLength, extraPCI, response, ref responseLength);
                CheckResult(transmitResult, true);
            }

            // responseLength goes in as the buffer size and comes back as the byte count received;
            // fewer than two bytes, or more than the buffer holds, is rejected.
            if (responseLength < 2 || responseLength > response.Length)
                throw new Exception(string.Format("Неверная длина ответа карты: {0}", responseLength));

            byte[] data;

            if (responseLength > 2)
            {
                data = new byte[responseLength - 2];
                Array.Copy(response, 0, data, 0, data.Length);
            }
            else
                data = new byte[0];

            // The last two received bytes are the status words, and everything before them is the
            // data.
            var sw1 = response[responseLength - 2];
            var sw2 = response[responseLength - 1];

            return new ApduAnswer(sw1, sw2, data);
        }

        /// <summary>
        /// Обработка Escape-команды передаваемой карте терминалом
        /// </summary>
        public void Control(int nControlCode, byte[] input, out byte[] output)
        {
            output = null;
            // The reply is limited to 1024 bytes; output stays null when the driver returns
            // nothing, and a failure throws.
            byte[] buffer = new byte[1024];

            UInt32 inlen = (uint)(input != null ? input.Length : 0);
            UInt32 outlen = 0;

            CheckResult(SCardAPI.SCardControl(cardHandle, (uint)nControlCode,
                                              input, inlen, buffer, (uint)buffer.Length, out outlen), true);
            if (outlen > 0)
            {
                output = new byte[outlen];
                Buffer.BlockCopy(buffer, 0, output, 0, (int)outlen);
            }
        }

        #region Вспомогательные функции (Методы)

        /// <summary>
        /// Выполняет команду драйвера
        /// </summary>
        /// <param name="CLA">команда класса</param>
        /// <param name="INS">команда инструкции</param>
        /// <param name="P1">параметр P1</param>
        /// <param name="P2">параметр P2</param>
        /// <param name="Lc">объём команды</param>
        /// <param name="Le">объём ответа</param>
        /// <param name="Data">Данные команды</param>
        /// <returns>Ответ устройства</returns>
        public IAPDUAnswer RunCommand(byte CLA, byte INS, byte P1, byte P2, byte Lc, short Le, byte[] Data)
        {
            return this.Transmit(new ApduCommand(CLA, INS, P1, P2, Lc, Le, Data));
        }

        /// <summary>
        /// Both transaction calls need the handle from Connect and throw on failure.
        /// </summary>
        public void BeginTransaction()
        {
            this.CheckResult(SCardAPI.SCardBeginTransaction(this.cardHandle), true);
        }

        public void EndTransaction(SCARDDISPOSITION disposition)
        {
            this.CheckResult(SCardAPI.SCardEndTransaction(this.cardHandle, (uint)disposition), true);
        }

        public uint GetState(bool waitUntilChange)
        {
            if (this.Crt != null)
            {
                return (uint)Crt.CheckStatus();
            }

            // When not waiting, the current state is reset to zero so the call reports the present
            // state at once. When waiting, the timeout (uint)-1 blocks until the state differs
            // from the stored one.
            if (!waitUntilChange)
                this.readerState.dwCurrentState = 0u;
            if (this.CheckResult(SCardAPI.SCardGetStatusChange(this.context, (uint)(waitUntilChange ? -1 : 0), this.readerState, 1u), false))
            {
                // Storing the reported state as current makes the next waiting call wait for a
                // change from it.
                this.readerState.dwCurrentState = this.readerState.dwEventState;
                return this.readerState.dwEventState;
            }
            // Any failure is reported as unavailable, with the error kept in LastErrorCode.
            return (uint)SCARDREADERSTATE.STATE_UNAVAILABLE;
        }


        /// <summary>
        /// Zero means success. Any other code is stored with its Win32 message text, then either
        /// thrown, with the code in hex, or reported as false.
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

        /// <summary>
        /// Both keep the last failure and are not cleared by later successful calls.
        /// </summary>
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
