using System;
using RaldaVia.SmartCard.BER;
namespace RaldaVia.SmartCard.CardInfos
{
    /// <summary>
    /// класс представляющий информацию о микроисполнении карты (ICCID), код эмитента, индивидуальный код смарт-карты, КК
    /// </summary>
    [BER.BERDataRoot(0x00, Type = BER.BERTagType.Application)]
    public class ICCID
    {
        /// <summary>
        /// код эмитента
        /// </summary>
        [BER.BERDataFieldNumber(0x01, Type = BER.BERTagType.Application, FieldIndex = 0)]
        public byte IssuerCode { get; set; }

        /// <summary>
        /// Индивидуальный код смарт-карты (ИСК), Контрольный код (КК)
        /// </summary>
        [BER.BERDataFieldBinary(0x02, Type = BER.BERTagType.Application, FieldIndex = 1)]
        public byte[] IssuerData { get; set; }
    }
}
