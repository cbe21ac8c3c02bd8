/*
 * Holds the header bytes, length fields and payload of a smart-card command and renders them as a
 * hex string. The two full constructors differ only in which length they set, the byte Lc or the
 * short LcEx, and leave the other at 0. ToString prints Lc but never LcEx, so a command built with
 * LcEx shows "Lc:00".
 */
namespace RaldaVia.SmartCard.Apdu
{
    using System.Text;
    using System;


    public class ApduCommand : IAPDUCommandExtended, IAPDUCommand
    {
        public byte CLA { get; set; }
        public byte INS { get; set; }
        public byte P1 { get; set; }
        public byte P2 { get; set; }
        public byte Lc { get; set; }
        public short LcEx { get; set; }
        /// <summary>
        /// Le is a short, so it can hold values above 255 and negative values, unlike the byte
        /// header fields.
        /// </summary>
        public short Le { get; set; }
        public byte[] Data { get; set; }

        public ApduCommand()
        {
        }

        /// <summary>
        /// Stores the short Lc; LcEx stays 0.
        /// </summary>
        public ApduCommand(byte CLA, byte INS, byte P1, byte P2, byte Lc, short Le, byte[] Data)
        {
            this.CLA = CLA;
            this.INS = INS;
            this.P1 = P1;
            this.P2 = P2;
            this.Lc = Lc;
            this.Le = Le;
            this.Data = Data;
        }

        /// <summary>
        /// Stores LcEx; Lc stays 0.
        /// </summary>
        public ApduCommand(byte CLA, byte INS, byte P1, byte P2, short LcEx, short Le, byte[] Data)
        {
            this.CLA = CLA;
            this.INS = INS;
            this.P1 = P1;
            this.P2 = P2;
            this.LcEx = LcEx;
            this.Le = Le;
            this.Data = Data;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // The header is always printed in full, including Lc even when it is 0.
            builder.AppendFormat("CLA:{0:X2} INS:{1:X2} P1:{2:X2} P2:{3:X2} Lc:{4:X2}", new object[] { this.CLA, this.INS, this.P1, this.P2, this.Lc });
            // A negative Le, such as -1, leaves Le out of the dump. X2 only pads to two
            // digits, so 256 prints as 100.
            if (this.Le > -1)
            {
                builder.AppendFormat(" Le:{0:X2}", this.Le);
            }
            // Data is only appended when present and non-empty, so a header-only command ends
            // after Lc or Le.
            if ((this.Data != null) && (this.Data.Length > 0))
            {
                // Bytes appear as dash-separated hex pairs, e.g. "00-A4".
                builder.AppendFormat(" Data:{0}", BitConverter.ToString(this.Data));
            }
            return builder.ToString();
        }
    }

}
