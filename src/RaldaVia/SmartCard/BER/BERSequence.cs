using System.Collections.Generic;
namespace RaldaVia.SmartCard.BER
{
    /// <summary>
    /// Последовательность объектов BER в порядке добавления.
    /// </summary>
    public class BERSequence : List<BERObject>
    {
        /// <summary>
        /// Объекты целиком (TLV) один за другим.
        /// </summary>
        public CByte Encode()
        {
            CByte result = new CByte();
            foreach (BERObject item in this)
                result.AddRange(item.RawValue);
            return result;
        }
    }
}
