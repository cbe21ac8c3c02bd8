/*
 * Binds one property of one object to its BER attribute so that a whole object can be packed or
 * filled field by field. CompareTo orders wrappers by FieldIndex, which gives the order of fields.
 * Pack reads the value, or calls the owner method named by a special rule, and hands it to the
 * attribute. Unpack and SetValue delegate parsing and conversion to the attribute and write the
 * result back into the same property.
 */
using System;
using System.Reflection;
namespace RaldaVia.SmartCard.BER
{
    /// <summary>
    /// Поле объекта с его атрибутом BER; упорядочивается по FieldIndex.
    /// </summary>
    public class BERDataFieldSorted : IComparable<BERDataFieldSorted>
    {
        private readonly PropertyInfo property;
        private readonly object owner;

        public BERDataFieldAttribute Attribute { get; private set; }

        public string Name
        {
            get { return property.Name; }
        }

        public BERDataFieldSorted(PropertyInfo property, object owner, BERDataFieldAttribute attribute)
        {
            this.property = property;
            this.owner = owner;
            this.Attribute = attribute;
        }

        public int CompareTo(BERDataFieldSorted other)
        {
            // Fields with the same FieldIndex compare as equal, so their relative order is not
            // fixed by this method.
            return Attribute.FieldIndex.CompareTo(other.Attribute.FieldIndex);
        }

        /// <summary>
        /// Упаковывает значение поля; с особым правилом упаковываются байты, которые дает метод
        /// владельца.
        /// </summary>
        public BERObject Pack()
        {
            var rule = (BERDataFieldSpecialEncdoingRuleAttribute)System.Attribute.GetCustomAttribute(property, typeof(BERDataFieldSpecialEncdoingRuleAttribute));
            object value = rule == null
                ? property.GetValue(owner, null)
                : owner.GetType().GetMethod(rule.MethodName, Type.EmptyTypes).Invoke(owner, null);
            // The rule is passed on so the attribute knows the value came from the method rather
            // than from the property.
            return Attribute.Pack(value, rule);
        }

        public BERObject Unpack(CByte data, ref int index)
        {
            return Attribute.Unpack(data, ref index);
        }

        public void SetValue(BERObject value)
        {
            property.SetValue(owner, Attribute.GetValue(property, value), null);
        }
    }
}
