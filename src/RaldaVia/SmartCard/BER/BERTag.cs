/*
 * Holds one BER tag as its raw identifier octets and exposes the class bits, constructed flag and
 * tag number as properties that read and rewrite those octets. A tag is either created with a
 * single default octet or parsed from a buffer at a running index, which the parser moves past the
 * tag. Tag numbers up to 30 live in the low five bits of the first octet. Larger numbers use the
 * multi-octet form: the first octet's low five bits are all ones and each later octet carries
 * seven bits of the number.
 */
using System;
using RaldaVia.SmartCard.CRT288;
namespace RaldaVia.SmartCard.BER
{
    public class BERTag
    {
        /// <summary>
        /// The class is held in bits 6 and 7 of the first octet.
        /// </summary>
        public BERTagType Type
        {
            get
            {
                return (BERTagType)BinaryOperations.GetBitRange(RawValue[0], 6, 7);
            }
            set
            {
                RawValue[0] = BinaryOperations.SetBitRange(RawValue[0], 6, 7, (int)value);

            }
        }

        public bool IsConstructed
        {
            get
            {
                return (PackedValue >> BitLength - 8 & 0x020) == 0x020;
            }
            set
            {
                // The setter writes bit 5 (0x20) of the first octet; the getter tests the same
                // mask on PackedValue shifted right by BitLength minus 8.
                RawValue[0] = BinaryOperations.SetBitState(RawValue[0], 5, value);
            }
        }

        public int BitLength
        {
            get
            {
                return BinaryOperations.GetBitLength(PackedValue);
            }
        }

        public int Identifier
        {
            get
            {
                // In multi-octet form the first octet is skipped, and bits 0–6 of each later octet
                // are appended, most significant group first, so continuation bits are dropped. A
                // single octet gives its low five bits; an empty RawValue gives -1.
                int Ident;
                if (RawValue.Length > 1)
                {
                    int num = 0;
                    for (int i = 1; i < RawValue.Length; i++)
                    {
                        if (i > 1)
                            num = (num << 7) | BinaryOperations.GetBitRange(RawValue[i], 0, 6);
                        else
                            num = BinaryOperations.GetBitRange(RawValue[i], 0, 6);
                    }
                    Ident = num;
                }
                else if (RawValue.Length == 1)
                    Ident = BinaryOperations.GetBitRange(RawValue[0], 0, 4);
                else
                    Ident = -1;

                return Ident;
            }
            set
            {
                // Class and constructed flag are saved first because the steps below replace or
                // overwrite the first octet; both are written back afterwards.
                BERTagType type = Type;
                bool isConstructed = IsConstructed;

                if (value > 30)
                {
                    // Seven bits of the number go in each later octet.
                    int BitLen = 7;
                    // BitLen grows in steps of seven until it covers every set bit of value.
                    // Example: 200 >> 7 is 1, so BitLen becomes 14; 200 >> 14 is 0, so the new tag
                    // is 1 + 14/7 = 3 octets.
                    while (((long)value >> BitLen) > 0)
                        BitLen += 7;
                    CByte NewRaw = new byte[1 + (BitLen / 7)];

                    int raw_bit_index = 0;

                    // Octets are filled from the last one backwards, starting with the lowest
                    // seven bits. Every octet except the last gets bit 7 set to mark that another
                    // follows.
                    for (int i = NewRaw.Length - 1; i > 0; i--)
                    {
                        NewRaw[i] = (byte)BinaryOperations.GetBitRange(value, raw_bit_index, raw_bit_index + 6);
                        raw_bit_index += 7;
                        if (i < NewRaw.Length - 1)
                            NewRaw[i] = BinaryOperations.SetBitState(NewRaw[i], 7, true);
                    }
                    // All-ones in the low five bits of the first octet marks the multi-octet form
                    // for parsers.
                    NewRaw[0] = BinaryOperations.SetBitRange(NewRaw[0], 0, 5, 0x1F);

                    RawValue = NewRaw;
                    IsConstructed = isConstructed;
                    Type = type;
                    return;

                }
                // Values up to 30 go into the low five bits of the first octet.
                RawValue[0] = BinaryOperations.SetBitRange((byte)value, 0, 4, value);
                IsConstructed = isConstructed;
                Type = type;

            }
        }

        /// <summary>
        /// Joins RawValue big-endian into one number, so octets 0x5F, 0x24 give 0x5F24; lengths
        /// outside 1 to 8 throw.
        /// </summary>
        public UInt64 PackedValue
        {
            get
            {
                UInt64 result;
                switch (RawValue.Length)
                {
                    case 1: result = RawValue[0]; break;

                    case 2: result = (UInt64)((RawValue[0] << 8) | RawValue[1]); break;

                    case 3: result = (UInt64)((RawValue[0] << 16) | (RawValue[1] << 8) | RawValue[2]); break;

                    case 4: result = (UInt32)((RawValue[0] << 24) | (RawValue[1] << 16) | (RawValue[2] << 8) |
                                                        RawValue[3]); break;

                    case 5: result = ((UInt64)RawValue[0] << 32) | (UInt32)((RawValue[1] << 24) | (RawValue[2] << 16) | (RawValue[3] << 8) | RawValue[4]); break;

                    case 6: result = ((UInt64)((RawValue[0] << 8) | RawValue[1]) << 32) | (UInt32)((RawValue[2] << 24) | (RawValue[3] << 16) | (RawValue[4] << 8) | RawValue[5]); break;

                    case 7: result = ((UInt64)((RawValue[0] << 16) | (RawValue[1] << 8) | RawValue[2]) << 32) | (UInt32)((RawValue[3] << 24) | (RawValue[4] << 16) | (RawValue[5] << 8) | RawValue[6]); break;

                    case 8: result = ((UInt64)((RawValue[0] << 24) | (RawValue[1] << 16) | (RawValue[2] << 8) | RawValue[3]) << 32) | (UInt32)((RawValue[4] << 24) | (RawValue[5] << 16) | (RawValue[6] << 8) | RawValue[7]); break;

                    default: throw new Exception("Не установлены сырые данные BER заголовка");
                }
                return result;
            }
        }

        public CByte RawValue { get; set; }

        public BERTag()
        {
            // The default is a single octet with class bits and constructed bit clear and tag
            // number 1, which the setters then rewrite.
            RawValue = new byte[] { 0x01 };
        }

        protected BERTag(CByte data, ref int index)
        {
            if (index < 0 || index >= data.Length)
                throw new Exception("Неверные данные BER-TLV. Ошибка получение заголовка объекта.");

            int tag_length = 1;
            // If the low five bits are all ones, more octets follow. Each later octet with bit 7
            // set announces yet another, so the loop stops at the first octet with bit 7 clear, or
            // once the tag length passes 8. It throws if the buffer ends first.
            bool hasNextOctet = BinaryOperations.GetBitRange(data[index], 0, 4) == 0x1F;

            while (hasNextOctet && tag_length <= 8)
            {
                if (index + tag_length >= data.Length)
                    throw new Exception("Неверные данные BER-TLV. Ошибка получение заголовка объекта.");

                hasNextOctet = BinaryOperations.GetBitState(data[index + tag_length], 7);
                tag_length++;
            }

            // Only the tag octets are copied, and index moves to the byte right after the tag.
            RawValue = data.GetRange(index, tag_length);
            index = index + tag_length;
        }

        /// <summary>
        /// Parsing starts at index 0, and any bytes after the tag are ignored.
        /// </summary>
        public static implicit operator BERTag(CByte data)
        {
            int i = 0;
            return BERTag.Parse(data, ref i);
        }

        public static BERTag Parse(CByte raw_data, ref int index)
        {
            return new BERTag(raw_data, ref index);
        }
    }
}
