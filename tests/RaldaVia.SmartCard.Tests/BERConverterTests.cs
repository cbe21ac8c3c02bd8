/*
 * Encodes smart-card records into a CByte with BERConverter.EncodeBER, decodes them back with
 * DecodeBER and compares the result field by field. It also drives BERTag and BERObject directly
 * on hand-built bytes to check the tag and length forms. Optional fields that were never set must
 * come back null, and each failure case expects a plain Exception whose message names what was
 * wrong.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RaldaVia.SmartCard;
using RaldaVia.SmartCard.BER;
using RaldaVia.SmartCard.CardInfos;
using Xunit;

namespace RaldaVia.SmartCard.Tests
{
    public class BERConverterTests
    {
        [Fact]
        public void CardInfoGoesThroughEncodeAndDecodeUnchanged()
        {
            var info = new CardInfo
            {
                PolicyNumber = "7755330012345678",
                Identity_1 = "Иванова",
                Identity_2 = "Мария",
                Sex = 2,
                BirthDate = new DateTime(1984, 3, 9),
                Citizenship = new CardCountryInfo { CoutryCode = "RUS", CoutryCyrillicName = "Россия" },
                ExpireDate = new DateTime(2031, 12, 31),
                BirthPlace = "г. Москва"
            };

            CByte data = BERConverter.EncodeBER(info);
            CardInfo read = BERConverter.DecodeBER<CardInfo>(data);

            // 0x62 is the application class 0x40 plus the constructed bit 0x20 plus tag number 2,
            // so CardInfo is written under that tag.
            Assert.Equal(0x62, data[0]);
            // Две кодировки одного владельца равны по содержимому и в наборе дают один элемент.
            Assert.Single(new HashSet<CByte> { data, BERConverter.EncodeBER(info) });
            Assert.Equal(info.PolicyNumber, read.PolicyNumber);
            Assert.Equal(info.Identity_1, read.Identity_1);
            Assert.Equal(info.Identity_2, read.Identity_2);
            // Identity_3, SNILS and IssueDate were never set, so each must decode as null.
            Assert.Null(read.Identity_3);
            Assert.Equal((byte?)2, read.Sex);
            Assert.Equal(info.BirthDate, read.BirthDate);
            Assert.Equal("RUS", read.Citizenship.CoutryCode);
            Assert.Equal("Россия", read.Citizenship.CoutryCyrillicName);
            Assert.Null(read.SNILS);
            Assert.Equal(info.ExpireDate, read.ExpireDate);
            Assert.Equal(info.BirthPlace, read.BirthPlace);
            Assert.Null(read.IssueDate);
        }

        [Fact]
        public void SMOInformationWithEDSGoesThroughUnchanged()
        {
            // The 300-byte certificate is longer than 127, so its length needs the BER long form,
            // while the 3-byte signature uses the short form.
            var smo = new SMOInformation
            {
                OGRN = "1027739008440",
                OKATO = "45000",
                InsuranceStartDate = new DateTime(2019, 1, 15),
                EDS = new SMOInformationEDS { Signature = new byte[] { 1, 2, 3 }, Certificate = new byte[300] }
            };
            // A non-zero last byte makes a truncated or zero-filled certificate fail the
            // comparison below.
            smo.EDS.Certificate[299] = 0xAB;

            SMOInformation read = BERConverter.DecodeBER<SMOInformation>(BERConverter.EncodeBER(smo));

            Assert.Equal(smo.OGRN, read.OGRN);
            Assert.Equal(smo.OKATO, read.OKATO);
            Assert.Equal(smo.InsuranceStartDate, read.InsuranceStartDate);
            Assert.Null(read.InsuranceExpireDate);
            Assert.Equal(smo.EDS.Signature, read.EDS.Signature);
            Assert.Equal(smo.EDS.Certificate, read.EDS.Certificate);
        }

        [Fact]
        public void DecodeRefusesAnotherRootTagOrAPrimitiveOne()
        {
            CByte smo = BERConverter.EncodeBER(new SMOInformation { OGRN = "1", OKATO = "2", InsuranceStartDate = DateTime.Today });
            // Assert.Throws matches the exact type, so the decoder must throw System.Exception
            // itself. Here the root tag is the one SMOInformation is written under, not the one
            // CardInfo expects.
            Assert.Throws<Exception>(() => BERConverter.DecodeBER<CardInfo>(smo));

            // Тег приложения 2 без признака составного: 0x42, длина 0.
            var ex = Assert.Throws<Exception>(() => BERConverter.DecodeBER<CardInfo>(new CByte(0x42, 0x00)));
            Assert.Contains("комплексный", ex.Message);
        }

        [Fact]
        public void RequiredFieldLeftOutIsRefused()
        {
            // Identity_2 is left out, so encoding must throw and name it. A missing Identity_3 was
            // accepted in the first test.
            var ex = Assert.Throws<Exception>(() => BERConverter.EncodeBER(new CardInfo { PolicyNumber = "1", Identity_1 = "А", Sex = 1, BirthDate = DateTime.Today }));
            Assert.Contains("Identity_2", ex.Message);
        }

        [Fact]
        public void TagNumberAbove30TakesTheLongFormAndReadsBack()
        {
            // 133 is above 30, so the first octet is 0x7F (0x40 + 0x20 + 0x1F) and the number
            // follows in base-128 groups, with the high bit set on all but the last: 133 = 1×128 +
            // 5 gives 0x81 0x05.
            var tag = new BERTag { Type = BERTagType.Application, IsConstructed = true, Identifier = 133 };
            Assert.Equal("7F8105", tag.RawValue.ToHexString());

            int index = 0;
            // The trailing 0x00 is a length octet. Index 3 shows that Parse consumes only the
            // three tag octets and advances the caller's index.
            BERTag read = BERTag.Parse(new CByte(0x7F, 0x81, 0x05, 0x00), ref index);
            Assert.Equal(133, read.Identifier);
            Assert.Equal(BERTagType.Application, read.Type);
            Assert.True(read.IsConstructed);
            Assert.Equal(3, index);

            // 16384 - 15 бит, по 7 бит в октете: три октета после первого.
            tag.Identifier = 16384;
            // 16384 = 1×128² + 0×128 + 0 gives 0x81 0x80 0x00, and the zero middle group still
            // carries its continuation bit.
            Assert.Equal("7F818000", tag.RawValue.ToHexString());
            index = 0;
            Assert.Equal(16384, BERTag.Parse(tag.RawValue, ref index).Identifier);
        }

        [Fact]
        public void NumbersAndByteArraysTurnIntoTheirBytes()
        {
            Assert.Equal(new byte[] { 0x01, 0x02 }, ArrayExtensions.ToArray(new byte[] { 0x01, 0x02 }));
            // The int -2 comes out as eight octets, most significant first, in two's complement.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFE }, ArrayExtensions.ToArray(-2));
        }

        [Fact]
        public void LongLengthFormReadsBack()
        {
            int index = 0;
            // 200 is above 127, so it takes the long length form 0x81 0xC8. One tag octet, two
            // length octets and 200 data octets put the index at 203.
            var obj = BERObject.Parse(new BERObject { Tag = new BERTag { Identifier = 4 }, Data = new byte[200] }.RawValue, ref index);
            Assert.Equal(200, obj.Data.Length);
            Assert.Equal(203, index);
            // 0x81 promises one more length octet that is absent, so truncated input must throw.
            Assert.Throws<Exception>(() => { int i = 0; BERObject.Parse(new CByte(0x04, 0x81), ref i); });
        }

        [Fact]
        public void CardPhotoImagePacksThroughItsRuleAndComesBackAsImage()
        {
            var bitmap = new Bitmap(8, 6);
            bitmap.SetPixel(1, 1, Color.Red);
            var photo = new CardPhoto { Type = 1, Image = bitmap };

            CByte data = BERConverter.EncodeBER(photo);
            CardPhoto read = BERConverter.DecodeBER<CardPhoto>(data);

            // Второе поле, тег 0x42, несет JPEG, который дает CardPhoto.Pack (без правила был бы PNG).
            int index = 0;
            // The first Parse steps over the first field, so the second call returns the image
            // field.
            BERObject.Parse(data, ref index);
            byte[] image = BERObject.Parse(data, ref index).Data;
            // 0xFF 0xD8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { image[0], image[1] });
            Assert.Equal(1, read.Type);
            // JPEG is lossy, so only the size is compared, not the red pixel.
            Assert.Equal(8, read.Image.Width);
            Assert.Equal(6, read.Image.Height);
        }
    }
}
