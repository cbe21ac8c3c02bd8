/*
 * Declares CryptoAPI constants as enums and native structures as sequential-layout structs, so
 * CryptoAPI calls can pass and read them through P/Invoke. The structs nest by value in the same
 * order as the native ones: BLOB sits inside CRYPT_ALGORITHM_IDENTIFIER, and both sit inside the
 * public key and signer structures.
 */
using System;
using System.Runtime.InteropServices;

namespace RaldaVia.SmartCard.Types
{
    /// <summary>
    /// Перечисления и структуры CryptoAPI (wincrypt.h) для вызовов CryptoAPI.
    /// </summary>
    public enum CryptEncodingType : uint
    {
        PKCS7_OR_X509_ASN_ENCODING = 0x00010001
    }

    /// <summary>
    /// With Flags, values of this enum can be combined with bitwise OR before they are passed to
    /// native code.
    /// </summary>
    [Flags]
    public enum CryptAcquireContextFlags : uint
    {
        CRYPT_VERIFYCONTEXT = 0xF0000000
    }

    [Flags]
    public enum CryptAcquireCertificatePrivateKeyFlags : uint
    {
        CRYPT_ACQUIRE_COMPARE_KEY_FLAG = 0x00000004
    }

    public enum HashParameterType : uint
    {
        HP_HASHVAL = 0x0002,
        HP_HASHSIZE = 0x0004
    }

    [Flags]
    public enum CryptoCMSFlag : uint
    {
        NONE = 0
    }

    public enum CryptoCMSType : uint
    {
        NONE = 0,
        CMSG_SIGNED = 2
    }

    public enum CryptoMessageParameterType : uint
    {
        CMSG_CONTENT_PARAM = 2,
        CMSG_SIGNER_CERT_INFO_PARAM = 7
    }

    public enum MessageControlType : uint
    {
        NONE = 0,
        CMSG_CTRL_VERIFY_SIGNATURE = 1
    }

    /// <summary>
    /// cbData is the byte count at pbData; pbData is an unmanaged pointer, and nothing in the
    /// struct allocates or frees it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BLOB
    {
        public uint cbData;
        public IntPtr pbData;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_BIT_BLOB
    {
        public uint cbData;
        public IntPtr pbData;
        /// <summary>
        /// Native code reads cUnusedBits as the number of unused bits in the last byte of the data.
        /// </summary>
        public uint cUnusedBits;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ALGORITHM_IDENTIFIER
    {
        /// <summary>
        /// LPStr marshals the object identifier as a null-terminated ANSI char pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public BLOB Parameters;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_PUBLIC_KEY_INFO
    {
        public CRYPT_ALGORITHM_IDENTIFIER Algorithm;
        public CRYPT_BIT_BLOB PublicKey;
    }

    /// <summary>
    /// CMSG_SIGNER_ENCODE_INFO с полями CMS; SignerId (CERT_ID) занимает место наибольшего
    /// варианта объединения - издатель и серийный номер.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_SIGNER_ENCODE_INFO
    {
        /// <summary>
        /// Field order and types must stay exactly as they are, because the marshaller lays fields
        /// out in declaration order.
        /// </summary>
        public uint cbSize;
        public IntPtr pCertInfo;
        public IntPtr hCryptProvOrhNCryptKey;
        public int dwKeySpec;
        public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
        public IntPtr pvHashAuxInfo;
        public uint cAuthAttr;
        public IntPtr rgAuthAttr;
        public uint cUnauthAttr;
        public IntPtr rgUnauthAttr;
        public uint SignerIdChoice;
        public BLOB SignerIdIssuer;
        public BLOB SignerIdSerialNumber;
        public CRYPT_ALGORITHM_IDENTIFIER HashEncryptionAlgorithm;
        public IntPtr pvHashEncryptionAuxInfo;

        /// <summary>
        /// Assigning default zeroes every field, so attribute counts are 0 and pointers are null;
        /// cbSize then takes the size the caller passes, which native code reads to know which
        /// fields are present.
        /// </summary>
        public CMSG_SIGNER_ENCODE_INFO(int size)
        {
            this = default(CMSG_SIGNER_ENCODE_INFO);
            this.cbSize = (uint)size;
        }
    }
}
