/*
 * Holds a smart-card response as its two status bytes and an optional data payload, and renders
 * them as a hex string for logging.
 */
namespace RaldaVia.SmartCard.Apdu
{
    using System.Text;
    using System;

    public class ApduAnswer : IAPDUAnswer
    {
        public byte SW1 { get; set; }
        public byte SW2 { get; set; }
        public byte[] Data { get; set; }

        public ApduAnswer()
        {
        }

        public ApduAnswer(byte SW1, byte SW2, byte[] Data)
        {
            this.SW1 = SW1;
            this.SW2 = SW2;
            this.Data = Data;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("SW1:{0:X2} SW2:{1:X2}", this.SW1, this.SW2);
            // With null or empty Data the dump ends after SW2, so SW1 0x90 and SW2 0x00 print
            // "SW1:90 SW2:00".
            if ((this.Data != null) && (this.Data.Length > 0))
            {
                // BitConverter.ToString gives dash-separated hex pairs, e.g. "01-A2".
                builder.AppendFormat(" Data:{0}", BitConverter.ToString(this.Data));
            }
            return builder.ToString();
        }
    }

}
