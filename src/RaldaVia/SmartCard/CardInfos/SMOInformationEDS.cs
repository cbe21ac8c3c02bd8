/*
 * Holds a signature and a certificate as raw bytes under application tags 0x61 and 0x62, read in
 * that order when decoded as the nested constructed field of SMOInformation.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using RaldaVia.SmartCard.BER;
namespace RaldaVia.SmartCard.CardInfos
{
    public class SMOInformationEDS
    {
        [BERDataFieldBinary(0x61, Type = BERTagType.Application, FieldIndex = 0)]
        public byte[] Signature { get; set; }

        [BERDataFieldBinary(0x62, Type = BERTagType.Application, FieldIndex = 1)]
        public byte[] Certificate { get; set; }
    }
}
