// Stand-in for the outside library Pc.Shared.Barcode: decomposes the policy barcode.
using System;
using System.Xml.Linq;

namespace Pc.Shared.Barcode.Services
{
    public class BarcodeService
    {
        /// <summary>
        /// Штрих-код полиса (130 байт) в XML &lt;BarcodeData&gt;&lt;PolicyNumber&gt;: номер полиса -
        /// байты 1-8, число от старшего байта к младшему, записанное 16 цифрами.
        /// </summary>
        public string DecomposeBarcode(byte[] barcode)
        {
            if (barcode == null || barcode.Length != 130)
                throw new ArgumentException("Штрих-код полиса должен содержать 130 байт", "barcode");

            ulong number = 0;
            for (int i = 1; i <= 8; i++)
                number = (number << 8) | barcode[i];

            return new XElement("BarcodeData", new XElement("PolicyNumber", number.ToString("D16"))).ToString(SaveOptions.DisableFormatting);
        }
    }
}
