using System;
using RaldaVia.SmartCard.BER;
namespace RaldaVia.SmartCard.CardInfos
{
    /// <summary>
    /// Card data must open with a constructed application-class tag 0x01. Field tags 0x11-0x15 are
    /// below 31, so each fits a single tag octet.
    /// </summary>
    [BERDataRoot(0x01, Type = BERTagType.Application)]
    public class CardID
    {
        /// <summary>
        /// номер карты в ЭНП
        /// </summary>
        [BERDataFieldBinary(0x11, Type = BERTagType.Application, FieldIndex = 0)]
        public byte[] SerialNumber { get; set; }
        /// <summary>
        /// тип карты
        /// </summary>
        [BERDataFieldNumber(0x12, Type = BERTagType.Application, FieldIndex = 1)]
        public byte CardType { get; set; }
        /// <summary>
        /// версия
        /// </summary>
        [BERDataFieldNumber(0x13, Type = BERTagType.Application, FieldIndex = 2)]
        public short CardVersion { get; set; }
        /// <summary>
        /// код учреждения выдавшего карту
        /// </summary>
        [BERDataFieldBinary(0x14, Type = BERTagType.Application, FieldIndex = 3)]
        public byte[] InstitutionID { get; set; }
        /// <summary>
        /// дополнительная информация учреждения
        /// </summary>
        [BERDataFieldBinary(0x15, Type = BERTagType.Application, FieldIndex = 4)]
        public byte[] AdditionalInfo { get; set; }
    }
}
