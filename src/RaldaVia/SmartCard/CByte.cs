using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using RaldaVia.SmartCard.CRT288;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Класс-обертка для работы с массивами байт.
    /// Работает как с массивом, так и отдельными байтами.
    /// Класс позволяет производить неявное преобразование из строки (hex-строка, строка преобразуется в массив), из массива байт, в
    /// массив байт, в строку со значением массива.
    /// </summary>
    public class CByte
    {
        private byte[] inner;

        public byte this[int index]
        {
            get
            {
                return inner[index];
            }
            set
            {
                inner[index] = value;
            }
        }

        /// <summary>
        /// Both arguments are optional, and with the defaults the getter returns an empty CByte.
        /// The getter returns a copy. The setter ignores length, writes over existing bytes
        /// starting at index, never grows the array, and drops whatever runs past its end.
        /// </summary>
        public CByte this[int index = 0, int length = 0]
        {
            get
            {
                return inner.GetRange<byte>(index, length);
            }
            set
            {
                inner.SetRange<byte>(index, (byte[])value);
            }
        }

        public int Length
        {
            get
            {
                return inner.Length;
            }
        }

        public int Count
        {
            get
            {
                return inner.Length;
            }
        }

        /// <summary>
        /// Основной конструктор класса.
        /// </summary>
        /// <param name="inner"> Массив байт, на основе которого создается экземпляр класса.</param>
        public CByte(params byte[] inner)
        {
            // The array is kept, not copied, so later writes through the indexer or Fill show up
            // in the caller's array. A null array becomes empty.
            this.inner = inner;

            if (this.inner == null)
            {
                this.inner = new byte[] { };
            }
        }

        /// <summary>
        /// Увеличение длины массива до необходимого количества (до количества указанного байта), заполенение новых байт
        /// до числа значением value.
        /// </summary>
        /// <param name="count">  Длина массива, к которой нужно привести массив.</param>
        /// <param name="value">  Значением, которым будут заполнены добавленные байту.</param>
        public void PadRight(int count, byte value = 0)
        {
            // oldLength is read before resizing because filling starts at the old end. With length
            // 3, PadRight(5, 0xFF) sets bytes 3 and 4 to 0xFF. When count is smaller, the array is
            // cut to its first count bytes and the fill does nothing, because count - oldLength is
            // negative.
            int oldLength = this.Length;

            // байты добавляем вправо
            inner = ArrayExtensions.PadRight(inner, count);

            // заполняем их нужным значением
            inner.SetValueEx(oldLength, count - oldLength, value);
        }

        public CByte Reverse()
        {
            List<byte> list = new List<byte>(inner);

            list.Reverse();

            return list.ToArray();
        }

        public void PadLeft(int count, byte value = 0)
        {
            // The new bytes sit at the front, so the fill covers indices 0 to count - oldLength -
            // 1. With length 3, PadLeft(5, 0x20) sets bytes 0 and 1. A smaller count keeps the
            // first count bytes and drops the rest from the right.
            int oldLength = this.Length;

            // байты добавляем влево
            inner = ArrayExtensions.PadLeft(inner, count);

            // заполняем их нужным значением
            inner.SetValueEx(0, count - oldLength, value);
        }

        public void AddRange(byte[] data)
        {
            inner = inner.AddRange<byte>(data);
        }

        public CByte GetRange(int index, int length)
        {
            return new CByte(inner.GetRange<byte>(index, length));
        }

        /// <summary>
        /// Получение hex-строки для массива байт.
        /// </summary>
        /// <returns> hex-строка.</returns>
        public string ToHexString()
        {
            return BinaryOperations.ToHexString(inner, 0, -1);
        }

        // побитовое исключающее ИЛИ
        public static CByte operator |(CByte cbyte, byte[] bytes)
        {
            return new CByte(BinaryOperations.Xor(cbyte.inner, bytes));
        }

        // побитовое исключающее ИЛИ
        public static CByte operator |(CByte cbyte, CByte cbyte2)
        {
            return new CByte(BinaryOperations.Xor(cbyte.inner, cbyte2));
        }

        // побитовое исключающее ИЛИ
        public static CByte operator |(byte[] bytes, CByte cbyte)
        {
            return new CByte(BinaryOperations.Xor(bytes, cbyte));
        }

        // оператор неравенства
        public static bool operator !=(CByte cbyte, object objbyte)
        {
            if (CByte.ReferenceEquals(cbyte, null) && objbyte != null)
            {
                return true;
            }
            else if (!CByte.ReferenceEquals(cbyte, null) && objbyte == null)
            {
                return true;
            }
            else if (CByte.ReferenceEquals(cbyte, null) && objbyte == null)
            {
                return false;
            }
            else if (!CByte.ReferenceEquals(cbyte, null) && objbyte != null)
            {
                if (objbyte is CByte)
                {
                    return cbyte.ToHexString() != ((CByte)objbyte).ToHexString();
                }
                else if (objbyte is byte[])
                {
                    return cbyte.ToHexString() != BinaryOperations.ToHexString((byte[])objbyte, 0, -1);
                }
            }

            return true;
        }

        // оператор равенства
        public static bool operator ==(CByte cbyte, object objbyte)
        {
            // Equality is by content via the hex strings. Null equals only null, and any operand
            // that is neither CByte nor byte[] compares unequal.
            if (CByte.ReferenceEquals(cbyte, null) && objbyte != null)
            {
                return false;
            }
            else if (!CByte.ReferenceEquals(cbyte, null) && objbyte == null)
            {
                return false;
            }
            else if (CByte.ReferenceEquals(cbyte, null) && objbyte == null)
            {
                return true;
            }
            else if (!CByte.ReferenceEquals(cbyte, null) && objbyte != null)
            {
                if (objbyte is CByte)
                {
                    return cbyte.ToHexString() == ((CByte)objbyte).ToHexString();
                }
                else if (objbyte is byte[])
                {
                    return cbyte.ToHexString() == BinaryOperations.ToHexString((byte[])objbyte, 0, -1);
                }
            }

            return false;
        }

        // оператор сложения. добавление справа к массиву.
        public static CByte operator +(CByte cbyte, byte[] bytes)
        {
            // Both CByte + forms append in place and return the same instance, so the left operand
            // itself grows. The byte[] + CByte form instead builds a new instance.
            cbyte.AddRange(bytes);
            return cbyte;
        }

        public static CByte operator +(byte[] bytes, CByte cbyte)
        {
            return new CByte(bytes.AddRange(cbyte));
        }

        public static CByte operator +(CByte cbyte, CByte cbyte2)
        {
            cbyte.AddRange(cbyte2);
            return cbyte;
        }

        /// <summary>
        /// Неявное преобразование типа int в CByte.
        /// </summary>
        /// <param name="value">  Количество байт для массива.</param>
        /// <returns> Возвращает CByte длиной, указанной в int.</returns>
        public static implicit operator CByte(int value)
        {
            // Gives a zero-filled array of that length, so CByte x = 4 holds four zero bytes. A
            // negative value throws OverflowException.
            return new CByte(new byte[value]);
        }

        /// <summary>
        /// Неявное преобразование массива байт в CByte.
        /// </summary>
        /// <param name="value">  Массив байт.</param>
        /// <returns> Возвращает CByte на оснвое массива байт.</returns>
        public static implicit operator CByte(byte[] value)
        {
            return new CByte(value);
        }

        /// <summary>
        /// Неявное преобразование строки в CByte.
        /// Строка может быть шестнадцатиричной, может быть простая строка либо строка в кодировке UTF8.
        /// Кодировка строки программно не определяется.
        /// </summary>
        /// <param name="value">  Строка.</param>
        /// <returns> Возвращает CByte на оснвое строки.</returns>
        public static implicit operator CByte(string value)
        {
            // The order matters here. The "S:" and "BASE64:" prefixes are matched
            // case-insensitively before the hex test, so "S:0A" yields the code page 1251 bytes of
            // "0A" rather than the single byte 0x0A. Anything that is neither prefixed nor valid
            // hex is also taken as 1251 text. Null or empty input gives null, not an empty CByte.
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }
            else if (value.ToUpper().StartsWith("S:"))
            {
                return new CByte(StringExtensions.GetBytes(value.Substring(2), 1251));
            }
            else if (value.ToUpper().StartsWith("BASE64:"))
            {
                // 7 is the length of "BASE64:", just as 2 is the length of "S:" above.
                return new CByte(StringExtensions.FromBase64String(value.Substring(7)));
            }
            else if (StringExtensions.IsValidHexString(value))
            {
                return new CByte(StringExtensions.FromHexString(value));
            }
            else
            {
                return new CByte(StringExtensions.GetBytes(value, 1251));
            }
        }

        /// <summary>
        /// Неявно сделать СByte в hex-строку.
        /// </summary>
        /// <param name="value"> CByte.</param>
        /// <returns> Возвращает строку с hex-строкой.</returns>
        public static implicit operator string(CByte value)
        {
            return value.ToHexString();
        }

        /// <summary>
        /// Неявно сделать CByte в массив байт.
        /// </summary>
        /// <param name="value"> Экземпляр CByte.</param>
        /// <returns> Возвращает массив байт.</returns>
        public static implicit operator byte[](CByte value)
        {
            // Returns the inner array itself. Writes to it change this instance until the next
            // resize replaces the array.
            return value.inner;
        }

        public static implicit operator List<byte>(CByte value)
        {
            return new List<byte>(value.inner);
        }

        public void Clear()
        {
            // Assigns a new empty array, so arrays obtained earlier through ToArray or the byte[]
            // conversion keep their old contents.
            this.inner = new byte[] { };
        }

        public override bool Equals(object obj)
        {
            // By content, as the == operator compares.
            if (obj is byte[])
            {
                return this == (byte[])obj;
            }
            else if (obj is CByte)
            {
                return this == (CByte)obj;
            }

            return false;
        }

        /// <summary>
        /// Writes only inside the current array. The range is clipped at the end and never extends
        /// it.
        /// </summary>
        public void Fill(int index, int length, byte value)
        {
            this.inner.SetValueEx(index, length, value);
        }

        public override int GetHashCode()
        {
            return this.ToHexString().GetHashCode();
        }

        public override string ToString()
        {
            return (string)this;
        }

        public List<byte> ToList()
        {
            return new List<byte>(inner);
        }

        public byte[] ToArray()
        {
            return inner;
        }
    }

    public static class ArrayExtensions
    {
        public static byte[] PadLeft(byte[] instance, int length)
        {
            List<byte> list = new List<byte>();

            list.AddRange(instance);

            if (instance.Length < length)
            {
                list.InsertRange(0, new byte[length - instance.Length]);
                instance = list.ToArray();
            }
            else
            {
                // When the array already has at least length bytes, the result is its first length
                // bytes, so padding to a shorter length truncates.
                instance = instance.GetRange<byte>(0, length);
            }
            
            return instance;
        }

        public static byte[] PadRight(byte[] instance, int length)
        {
            List<byte> list = new List<byte>();

            list.AddRange(instance);

            if (instance.Length < length)
            {
                list.AddRange(new byte[length - instance.Length]);
                instance = list.ToArray();
            }
            else
            {
                instance = instance.GetRange<byte>(0, length);
            }

            return instance;
        }

        public static byte[] ToArray(object instance)
        {
            // Only these integral types and byte[] are accepted, and anything else throws
            // ArgumentException. A null instance throws NullReferenceException on GetType.
            if (
                instance.GetType() != typeof(byte) &&
                instance.GetType() != typeof(byte?) &&
                instance.GetType() != typeof(short) &&
                instance.GetType() != typeof(short?) &&
                instance.GetType() != typeof(int) &&
                instance.GetType() != typeof(int?) &&
                instance.GetType() != typeof(long) &&
                instance.GetType() != typeof(long?) &&
                instance.GetType() != typeof(ushort) &&
                instance.GetType() != typeof(ushort?) &&
                instance.GetType() != typeof(uint) &&
                instance.GetType() != typeof(uint?) &&
                instance.GetType() != typeof(ulong) &&
                instance.GetType() != typeof(ulong?) &&
                instance.GetType() != typeof(byte[])
            )
            {
                throw new ArgumentException(string.Format("Type '{0}' is not valid.", instance.GetType().ToString()));
            }

            // A single byte is returned directly, skipping the bit-length sizing below.
            if (instance.GetType() == typeof(byte) || instance.GetType() == typeof(byte?))
            {
                return new byte[] { (byte)instance };
            }

            // A byte array is already its bytes.
            if (instance.GetType() == typeof(byte[]))
            {
                return (byte[])instance;
            }

            // A negative value gives its two's complement in 64 bits.
            UInt64 value = instance is ulong ? (UInt64)instance : unchecked((UInt64)Convert.ToInt64(instance));

            int valueBitLength = BinaryOperations.GetBitLength(value);

            valueBitLength += valueBitLength > 8 ? ((16 - (valueBitLength % 16)) > 0 ? valueBitLength % 16 : 16) : (0); 

            // формируем массив байт для отправки. выделяем под байты необходимые биты. 
            byte[] result = new byte[valueBitLength / 8];

            // перебираем с последнего байта, начиная с 0-го бита. 
            int posBit = 0;

            for (int i = result.Length - 1; i >= 0; i--)
            {
                // перебираем побитно, сдвигаем на 8 бит
                result[i] = (byte)BinaryOperations.GetBitRange(value, posBit, posBit + 8);

                // сдвигаем на 8 бит
                posBit += 8;
            }

            return result;
        }

        /// <summary>
        /// Works on a copy. An offset or length outside the array throws from List.GetRange.
        /// </summary>
        public static T[] GetRange<T>(this T[] instance, int offset, int length)
        {
            return new List<T>(instance).GetRange(offset, length).ToArray();
        }

        /// <summary>
        /// Writes in place and stops at the end of instance, so any excess in value is dropped
        /// silently.
        /// </summary>
        public static T[] SetRange<T>(this T[] instance, int offset, T[] value)
        {
            for (int i = offset; i < instance.Length && i < (offset + value.Length); i++)
            {
                instance[i] = value[i - offset];
            }

            return instance;
        }

        public static T[] AddRange<T>(this T[] instance, T[] value)
        {
            List<T> list = new List<T>(instance);

            list.AddRange(value);

            return list.ToArray();
        }

        /// <summary>
        /// Clipped to the array end, and a zero or negative length changes nothing.
        /// </summary>
        public static void SetValueEx<T>(this T[] instance, int index, int length, T value)
        {
            for (int i = index; i < (instance.Length) && i < (index + length); i++)
            {
                instance[i] = value;
            }
        }
    }
}
