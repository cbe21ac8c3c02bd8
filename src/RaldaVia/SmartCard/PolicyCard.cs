using System;
using RaldaVia.SmartCard.Apdu;
using RaldaVia.SmartCard.BER;
using RaldaVia.SmartCard.CardInfos;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Карта полиса ОМС: чтение данных владельца из файла приложения полиса.
    /// </summary>
    public class PolicyCard : PolicyCardBase
    {
        /// <summary>
        /// Идентификатор приложения полиса (AID).
        /// </summary>
        public static readonly byte[] PolicyApplicationId = { 0xA0, 0x00, 0x00, 0x06, 0x43, 0x01, 0x01 };

        /// <summary>
        /// Идентификатор файла с данными владельца.
        /// </summary>
        public static readonly byte[] OwnerFileId = { 0x02, 0x01 };

        /// <summary>
        /// Наибольшее число байт, читаемое одной командой READ BINARY.
        /// </summary>
        public const int MaxReadLength = 255;

        public PolicyCard(ICardReader card)
            : base(card)
        {
        }

        /// <summary>
        /// Данные владельца карты; null, если на карте нет файла владельца или он пуст.
        /// </summary>
        public CardInfo GetOwnerInformation()
        {
            if (!Select(0x04, PolicyApplicationId) || !Select(0x02, OwnerFileId))
                return null;

            CByte data = ReadObject();
            return data.Length == 0 ? null : BERConverter.DecodeBER<CardInfo>(data);
        }

        /// <summary>
        /// SELECT по AID (P1 = 04) или по идентификатору файла (P1 = 02); false, если карта его
        /// не нашла (6A 82).
        /// </summary>
        private bool Select(byte p1, byte[] id)
        {
            IAPDUAnswer ans = RunCommand(0x00, 0xA4, p1, 0x0C, (byte)id.Length, -1, id);
            if (ans.SW1 == 0x61)
            {
                GetResponce(ans.SW2);
                return true;
            }
            if (ans.SW1 == 0x6A && ans.SW2 == 0x82)
                return false;
            CheckAnswer(ans, 0x90, 0x00, true);
            return true;
        }

        /// <summary>
        /// Читает выбранный файл с начала, пока не прочитан весь объект BER, который в нем лежит.
        /// </summary>
        private CByte ReadObject()
        {
            CByte data = new CByte();
            int total = -1;
            while (total < 0 || data.Length < total)
            {
                int length = total < 0 ? MaxReadLength : Math.Min(MaxReadLength, total - data.Length);
                IAPDUAnswer ans = CheckAnswer(RunCommand(0x00, 0xB0, (byte)(data.Length >> 8), (byte)data.Length, 0, (short)length, null), 0x90, 0x00, true);
                if (ans.Data == null || ans.Data.Length == 0)
                    break;
                data.AddRange(ans.Data);
                if (total < 0)
                    total = GetObjectLength(data);
            }
            return data;
        }

        /// <summary>
        /// Полная длина объекта BER (тег, длина и значение) по его началу.
        /// </summary>
        private static int GetObjectLength(CByte data)
        {
            int index = 0;
            BERTag.Parse(data, ref index);
            int length = BERObject.ParseLength(data, ref index);
            return index + length;
        }
    }
}
