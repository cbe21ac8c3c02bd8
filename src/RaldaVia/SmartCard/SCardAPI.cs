/*
 * P/Invoke declarations for the PC/SC functions of winscard.dll and for FormatMessage and
 * LocalFree from kernel32.dll, with enums holding only the SCARD constants used. Each winscard
 * function returns a uint status, 0 meaning success. The context comes back from
 * SCardEstablishContext as a raw IntPtr, while later calls take CardReaderSafeContext or
 * CardSafeHandle wrappers; SCardConnect likewise yields a raw card handle that SCardDisconnect
 * takes back. The usual order is establish context, list readers, connect, transmit, disconnect,
 * release context.
 */
using System;
using System.Runtime.InteropServices;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Протоколы обмена с картой (SCARD_PROTOCOL_*).
    /// </summary>
    public enum SCARDPROTOCOL
    {
        /// <summary>
        /// These are bit flags: T0 | T1 = 3 lets the reader choose, and the protocol actually
        /// chosen comes back in pdwActiveProtocol.
        /// </summary>
        PROTOCOL_T0 = 0x0001,
        PROTOCOL_T1 = 0x0002
    }

    /// <summary>
    /// Режим совместного доступа к карте (SCARD_SHARE_*).
    /// </summary>
    public enum SCARDSHAREMODE
    {
        SHARE_SHARED = 2
    }

    /// <summary>
    /// Действие с картой при отключении (SCARD_*_CARD).
    /// </summary>
    public enum SCARDDISPOSITION
    {
        /// <summary>
        /// Removes power from the card when disconnecting.
        /// </summary>
        UNPOWER_CARD = 2
    }

    /// <summary>
    /// Состояние считывателя (SCARD_STATE_*).
    /// </summary>
    public enum SCARDREADERSTATE
    {
        /// <summary>
        /// The state values are bits of dwEventState and can be set together, so they are tested
        /// with a mask rather than compared for equality.
        /// </summary>
        STATE_UNAVAILABLE = 0x0008,
        STATE_EMPTY = 0x0010,
        STATE_PRESENT = 0x0020
    }

    /// <summary>
    /// Функции winscard.dll.
    /// </summary>
    public static class SCardAPI
    {
        /// <summary>
        /// SCARD_READERSTATE
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class LPSCARD_READERSTATE
        {
            public string szReader;
            public IntPtr pvUserData;
            /// <summary>
            /// Input for SCardGetStatusChange: the state the caller last saw; the call returns when
            /// the reader's state differs from it or the timeout expires.
            /// </summary>
            public uint dwCurrentState;
            public uint dwEventState;
            /// <summary>
            /// Number of leading bytes of rgbAtr that hold the card's ATR.
            /// </summary>
            public uint cbAtr;
            /// <summary>
            /// ByValArray needs exactly SizeConst elements to match the native layout, so the array
            /// is created at 36 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
            public byte[] rgbAtr = new byte[36];
        }

        /// <summary>
        /// SCARD_IO_REQUEST
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SCARD_IO_REQUEST
        {
            public uint dwProtocol;
            public uint cbPciLength;

            public SCARD_IO_REQUEST()
            {
                // Marshal.SizeOf of two uints gives 8, the size of the header the PC/SC functions
                // expect.
                this.cbPciLength = (uint)Marshal.SizeOf(typeof(SCARD_IO_REQUEST));
            }

            public SCARD_IO_REQUEST(SCARDPROTOCOL protocol) : this()
            {
                this.dwProtocol = (uint)protocol;
            }
        }

        /// <summary>
        /// dwScope selects the user or system scope; the context must later be freed with
        /// SCardReleaseContext.
        /// </summary>
        [DllImport("winscard.dll")]
        public static extern uint SCardEstablishContext(uint dwScope, IntPtr pvReserved1, IntPtr pvReserved2, out IntPtr phContext);

        [DllImport("winscard.dll")]
        public static extern uint SCardReleaseContext(IntPtr hContext);

        /// <summary>
        /// The reader list is a multi-string: names separated by '\0' and ended by an extra '\0';
        /// pcchReaders counts characters, not bytes.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardListReadersW", CharSet = CharSet.Unicode)]
        public static extern uint SCardListReaders(CardReaderSafeContext hContext, string mszGroups, [Out] char[] mszReaders, ref uint pcchReaders);

        [DllImport("winscard.dll", EntryPoint = "SCardConnectW", CharSet = CharSet.Unicode)]
        public static extern uint SCardConnect(CardReaderSafeContext hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, out IntPtr phCard, out uint pdwActiveProtocol);

        [DllImport("winscard.dll")]
        public static extern uint SCardDisconnect(IntPtr hCard, uint dwDisposition);

        [DllImport("winscard.dll")]
        public static extern uint SCardGetAttrib(CardSafeHandle hCard, uint dwAttrId, [Out] byte[] pbAttr, ref uint pcbAttrLen);

        /// <summary>
        /// pcbRecvLength is the buffer size on input and the received length on output, which
        /// includes SW1 and SW2.
        /// </summary>
        [DllImport("winscard.dll")]
        public static extern uint SCardTransmit(CardSafeHandle hCard, SCARD_IO_REQUEST pioSendPci, byte[] pbSendBuffer, uint cbSendLength, [In, Out] SCARD_IO_REQUEST pioRecvPci, [Out] byte[] pbRecvBuffer, ref uint pcbRecvLength);

        [DllImport("winscard.dll")]
        public static extern uint SCardControl(CardSafeHandle hCard, uint dwControlCode, byte[] lpInBuffer, uint cbInBufferSize, [Out] byte[] lpOutBuffer, uint cbOutBufferSize, out uint lpBytesReturned);

        /// <summary>
        /// Between SCardBeginTransaction and SCardEndTransaction other applications cannot use the
        /// card.
        /// </summary>
        [DllImport("winscard.dll")]
        public static extern uint SCardBeginTransaction(CardSafeHandle hCard);

        [DllImport("winscard.dll")]
        public static extern uint SCardEndTransaction(CardSafeHandle hCard, uint dwDisposition);

        /// <summary>
        /// Passing a single class instance marshals one reader state, so cReaders must be 1;
        /// dwTimeout is in milliseconds.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardGetStatusChangeW", CharSet = CharSet.Unicode)]
        public static extern uint SCardGetStatusChange(CardReaderSafeContext hContext, uint dwTimeout, [In, Out] LPSCARD_READERSTATE rgReaderStates, uint cReaders);

        /// <summary>
        /// Makes a pending SCardGetStatusChange on this context return early.
        /// </summary>
        [DllImport("winscard.dll")]
        public static extern uint SCardCancel(CardReaderSafeContext hContext);
    }

    /// <summary>
    /// Функции kernel32.dll для текста системных ошибок.
    /// </summary>
    public static class Kernel32
    {
        /// <summary>
        /// With FORMAT_MESSAGE_ALLOCATE_BUFFER the system allocates lpBuffer, which must then be
        /// released with LocalFree.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "FormatMessageW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint FormatMessage(uint dwFlags, IntPtr lpSource, uint dwMessageId, uint dwLanguageId, out IntPtr lpBuffer, uint nSize, IntPtr Arguments);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);
    }
}
