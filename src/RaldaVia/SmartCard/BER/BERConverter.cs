/*
 * Maps objects to and from BER-TLV bytes by reflection. Decoding builds an instance through its
 * parameterless constructor and, when the class has a BERDataRootAttribute, first unwraps the
 * outer constructed element. Each property marked with a BERDataFieldAttribute then reads its
 * element in the order BERDataFieldSorted defines, all sharing one running index. Encoding walks
 * the same property list and packs each value into a BERSequence. When the class declares a root
 * tag, that sequence is wrapped in it.
 */
using System;
using RaldaVia.SmartCard.CardInfos;
namespace RaldaVia.SmartCard.BER
{
    public static class BERConverter
    {
        /// <summary>
        /// The cast always succeeds because the object is created from typeof(T) itself.
        /// </summary>
        public static T DecodeBER<T>(CByte instance) where T : class, new()
        {
            return DecodeBER(typeof(T), instance) as T;
        }

        public static object DecodeBER(Type type, CByte instance)
        {
            // The type needs a public parameterless constructor; without one GetConstructor
            // returns null and the Invoke call throws.
            var obj = type.GetConstructor(new Type[0]).Invoke(new object[0]);

            // Inherited root attributes count because inherit is true, but only the first one
            // found is used below.
            var root_attr = new System.Collections.Generic.List<BERDataRootAttribute>();
            foreach (var rattr in obj.GetType().GetCustomAttributes(typeof(BERDataRootAttribute), true))
            {
                if (rattr is BERDataRootAttribute)
                    root_attr.Add((BERDataRootAttribute)rattr);
            }
            int index = 0;
            if (root_attr.Count > 0)
            {
                // This parse only advances past the tag octets; the tag is read here just to check
                // its identifier and constructed bit.
                BERTag t = BERTag.Parse(instance, ref index);
                if (t == null || t.Identifier != root_attr[0].Identifier && t.Type == root_attr[0].Type)
                    throw new Exception(string.Format("Неверные данные для преобразования объекта. Неверный идентификатор объекта: Ожидался:{0}/Получен{1}", root_attr[0], t.Identifier));

                if (!t.IsConstructed)
                    throw new Exception("Неверные данные для преобразования объекта. Ожидался комплексный тип");

                // Index is reset so BERObject.Parse reads the whole outer element (tag, length and
                // content) from the start. Instance is then replaced by that element's content,
                // and index is reset again so the fields are read from the first inner element.
                index = 0;
                instance = BERObject.Parse(instance, ref index).Data;
                index = 0;
            }

            // Each marked property gives one entry carrying its first BERDataFieldAttribute and
            // the target object; properties without the attribute are ignored.
            var list = new System.Collections.Generic.List<BERDataFieldSorted>();
            var properties = obj.GetType().GetProperties();
            foreach (var p in properties)
            {
                if (p.GetCustomAttributes(typeof(BERDataFieldAttribute), true).Length > 0)
                {
                    BERDataFieldAttribute attr = null;
                    foreach (var field_attr in p.GetCustomAttributes(typeof(BERDataFieldAttribute), true))
                    {
                        if (field_attr is BERDataFieldAttribute)
                        {
                            attr = (BERDataFieldAttribute)field_attr;
                            break;
                        }
                    }
                    list.Add(new BERDataFieldSorted(p, obj, attr));
                }
            }

            if (list.Count > 0)
            {
                // Fields are read in the order BERDataFieldSorted's comparison gives, not in
                // reflection order, which the runtime does not promise.
                list.Sort();

                list.ForEach((field) =>
                {
                    // A field is read only while at least two bytes remain from index. Once the
                    // stream runs out, the remaining properties keep their constructor values, and
                    // a field whose Unpack returns null is also left untouched.
                    if (index < instance.Length - 1)
                    {
                        BERObject berObject = field.Unpack(instance, ref index);
                        if (berObject != null)
                            field.SetValue(berObject);
                    }
                });
            }
            return obj;
        }

        public static CByte EncodeBER(object instance)
        {
            if (instance == null)
                throw new Exception("Object instance could not be <null>.");

            BERObject result = null;
            BERObject root_object;
            BERSequence s = null;

            var root_attr = new System.Collections.Generic.List<BERDataRootAttribute>();
            foreach (var rattr in instance.GetType().GetCustomAttributes(typeof(BERDataRootAttribute), true))
            {
                if (rattr is BERDataRootAttribute)
                    root_attr.Add((BERDataRootAttribute)rattr);
            }

            // With a root attribute the sequence becomes the Children of a constructed element
            // carrying the root tag and class, so the output is that tag, a length and the
            // sequence. Without one only the bare sequence is encoded.
            if (root_attr.Count > 0)
            {
                root_object = new BERObject()
                {
                    Tag = new BERTag()
                    {
                        Type = root_attr[0].Type,
                        IsConstructed = true,
                        Identifier = root_attr[0].Identifier
                    },

                    Children = (s = new BERSequence())
                };
                result = root_object;
            }
            else
                s = new BERSequence();

            var list = new System.Collections.Generic.List<BERDataFieldSorted>();
            var properties = instance.GetType().GetProperties();
            foreach (var p in properties)
            {
                if (p.GetCustomAttributes(typeof(BERDataFieldAttribute), true).Length > 0)
                {
                    BERDataFieldAttribute attr = null;
                    foreach (var field_attr in p.GetCustomAttributes(typeof(BERDataFieldAttribute), true))
                    {
                        if (field_attr is BERDataFieldAttribute)
                        {
                            attr = (BERDataFieldAttribute)field_attr;
                            break;
                        }
                    }
                    list.Add(new BERDataFieldSorted(p, instance, attr));
                }
            }
            if (list.Count > 0)
            {
                list.Sort();
                list.ForEach((field) =>
                {
                    // A null packed value is an error only when IsRequired is set; an optional
                    // null field is left out of the output entirely, so a later decode sees it as
                    // absent.
                    BERObject berObject = field.Pack();
                    if (berObject == null && field.Attribute.IsRequired)
                        throw new Exception(string.Format("Ошибка упаковки объекта. Поле <{0}> является обязательным и не может быть равно <null>.", field.Name));

                    if (berObject != null) s.Add(berObject);

                });
            }
            if (result != null)
                return result.RawValue;
            else return s.Encode();
        }
    }
}
