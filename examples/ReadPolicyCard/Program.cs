/*
 * Turns a policy card or an XML description into output. With exactly three arguments starting
 * with "--write", it reads a CardInfo from XML and writes its BER encoding to a file. Otherwise it
 * sets up a reader, connects a PolicyCard to the first ICardReader found, reads the owner data and
 * prints it. The nested try/finally blocks disconnect the card before closing the holder, even
 * when an exception escapes. The exit code is 0 on success and 1 on any reported failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RaldaVia.SmartCard;
using RaldaVia.SmartCard.BER;
using RaldaVia.SmartCard.CardInfos;
using RaldaVia.SmartCard.CRT288;

namespace ReadPolicyCard
{
    /// <summary>
    /// Пример: читает владельца карты полиса и печатает его данные.
    ///   ReadPolicyCard.exe [COMn|USB]         - считыватель PC/SC или CRT-288 на COM-порту или USB;
    ///   ReadPolicyCard.exe --write owner.xml card.bin - записывает файл владельца карты из XML CardInfo.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Any other argument count skips this branch, so "--write" alone would be taken as a
            // device name and fall through to the USB choice below.
            if (args.Length == 3 && args[0] == "--write")
            {
                CardInfo owner;
                using (var reader = File.OpenText(args[1]))
                    owner = (CardInfo)new XmlSerializer(typeof(CardInfo)).Deserialize(reader);
                // WriteAllBytes replaces any existing file at that path.
                File.WriteAllBytes(args[2], BERConverter.EncodeBER(owner));
                return 0;
            }

            // With no arguments crt stays null and is passed to the holder as is.
            CRT288Info crt = null;
            if (args.Length > 0)
            {
                crt = new CRT288Info();
                // The prefix test ignores case, so "com3" selects the COM device and anything
                // else, "USB" included, selects USB; the whole argument is stored in Com either
                // way.
                crt.InfoDevice = args[0].StartsWith("COM", StringComparison.OrdinalIgnoreCase) ? CRT288Info.Device.Com : CRT288Info.Device.Usb;
                crt.Com = args[0];
            }

            var holder = new CardReaderHolder(crt);
            if (!holder.Setup())
            {
                // The code prints as eight hex digits, so code 1 shows as "0x00000001".
                Console.Error.WriteLine("0x{0:X8}: {1}", holder.LastErrorCode, holder.LastErrorMessage);
                return 1;
            }
            try
            {
                // Only the first item that implements ICardReader is used; the holder's other
                // items are skipped.
                ICardReader cardReader = holder.Cast<ICardReader>().FirstOrDefault();
                if (cardReader == null)
                {
                    Console.Error.WriteLine("Считыватель не найден");
                    return 1;
                }
                var card = new PolicyCard(cardReader);
                // A failed Connect returns before the inner try, so Disconnect is not called, but
                // the outer finally still closes the holder.
                if (!card.Connect())
                {
                    Console.Error.WriteLine(card.LastErrorMessage);
                    return 1;
                }
                try
                {
                    // Returns null when the policy application or the owner file is missing or the
                    // file is empty.
                    CardInfo info = card.GetOwnerInformation();
                    if (info == null)
                    {
                        Console.Error.WriteLine("Данные отсутствуют на карте");
                        return 1;
                    }
                    Console.WriteLine("Считыватель:     {0}", cardReader.ReaderName);
                    Console.WriteLine("Полис:           {0}", info.PolicyNumber);
                    Console.WriteLine("ФИО:             {0} {1} {2}", info.Identity_1, info.Identity_2, info.Identity_3);
                    // Sex 1 prints male, 2 prints female, and any other value prints an empty
                    // field.
                    Console.WriteLine("Пол:             {0}", info.Sex == 1 ? "мужской" : info.Sex == 2 ? "женский" : "");
                    Console.WriteLine("Дата рождения:   {0:dd.MM.yyyy}", info.BirthDate);
                    Console.WriteLine("Место рождения:  {0}", info.BirthPlace);
                    Console.WriteLine("СНИЛС:           {0}", info.SNILS);
                    Console.WriteLine("Действует до:    {0:dd.MM.yyyy}", info.ExpireDate);
                    return 0;
                }
                finally
                {
                    // Runs after the return above and on exceptions, always before holder.Close.
                    card.Disconnect();
                }
            }
            finally
            {
                holder.Close();
            }
        }
    }
}
