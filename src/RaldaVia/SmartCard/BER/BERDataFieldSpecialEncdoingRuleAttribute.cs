using System;
namespace RaldaVia.SmartCard.BER
{
    /// <summary>
    /// Имя метода объекта-владельца, который дает байты поля для упаковки.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class BERDataFieldSpecialEncdoingRuleAttribute : Attribute
    {
        public string MethodName { get; set; }

        public BERDataFieldSpecialEncdoingRuleAttribute(string methodName)
        {
            this.MethodName = methodName;
        }
    }
}
