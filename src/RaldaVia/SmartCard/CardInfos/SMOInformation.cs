using System;
using RaldaVia.SmartCard.BER;
using System.Xml.Serialization;
namespace RaldaVia.SmartCard.CardInfos
{
    /// <summary>
    /// Card data must open with a constructed application-class tag 0x04. Code page 20127 is
    /// US-ASCII. The start date is not nullable, so it stays DateTime.MinValue if decoding never
    /// reaches it. EDS is kept out of XML but still encoded to BER.
    /// </summary>
    [XmlRoot]
    [BERDataRoot(0x04, Type = BERTagType.Application)]
    public class SMOInformation
    {
        /// <summary>
        /// ОГРН СМО, выдавшей полис застрахованному лицу
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x51, CodePage = 20127, Type = BERTagType.Application, FieldIndex = 0)]
        public string OGRN { get; set; }

        /// <summary>
        /// код ОКАТО территории страхования
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x52, CodePage = 20127, Type = BERTagType.Application, FieldIndex = 1)]
        public string OKATO { get; set; }

        /// <summary>
        /// дата начала действия полиса
        /// </summary>
        [XmlElement]
        [BERDataFieldBCDDate(0x53, Type = BERTagType.Application, FieldIndex = 2)]
        public DateTime InsuranceStartDate { get; set; }

        /// <summary>
        /// дата окончания действия полиса
        /// </summary>
        [XmlElement]
        [BERDataFieldBCDDate(0x54, IsRequired = false, Type = BERTagType.Application, FieldIndex = 3)]
        public DateTime? InsuranceExpireDate { get; set; }


        /// <summary>
        /// ЭЦП информации о страховой компании
        /// </summary>
        [XmlIgnore]
        [BERDataFieldConstructed(0x60, IsRequired = false, Type = BERTagType.Application, FieldIndex = 4)]
        public SMOInformationEDS EDS { get; set; }
    }
}
