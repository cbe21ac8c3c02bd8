/*
 * Checks that owner data on a policy card can be read through a card reader stub, where the card
 * is a temp file named by POLICY_CARD_FILE. InsertCard writes the card bytes to that file,
 * ReadOwner opens a reader holder, connects a PolicyCard and reads the owner record, and Dispose
 * clears the variable and deletes the file after each test.
 */
using System;
using System.IO;
using System.Linq;
using RaldaVia.SmartCard.Apdu;
using RaldaVia.SmartCard.BER;
using RaldaVia.SmartCard.CardInfos;
using RaldaVia.SmartCard.CRT288;
using Xunit;

namespace RaldaVia.SmartCard.Tests
{
    /// <summary>
    /// Чтение карты через считыватель-заглушку stubs/smartcard: карта - файл из POLICY_CARD_FILE.
    /// </summary>
    public class PolicyCardTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the empty file at once, so Dispose can delete it even when no
        /// card was inserted.
        /// </summary>
        private readonly string cardFile = Path.GetTempFileName();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("POLICY_CARD_FILE", null);
            File.Delete(cardFile);
        }

        private void InsertCard(byte[] ownerFile)
        {
            File.WriteAllBytes(cardFile, ownerFile);
            // The variable is set only after the bytes are written, so it names a complete card
            // image.
            Environment.SetEnvironmentVariable("POLICY_CARD_FILE", cardFile);
        }

        private static CardInfo ReadOwner(CRT288Info crt)
        {
            var holder = new CardReaderHolder(crt);
            // The holder's own error text becomes the assertion message, so a failed setup shows
            // why.
            Assert.True(holder.Setup(), holder.LastErrorMessage);
            try
            {
                // Uses the first reader the holder enumerates; First throws if the holder has
                // none.
                var card = new PolicyCard(holder.Cast<ICardReader>().First());
                Assert.True(card.Connect(), card.LastErrorMessage);
                try
                {
                    // The return value is kept while the finally blocks run Disconnect and then
                    // Close.
                    return card.GetOwnerInformation();
                }
                finally
                {
                    card.Disconnect();
                }
            }
            finally
            {
                holder.Close();
            }
        }

        private static CardInfo Owner()
        {
            return new CardInfo
            {
                PolicyNumber = "7755330012345678",
                Identity_1 = "Петров",
                Identity_2 = "Сергей",
                Identity_3 = "Иванович",
                Sex = 1,
                BirthDate = new DateTime(1975, 11, 2),
                SNILS = "11223344595",
                // Место рождения длиннее одной команды READ BINARY.
                BirthPlace = string.Concat(Enumerable.Repeat("Московская обл., ", 12))
            };
        }

        [Fact]
        public void OwnerReadsBackOverPCSCAndOverCRT288OnACOMPort()
        {
            CardInfo owner = Owner();
            InsertCard(BERConverter.EncodeBER(owner));

            // The same read runs with a null CRT288Info and with a CRT288 set to COM3, so both
            // reader paths must give the same owner.
            foreach (CRT288Info crt in new[] { null, new CRT288Info { InfoDevice = CRT288Info.Device.Com, Com = "COM3" } })
            {
                CardInfo read = ReadOwner(crt);
                Assert.Equal(owner.PolicyNumber, read.PolicyNumber);
                // Only the joined full name must match, not how it is split across the three
                // fields.
                Assert.Equal(owner.Identity_1 + owner.Identity_2 + owner.Identity_3, read.Identity_1 + read.Identity_2 + read.Identity_3);
                Assert.Equal(owner.Sex, read.Sex);
                Assert.Equal(owner.BirthDate, read.BirthDate);
                Assert.Equal(owner.SNILS, read.SNILS);
                Assert.Equal(owner.BirthPlace, read.BirthPlace);
            }
        }

        [Fact]
        public void EmptyReaderRefusesToConnect()
        {
            foreach (CRT288Info crt in new[] { null, new CRT288Info { InfoDevice = CRT288Info.Device.Usb } })
            {
                var holder = new CardReaderHolder(crt);
                Assert.True(holder.Setup());
                var card = new PolicyCard(holder.Cast<ICardReader>().First());
                Assert.False(card.Connect());
                Assert.Equal("Карта отсутствует в карт-ридере", card.LastErrorMessage);
                holder.Close();
            }
        }

        [Fact]
        public void CardWithoutOwnerFileGivesNull()
        {
            // A zero-length card image has no owner data, and the read must return null rather
            // than throw.
            InsertCard(new byte[0]);
            Assert.Null(ReadOwner(null));
        }

        [Fact]
        public void TransmitRefusesDataLongerThan255Bytes()
        {
            InsertCard(BERConverter.EncodeBER(Owner()));
            var holder = new CardReaderHolder();
            Assert.True(holder.Setup());
            var reader = (CardReader)holder.Cast<ICardReader>().First();
            Assert.True(reader.Connect(SCARDSHAREMODE.SHARE_SHARED, SCARDPROTOCOL.PROTOCOL_T1));
            // The 256 data bytes are one more than a one-byte Lc can declare, so Transmit must
            // reject the command.
            Assert.Throws<ArgumentException>(() => reader.Transmit(new ApduCommand(0x00, 0xD6, 0, 0, 0xFF, -1, new byte[256])));
            reader.Disconnect(SCARDDISPOSITION.UNPOWER_CARD);
            holder.Close();
        }
    }
}
