/*
 * Wraps the reader context as a SafeHandle so that disposal closes it: in device mode it closes
 * the CRT288 device, otherwise it releases the PC/SC context held in handle.
 */
using System;
using System.Runtime.InteropServices;
using RaldaVia.SmartCard.CRT288;

namespace RaldaVia.SmartCard
{
    public class CardReaderSafeContext : SafeHandle
    {
        private CRT288Info Crt;
        public override bool IsInvalid
        {
            get
            {
                // Validity follows the device handle when a CRT288Info is present, otherwise the
                // stored pointer.
                if(Crt == null)
                    return this.handle == System.IntPtr.Zero;

                return this.Crt.Handle == 0;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="handle">Дескриптор контекста</param>
        /// <param name="ownsHandle">Контроллировать или нет освобождением дескриптора</param>
        public CardReaderSafeContext(CRT288Info crt, IntPtr handle, bool ownsHandle)
            : base(handle, ownsHandle)
        {
            Crt = crt;
            this.handle = handle;
        }

        /// <summary>
        /// Освобождение дескриптора контекста
        /// </summary>
        /// <returns>TRUE - OK, FALSE - Error</returns>
        protected override bool ReleaseHandle()
        {
            // An already invalid handle is not closed again and reports failure.
            if (this.IsInvalid)
                return false;
            uint result;
            if (Crt != null)
            {
                result = (uint)Crt.CloseDevice();
                // Dropping Crt makes IsInvalid fall back to the pointer, which is zeroed next, so
                // the handle then reads as invalid.
                Crt = null;
            }
            else
                result = SCardAPI.SCardReleaseContext(this.handle);
            this.handle = IntPtr.Zero;
            return result == 0;
        }
    }
}
