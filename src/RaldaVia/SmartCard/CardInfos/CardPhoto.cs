/*
 * Carries a photo type byte and a card image, encoding the image as JPEG both for BER output,
 * through the Pack rule, and for XML, through a Base64 property.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using RaldaVia.SmartCard.BER;
using System.Xml.Serialization;


namespace RaldaVia.SmartCard.CardInfos
{
    [XmlRoot]
    public class CardPhoto
    {
        [XmlElement]
        [BER.BERDataFieldNumber(0x41, Type = BERTagType.Application, FieldIndex = 0)]
        public byte Type { get; set; }

        /// <summary>
        /// The special rule names the Pack method below; Image is kept out of XML, which uses
        /// ImageBase64 instead.
        /// </summary>
        [BERDataFieldSpecialEncdoingRule("Pack")]
        [BER.BERDataFieldImage(0x42, Type = BERTagType.Application, FieldIndex = 1)]
        [XmlIgnore]
        public Image Image { get; set; }

        [XmlElement("Image")]
        public string ImageBase64
        {
            // The image is re-encoded to JPEG on every read, so the Base64 text need not match the
            // bytes first loaded; a null image gives null.
            get
            {
                string result = null;
                if (Image != null)
                {
                    MemoryStream mem_stream = new MemoryStream();
                    Image.Save(mem_stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    mem_stream.Position = 0;
                    result = Convert.ToBase64String(mem_stream.ToArray());
                }
                return result;
            }
            set
            {
                // A null or empty string leaves Image as it was rather than clearing it.
                if (!string.IsNullOrEmpty(value))
                {
                    MemoryStream ms = new MemoryStream(Convert.FromBase64String(value));
                    Image = Image.FromStream(ms);
                }
            }
        }

        /// <summary>
        /// Returns the JPEG bytes of Image, or an empty array when there is no image.
        /// </summary>
        public byte[] Pack()
        {
            byte[] bytes;
            if (Image == null)
                bytes = new byte[0];
            else
            {
                using (var outStream = new MemoryStream())
                {
                    Image.Save(outStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    bytes = outStream.ToArray();
                }
            }
            return bytes;
        }
    }
}
