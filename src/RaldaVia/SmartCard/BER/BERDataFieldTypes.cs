/*
 * Attribute subclasses, each converting one kind of property value to and from the bytes of a
 * BERObject. Pack returns null for a null value and otherwise builds an object with the
 * attribute's Type and Identifier; only BERDataFieldConstructed marks its tag as constructed.
 * GetValue turns the object's data back into the property's type, and BERDataFieldConstructed
 * recurses through BERConverter for nested classes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
namespace RaldaVia.SmartCard.BER
{
    /// <summary>
    /// Строка в заданной кодовой странице.
    /// </summary>
    public class BERDataFieldString : BERDataFieldAttribute
    {
        /// <summary>
        /// Set as a named argument of the attribute; Pack and GetValue use the same page, so text
        /// round-trips only through characters that page can encode.
        /// </summary>
        public int CodePage { get; set; }

        public BERDataFieldString(int identifier) : base(identifier)
        {
        }

        public override BERObject Pack(object instance, BERDataFieldSpecialEncdoingRuleAttribute rule = null)
        {
            if (instance == null)
                return null;
            // An empty string gives an object with zero-length data, not null.
            return new BERObject(Type, Identifier, false, Encoding.GetEncoding(CodePage).GetBytes((string)instance));
        }

        public override object GetValue(PropertyInfo info, BERObject instance)
        {
            return Encoding.GetEncoding(CodePage).GetString(instance.Data);
        }
    }

    /// <summary>
    /// Целое число (byte, short и их nullable-варианты) в порядке байт от старшего к младшему.
    /// </summary>
    public class BERDataFieldNumber : BERDataFieldAttribute
    {
        public BERDataFieldNumber(int identifier) : base(identifier)
        {
        }

        public override BERObject Pack(object instance, BERDataFieldSpecialEncdoingRuleAttribute rule = null)
        {
            if (instance == null)
                return null;
            // GetValue reads these bytes back as big-endian.
            return new BERObject(Type, Identifier, false, ArrayExtensions.ToArray(instance));
        }

        public override object GetValue(PropertyInfo info, BERObject instance)
        {
            ulong value = 0;
            // Bytes fold from most to least significant: 01 2C gives 0x012C = 300; empty data
            // gives 0.
            foreach (byte b in (byte[])instance.Data)
                value = (value << 8) | b;
            // For short? this yields short; ChangeType throws OverflowException when the value
            // does not fit, so 300 into a byte property fails.
            Type type = Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType;
            return Convert.ChangeType(value, type);
        }
    }

    /// <summary>
    /// Массив байт как есть.
    /// </summary>
    public class BERDataFieldBinary : BERDataFieldAttribute
    {
        public BERDataFieldBinary(int identifier) : base(identifier)
        {
        }

        public override BERObject Pack(object instance, BERDataFieldSpecialEncdoingRuleAttribute rule = null)
        {
            if (instance == null)
                return null;
            return new BERObject(Type, Identifier, false, (byte[])instance);
        }

        public override object GetValue(PropertyInfo info, BERObject instance)
        {
            return instance.Data.ToArray();
        }
    }

    /// <summary>
    /// Дата в двоично-десятичном виде ГГГГММДД (4 байта), для DateTime и DateTime?.
    /// </summary>
    public class BERDataFieldBCDDate : BERDataFieldAttribute
    {
        public BERDataFieldBCDDate(int identifier) : base(identifier)
        {
        }

        public override BERObject Pack(object instance, BERDataFieldSpecialEncdoingRuleAttribute rule = null)
        {
            if (instance == null)
                return null;
            // A boxed DateTime? with a value unboxes as DateTime, so both property types work
            // here.
            DateTime date = (DateTime)instance;
            // The year is split into its first two and last two digits, each stored as one BCD
            // byte, followed by month and day.
            return new BERObject(Type, Identifier, false, new byte[]
            {
                ToBCD(date.Year / 100), ToBCD(date.Year % 100), ToBCD(date.Month), ToBCD(date.Day)
            });
        }

        public override object GetValue(PropertyInfo info, BERObject instance)
        {
            CByte data = instance.Data;
            // Only exactly four bytes are accepted; any other length throws with the data in hex.
            if (data.Length != 4)
                throw new Exception(string.Format("Неверные данные для преобразования даты: {0}", data.ToHexString()));
            // The DateTime constructor throws if the decoded month or day is out of range, such as
            // month 0.
            return new DateTime(FromBCD(data[0]) * 100 + FromBCD(data[1]), FromBCD(data[2]), FromBCD(data[3]));
        }

        private static byte ToBCD(int value)
        {
            // Valid for 0..99: 47 gives (4 << 4) | 7 = 0x47.
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        private static int FromBCD(byte value)
        {
            // Inverse of ToBCD: 0x47 gives 4 * 10 + 7 = 47.
            return (value >> 4) * 10 + (value & 0x0F);
        }
    }

    /// <summary>
    /// Вложенный класс без корневого тега: его поля упаковываются и читаются через BERConverter.
    /// </summary>
    public class BERDataFieldConstructed : BERDataFieldAttribute
    {
        public BERDataFieldConstructed(int identifier) : base(identifier)
        {
        }

        public override BERObject Pack(object instance, BERDataFieldSpecialEncdoingRuleAttribute rule = null)
        {
            if (instance == null)
                return null;
            // The tag is marked constructed because its value is the nested object's own BER
            // encoding.
            return new BERObject(Type, Identifier, true, BERConverter.EncodeBER(instance));
        }

        public override object GetValue(PropertyInfo info, BERObject instance)
        {
            // The nested type is taken from the property's declared type, not from the data.
            return BERConverter.DecodeBER(info.PropertyType, instance.Data);
        }
    }

    /// <summary>
    /// Изображение. С правилом упаковки поле дает готовые байты, иначе изображение сохраняется в PNG.
    /// </summary>
    public class BERDataFieldImage : BERDataFieldAttribute
    {
        public BERDataFieldImage(int identifier) : base(identifier)
        {
        }

        public override BERObject Pack(object instance, BERDataFieldSpecialEncdoingRuleAttribute rule = null)
        {
            // A byte[] is stored unchanged, which is how a special rule can supply ready bytes; an
            // Image is saved as PNG; any other value yields no object.
            byte[] bytes = instance as byte[];
            if (bytes == null && instance is Image)
            {
                using (var stream = new MemoryStream())
                {
                    ((Image)instance).Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    bytes = stream.ToArray();
                }
            }
            return bytes == null ? null : new BERObject(Type, Identifier, false, bytes);
        }

        public override object GetValue(PropertyInfo info, BERObject instance)
        {
            byte[] bytes = instance.Data;
            // Поток остается открытым: Image.FromStream читает его все время жизни изображения.
            return bytes.Length == 0 ? null : Image.FromStream(new MemoryStream(bytes));
        }
    }
}
