using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Exception thrown by Win32 Crypto-API.
    /// </summary>
    public class CryptoAPIException : Exception
    {
        private const UInt32 FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        private const UInt32 FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        private const UInt32 FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CryptoAPIException class.
        /// </summary>
        public CryptoAPIException()
        { }

        #region System.Exception

        /// <summary>
        /// Initializes a new instance of the CryptoAPIException class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error</param>
        public CryptoAPIException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the CryptoAPIException class
        /// with a specified error message and a reference to the inner exception that is
        /// the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null 
        /// reference if no inner exception is specified</param>
        public CryptoAPIException(string message, Exception inner)
            : base(message, inner)
        { }

        #endregion

        #endregion

        /// <summary>
        /// Creates and returns a CryptoAPIException based on the last Win32 error.
        /// </summary>
        public static CryptoAPIException GetLastWin32Error()
        {
            // Must run straight after the failing Win32 call, since any later Win32 call on the
            // thread can overwrite the last error.
            return new CryptoAPIException(CryptoAPIException.GetLastWin32ErrorString((UInt32)Marshal.GetLastWin32Error()));
        }

        /// <summary>
        /// Returns the system text for errorCode as one line, with line breaks removed. Throws
        /// Win32Exception if formatting or freeing fails.
        /// </summary>
        public static string GetLastWin32ErrorString(UInt32 errorCode)
        {
            string message = "";

            try
            {
                IntPtr buffer = IntPtr.Zero;

                // ALLOCATE_BUFFER makes the system allocate the text with LocalAlloc and return
                // its pointer through buffer, so it must be released with LocalFree.
                // IGNORE_INSERTS is needed because no arguments are passed, and it leaves
                // placeholders like %1 unexpanded. Language 0 lets the system choose.
                UInt32 ret = Kernel32.FormatMessage(
                    FORMAT_MESSAGE_ALLOCATE_BUFFER
                    | FORMAT_MESSAGE_FROM_SYSTEM
                    | FORMAT_MESSAGE_IGNORE_INSERTS,
                    IntPtr.Zero,
                    errorCode,
                    0,
                    out buffer,
                    0,
                    IntPtr.Zero
                    );

                // FormatMessage returns 0 on failure, otherwise the number of characters written.
                if (ret == 0)
                {
                    if (buffer.ToInt32() != 0)
                    {
                        if (Kernel32.LocalFree(buffer).ToInt32() != 0)
                        {
                            throw new Win32Exception(
                                Marshal.GetLastWin32Error(),
                                "Could not free System allocated buffer."
                                );
                        }
                    }

                    throw new Win32Exception(
                        Marshal.GetLastWin32Error(),
                        "Could not format System error message."
                        );
                }

                // Copied into a managed string before the buffer is freed below.
                message = Marshal.PtrToStringUni(buffer);

                // LocalFree returns null on success and the handle on failure.
                if (Kernel32.LocalFree(buffer).ToInt32() != 0)
                {
                    throw new Win32Exception(
                        Marshal.GetLastWin32Error(),
                        "Could not free System allocated buffer."
                        );
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            // Message-Text neu erstellen (um \r\n zu entfernen) oder siehe FORMAT_MESSAGE_MAX_WIDTH_MASK
            return message.Replace("\r", "").Replace("\n", "");
        }
    }
}
