using System;
using System.Runtime.InteropServices;
using RaldaVia.SmartCard.CRT288;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Connection to a card. Under PC/SC it is closed with Disposition; with a Crt, release powers
    /// the card off.
    /// </summary>
    public class CardSafeHandle : SafeHandle
    {
        private CRT288Info Crt;
        public override bool IsInvalid
        {
            get
            {
                if (Crt == null) 
                    return this.handle == System.IntPtr.Zero;
                return this.Crt.Handle == 0;
            }
        }

        /// <summary>
        /// By default the card is unpowered on disconnect. This applies only under PC/SC; the Crt
        /// path always calls PowerOff.
        /// </summary>
        SCARDDISPOSITION disposition = SCARDDISPOSITION.UNPOWER_CARD;

        /// <summary>
        /// Действие с картой при закрытии соединения
        /// </summary>
        public SCARDDISPOSITION Disposition { get { return disposition; } set { disposition = value; } }


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="handle">Дескриптор</param>
        /// <param name="ownsHandle">Контроллировать ли закрытие дескриптора</param>
        public CardSafeHandle(CRT288Info crt, IntPtr handle, bool ownsHandle)
            : base(handle, ownsHandle)
        {
            Crt = crt;
            this.handle = handle;
        }

        /// <summary>
        /// Освобождение дескриптора смарт-карты
        /// </summary>
        /// <returns>TRUE - OK, FALSE - Error</returns>
        protected override bool ReleaseHandle()
        {
            if (Crt != null)
            {
                // PowerOff returns no status, so release in this mode always counts as successful.
                Crt.PowerOff();
                Crt = null;
            }
            else if (this.handle != System.IntPtr.Zero)
                return SCardAPI.SCardDisconnect(this.handle, (uint)this.disposition) == 0;

            // Считаем, что закрыто удачно
            return true;
        }
    }
}
