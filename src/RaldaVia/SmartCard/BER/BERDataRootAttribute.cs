using System;
namespace RaldaVia.SmartCard.BER
{
    /// <summary>
    /// Корневой составной тег класса, в значении которого лежат его поля.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class BERDataRootAttribute : Attribute
    {
        public int Identifier { get; set; }
        public BERTagType Type { get; set; }

        public BERDataRootAttribute(int identifier)
        {
            this.Identifier = identifier;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.Type, this.Identifier);
        }
    }
}
