using System;
using System.Text;

namespace RaldaVia.SmartCard.CRT288
{
    /// <summary>
    /// Операции с битами и байтами. Номера битов считаются от младшего (0), диапазоны включают
    /// оба конца.
    /// </summary>
    public static class BinaryOperations
    {
        public static int GetBitRange(long value, int startBit, int endBit)
        {
            return GetBitRange((ulong)value, startBit, endBit);
        }

        public static int GetBitRange(ulong value, int startBit, int endBit)
        {
            int count = endBit - startBit + 1;
            ulong result = startBit < 64 ? value >> startBit : 0;
            if (count < 64)
                result &= (1UL << count) - 1;
            return (int)result;
        }

        /// <summary>
        /// Записывает value в биты startBit..endBit, остальные биты не меняются.
        /// </summary>
        public static byte SetBitRange(byte data, int startBit, int endBit, int value)
        {
            int mask = ((1 << (endBit - startBit + 1)) - 1) << startBit;
            return (byte)((data & ~mask) | ((value << startBit) & mask));
        }

        public static bool GetBitState(byte data, int bit)
        {
            return ((data >> bit) & 1) == 1;
        }

        public static byte SetBitState(byte data, int bit, bool state)
        {
            return state ? (byte)(data | (1 << bit)) : (byte)(data & ~(1 << bit));
        }

        /// <summary>
        /// Длина значения в битах, округленная до целых октетов: 0x62 дает 8, 0x5F26 дает 16.
        /// </summary>
        public static int GetBitLength(long value)
        {
            return GetBitLength((ulong)value);
        }

        public static int GetBitLength(ulong value)
        {
            int length = 8;
            while (length < 64 && (value >> length) != 0)
                length += 8;
            return length;
        }

        /// <summary>
        /// Hex-строка length байт начиная с offset; length -1 означает до конца массива.
        /// </summary>
        public static string ToHexString(byte[] data, int offset, int length)
        {
            if (length < 0)
                length = data.Length - offset;
            StringBuilder builder = new StringBuilder(length * 2);
            for (int i = offset; i < offset + length; i++)
                builder.Append(data[i].ToString("X2"));
            return builder.ToString();
        }

        /// <summary>
        /// Побайтовое исключающее ИЛИ; длина результата равна длине первого массива.
        /// </summary>
        public static byte[] Xor(byte[] first, byte[] second)
        {
            byte[] result = (byte[])first.Clone();
            for (int i = 0; i < result.Length && i < second.Length; i++)
                result[i] ^= second[i];
            return result;
        }
    }
}
