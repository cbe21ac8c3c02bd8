using System;
namespace RaldaVia.SmartCard.BER
{
    /// <summary>
    /// Один объект BER-TLV: тег, длина и значение. Значение составного объекта, которому заданы
    /// Children, собирается из его вложенных объектов.
    /// </summary>
    public class BERObject
    {
        private CByte data;

        public BERTag Tag { get; set; }

        public BERObject()
        {
        }

        /// <summary>
        /// Объект поля с тегом заданного класса и номера.
        /// </summary>
        internal BERObject(BERTagType type, int identifier, bool constructed, CByte data)
        {
            // Номер задается последним: его сеттер сохраняет класс и признак составного тега.
            this.Tag = new BERTag() { Type = type, IsConstructed = constructed, Identifier = identifier };
            this.Data = data;
        }

        /// <summary>
        /// Байты значения (V из TLV).
        /// </summary>
        public CByte Data
        {
            get { return Children != null ? Children.Encode() : (data ?? new CByte()); }
            set { data = value; }
        }

        /// <summary>
        /// Вложенные объекты составного значения.
        /// </summary>
        public BERSequence Children { get; set; }

        /// <summary>
        /// Весь объект: тег, длина и значение.
        /// </summary>
        public CByte RawValue
        {
            get
            {
                byte[] value = Data;
                byte[] length;
                // Короткая форма длины до 127 байт, иначе 0x80 | число октетов длины и сама длина.
                if (value.Length < 0x80)
                    length = new byte[] { (byte)value.Length };
                else
                {
                    byte[] octets = ArrayExtensions.ToArray((uint)value.Length);
                    length = new byte[] { (byte)(0x80 | octets.Length) }.AddRange(octets);
                }
                return new CByte(((byte[])Tag.RawValue).AddRange(length).AddRange(value));
            }
        }

        /// <summary>
        /// Читает один объект с позиции index и переводит index за его конец.
        /// </summary>
        public static BERObject Parse(CByte data, ref int index)
        {
            BERTag tag = BERTag.Parse(data, ref index);
            int length = ParseLength(data, ref index);

            if (length < 0 || index + length > data.Length)
                throw new Exception("Неверные данные BER-TLV. Длина объекта превышает размер данных.");

            BERObject result = new BERObject() { Tag = tag, Data = data.GetRange(index, length) };
            index += length;
            return result;
        }

        /// <summary>
        /// Читает длину объекта (короткую или длинную форму) с позиции index и переводит index
        /// за нее.
        /// </summary>
        public static int ParseLength(CByte data, ref int index)
        {
            if (index >= data.Length)
                throw new Exception("Неверные данные BER-TLV. Ошибка получения длины объекта.");

            int length = data[index++];
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                if (count == 0 || count > 4 || index + count > data.Length)
                    throw new Exception("Неверные данные BER-TLV. Ошибка получения длины объекта.");
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | data[index++];
            }
            return length;
        }
    }
}
