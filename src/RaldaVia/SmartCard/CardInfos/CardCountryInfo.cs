/*
 * Holds a citizenship country code and Cyrillic name, each stored as a UTF-8 (code page 65001)
 * string under application tags 0x31 and 0x32 and also serialised as XML elements.
 */
using System;
using RaldaVia.SmartCard.BER;
using System.Xml.Serialization;
namespace RaldaVia.SmartCard.CardInfos
{
    [XmlRoot]
    public class CardCountryInfo
    {
        [XmlElement]
        [BER.BERDataFieldString(0x31, CodePage = 65001, Type = BERTagType.Application, FieldIndex = 0)]
        public string CoutryCode { get; set; }
        [BER.BERDataFieldString(0x32, CodePage = 65001, Type = BERTagType.Application, FieldIndex = 1)]
        [XmlElement]
        public string CoutryCyrillicName { get; set; }

        /// <summary>
        /// The decoder builds objects through this constructor and sets only the fields it finds,
        /// so a missing element keeps these defaults.
        /// </summary>
        public CardCountryInfo()
        {
            CoutryCode = "РОФ";
            CoutryCyrillicName = "Российская Федерация";
        }
    }
}
