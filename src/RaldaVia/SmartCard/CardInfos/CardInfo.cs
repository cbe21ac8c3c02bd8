using System;
using RaldaVia.SmartCard.BER;
using System.Xml.Serialization;
namespace RaldaVia.SmartCard.CardInfos
{
    /// <summary>
    /// Класс представляющий информацию застрахованного лица расположенную на карте пациента.
    /// </summary>
    [XmlRoot]
    [BER.BERDataRoot(0x02, Type = BERTagType.Application)]
    public class CardInfo
    {
        /// <summary>
        /// номер полиcа ОМС
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x26, CodePage = 20127, Type = BERTagType.Application, FieldIndex = 0)]
        public string PolicyNumber { get; set; }

        /// <summary>
        /// фамилия
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x21, CodePage = 65001, Type = BERTagType.Application, FieldIndex = 1)]
        public string Identity_1 { get; set; }

        /// <summary>
        /// имя
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x22, CodePage = 65001, Type = BERTagType.Application, FieldIndex = 2)]
        public string Identity_2 { get; set; }

        /// <summary>
        /// отчество
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x23, IsRequired = false, CodePage = 65001, Type = BERTagType.Application, FieldIndex = 3)]
        public string Identity_3 { get; set; }

        /// <summary>
        /// пол (мужской - 1, женский - 2)
        /// </summary>
        [XmlElement]
        [BERDataFieldNumber(0x25, Type = BERTagType.Application, FieldIndex = 4)]
        public byte? Sex { get; set; }

        /// <summary>
        /// дата рождения
        /// </summary>
        [XmlElement]
        [BERDataFieldBCDDate(0x24, Type = BERTagType.Application, FieldIndex = 5)]
        public DateTime? BirthDate { get; set; }

        /// <summary>
        /// гражданство
        /// </summary>
        [XmlElement]
        [BERDataFieldConstructed(0x30, IsRequired = false, Type = BERTagType.Application, FieldIndex = 6)]
        public CardCountryInfo Citizenship { get; set; }

        /// <summary>
        /// номер СНИЛС застрахованного
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x27, IsRequired = false, CodePage = 20127, Type = BERTagType.Application, FieldIndex = 7)]
        public string SNILS { get; set; }

        /// <summary>
        /// дата окончаиния срока действия действия карты
        /// </summary>
        [XmlElement]
        [BERDataFieldBCDDate(0x28, IsRequired = false, Type = BERTagType.Application, FieldIndex = 8)]
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        /// место рождения
        /// </summary>
        [XmlElement]
        [BERDataFieldString(0x29, IsRequired = false, CodePage = 65001, Type = BERTagType.Application, FieldIndex = 9)]
        public string BirthPlace { get; set; }

        /// <summary>
        /// дата выдачи карты
        /// </summary>
        [XmlElement]
        [BERDataFieldBCDDate(0x2a, IsRequired = false, Type = BERTagType.Application, FieldIndex = 10)]
        public DateTime? IssueDate { get; set; }

        /// <summary>
        /// фотография застрахованного лица
        /// </summary>
        [XmlElement]
        [BERDataFieldConstructed(0x40, IsRequired = false, Type = BERTagType.Application, FieldIndex = 11)]
        public CardPhoto Photo { get; set; }
    }
}
