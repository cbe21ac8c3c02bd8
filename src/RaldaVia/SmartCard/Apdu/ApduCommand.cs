namespace RaldaVia.SmartCard.Apdu
{
    using System.Text;
    using System;


    public class ApduCommand : IAPDUCommandExtended, IAPDUCommand
    {
        public byte CLA { get; set; }
        public byte INS { get; set; }
        public byte Byte_0 { get; set; }
        public byte Byte_1 { get; set; }
        public byte Byte_2 { get; set; }
        public short LcEx { get; set; }
        public short Int16_0 { get; set; }
        public byte[] Data { get; set; }

        public ApduCommand()
        {
        }

        /// <summary>
        /// Stores the short Lc in Byte_2; LcEx stays 0.
        /// </summary>
        public ApduCommand(byte CLA, byte INS, byte P1, byte P2, byte Lc, short Led, byte[] Data)
        {
            this.CLA = CLA;
            this.INS = INS;
            this.Byte_0 = P1;
            this.Byte_1 = P2;
            this.Byte_2 = Lc;
            this.Int16_0 = Led;
            this.Data = Data;
        }

        /// <summary>
        /// Stores LcEx; Byte_2 stays 0.
        /// </summary>
        public ApduCommand(byte CLA, byte INS, byte P1, byte P2, short LcEx, short Led, byte[] Data)
        {
            this.CLA = CLA;
            this.INS = INS;
            this.Byte_0 = P1;
            this.Byte_1 = P2;
            this.LcEx = LcEx;
            this.Int16_0 = Led;
            this.Data = Data;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("CLA:{0:X2} INS:{1:X2} P1:{2:X2} P2:{3:X2} Lc:{4:X2}", new object[] { this.CLA, this.INS, this.Byte_0, this.Byte_1, this.Byte_2 });
            // A negative Int16_0, such as -1, leaves Le out of the dump. X2 only pads to two
            // digits, so 256 prints as 100.
            if (this.Int16_0 > -1)
            {
                builder.AppendFormat(" Le:{0:X2}", this.Int16_0);
            }
            if ((this.Data != null) && (this.Data.Length > 0))
            {
                builder.AppendFormat(" Data:{0}", BitConverter.ToString(this.Data));
            }
            return builder.ToString();
        }
    }

}
