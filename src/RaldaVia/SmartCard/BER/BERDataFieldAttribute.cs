/*
 * Marks a property as a tagged field with an identifier and tag type, and reads that field from a
 * byte buffer. Unpack peeks at the next tag through a copy of the index, so the caller's position
 * moves only when the object is actually parsed. Pack and GetValue return null here and are
 * virtual.
 */
namespace RaldaVia.SmartCard.BER
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Allowed only on properties, at most once each.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class BERDataFieldAttribute : Attribute
    {
        public int FieldIndex { get; set; }
        public int Identifier { get; set; }
        public BERTagType Type { get; set; }
        public bool IsRequired { get; set; }
        public BERDataFieldAttribute(int identifier)
        {
            this.Identifier = identifier;
            // Fields count as required unless IsRequired is set false.
            this.IsRequired = true;
        }

        public virtual BERObject Pack(object instance, BERDataFieldSpecialEncdoingRuleAttribute rule = null)
        {
            return null;
        }

        public virtual BERObject Unpack(CByte data, ref int index)
        {
            // Working on a copy keeps the tag lookahead from advancing the caller's index.
            int index1 = index;
            BERTag tag = BERTag.Parse(data, ref index1);
            // A mismatch needs differing identifiers with equal types; a null tag or a different
            // type skips the check and parses anyway.
            if ((tag != null) && (tag.Identifier != this.Identifier) && (tag.Type == this.Type))
            {
                if (this.IsRequired)
                {
                    throw new Exception(
                        string.Format("Неверные данные для преобразования объекта. Неверный идентификатор объекта: Ожидался:{0}/Получен{1}",
                            this.Identifier, tag.Identifier));
                }
                // An absent optional field yields null with index unchanged.
                return null;
            }
            // Parses from the original index and moves it past the object.
            return BERObject.Parse(data, ref index);
        }

        public virtual object GetValue(PropertyInfo info, BERObject instance)
        {
            return null;
        }
    }
}
