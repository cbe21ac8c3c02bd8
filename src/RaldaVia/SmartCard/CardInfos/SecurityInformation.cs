using System.Security.Cryptography.X509Certificates;
using RaldaVia.SmartCard.BER;
using System.Security.Cryptography;
namespace RaldaVia.SmartCard.CardInfos
{
    /// <summary>
    /// Wraps CMS signed data from the card. The signer certificate and the decoded content are
    /// produced on first access and then cached.
    /// </summary>
    public class SecurityInformation
    {
        /// <summary>
        /// Подписанные данные
        /// </summary>
        protected CByte rawData;
        /// <summary>
        /// Сертификат подписавшего
        /// </summary>
        protected X509Certificate certificate;
        /// <summary>
        /// Декодированное содержимое подписанных данных
        /// </summary>
        protected CByte decodedContent;

        /// <summary>
        /// определяет сертификат для проверки открытого ключа подписи
        /// </summary>
        public X509Certificate Certificate
        {
            get
            {
                if (certificate == null)
                    certificate = CryptoAPI.GetCMSSignerCertificate(rawData);
                return certificate;
            }
        }

        /// <summary>
        /// определяет хэш-значение проверки подписи 
        /// </summary>
        public CByte Hash
        {
            get
            {
                if (decodedContent == null)
                    decodedContent = CryptoAPI.DecodeCMS(rawData);
                // The decoded content must hold at least 44 bytes: 32 bytes of hash starting at
                // offset 12.
                return decodedContent[12, 32]; //Выделяем хэш из структуры контроля целостности информации (32 байта)
            }
        }

        /// <summary>
        /// Конструктор с подписанными данными
        /// </summary>
        /// <param name="raw_data">наборы байт информации подписи</param>
        public SecurityInformation(CByte raw_data)
        {
            this.rawData = raw_data;
        }
    }
}
