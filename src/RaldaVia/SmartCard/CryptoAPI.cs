using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using RaldaVia.SmartCard.Types;

namespace RaldaVia.SmartCard
{
    public static class CryptoAPI
    {
        public const uint CALG_GR3411 = 32798;

        public const uint PROVIDER_TYPE = 75;

        public const int CERT_STORE_PROV_MSG = 1;

        public const int CERT_CLOSE_STORE_FORCE_FLAG = 1;

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptAcquireCertificatePrivateKey(IntPtr pCert, CryptAcquireCertificatePrivateKeyFlags dwFlags, IntPtr pvReserved, ref IntPtr phCryptProvOrNCryptKey, ref uint pdwKeySpec, ref bool pfCallerFreeProvOrNCryptKey);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptCreateHash(IntPtr hProv, uint Algid, IntPtr hKey, uint dwFlags, ref IntPtr phHash);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptDestroyHash(IntPtr hHash);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dwDataLen, uint dwFlags);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptSignHash(IntPtr hHash, uint dwKeySpec, string sDescription, uint dwFlags, byte[] pbSignature, ref uint pdwSigLen);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptImportPublicKeyInfo(IntPtr hCryptProv, CryptEncodingType dwCertEncodingType, IntPtr pInfo, ref IntPtr phKey);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptGenRandom(IntPtr hProv, uint dwLen, byte[] pbBuffer);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptAcquireContext(ref IntPtr hProv, string pszContainer, string pszProvider, uint dwProvType, CryptAcquireContextFlags dwFlags);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CertCreateCertificateContext(CryptEncodingType dwCertEncodingType, byte[] pbCertEncoded, uint cbCertEncoded);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptDestroyKey(IntPtr hKey);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptVerifySignature(IntPtr hHash, byte[] pbSignature, uint dwSigLen, IntPtr hPubKey, string sDescription, uint dwFlags);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptGetHashParam(IntPtr hHash, HashParameterType dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptSetHashParam(IntPtr hHash, HashParameterType dwParam, byte[] pbData, uint dwFlags);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern uint CryptMsgCalculateEncodedLength(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, [In] ref CMSG_SIGNED_ENCODE_INFO pvMsgEncodeInfo, [MarshalAs(UnmanagedType.LPStr)] string pszInnerContentObjID, uint cbData);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CryptMsgOpenToEncode(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, [In] ref CMSG_SIGNED_ENCODE_INFO pvMsgEncodeInfo, [MarshalAs(UnmanagedType.LPStr)] string pszInnerContentObjID, IntPtr hCryptProv);

        [DllImport("Crypt32.dll", EntryPoint = "CryptMsgOpenToEncode", SetLastError = true)]
        internal static extern IntPtr CryptMsgOpenToEncode_1(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, IntPtr pvMsgEncodeInfo, [MarshalAs(UnmanagedType.LPStr)] string pszInnerContentObjID, IntPtr hCryptProv);

        [DllImport("Crypt32.dll", SetLastError = true)]
        public static extern IntPtr CryptMsgOpenToDecode(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, IntPtr hCryptProv, IntPtr pRecipientInfo, IntPtr pStreamInfo);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgClose(IntPtr hCryptMsg);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgUpdate(IntPtr hCryptMsg, byte[] pbData, uint cbData, [MarshalAs(UnmanagedType.Bool)] bool fFinal);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgGetParam(IntPtr hCryptMsg, CryptoMessageParameterType dwParamType, uint dwIndex, byte[] pvData, ref uint pcbData);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CertCloseStore([In] IntPtr hCertStore, int dwFlags);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CertOpenStore(int lpszStoreProvider, CryptEncodingType dwEncodingType, IntPtr hCryptProv, int dwFlags, IntPtr dwParam);

        [DllImport("Crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertGetSubjectCertificateFromStore(IntPtr hCertStore, CryptEncodingType dwCertEncodingType, byte[] pCertId);

        [DllImport("Crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgControl(IntPtr hCryptMsg, MessageControlType dwFlags, MessageControlType dwCtrlType, IntPtr pvCtrlPara);

        public static byte[] CreateHash(byte[] RawData)
        {
            if (RawData == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "RawData");
            }

            IntPtr IntPt = IntPtr.Zero;
            if (!CryptoAPI.CryptAcquireContext(ref IntPt, null, null, 75, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            IntPtr IntPt2 = IntPtr.Zero;
            if (!CryptoAPI.CryptCreateHash(IntPt, 32798U, IntPtr.Zero, 0U, ref IntPt2))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptHashData(IntPt2, RawData, (uint)RawData.Length, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            uint dwDataLen = 0U;
            if (!CryptoAPI.CryptGetHashParam(IntPt2, HashParameterType.HP_HASHSIZE, null, ref dwDataLen, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            byte[] array = new byte[dwDataLen];
            if (!CryptoAPI.CryptGetHashParam(IntPt2, HashParameterType.HP_HASHSIZE, array, ref dwDataLen, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            dwDataLen = ((uint)array[3] << 24) | ((uint)array[2] << 16) | ((uint)array[1] << 8) | array[0];
            array = new byte[dwDataLen];
            bool result = CryptoAPI.CryptGetHashParam(IntPt2, HashParameterType.HP_HASHVAL, array, ref dwDataLen, 0U);
            if (IntPt2 != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyHash(IntPt2);
            }
            if (IntPt != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(IntPt, 0U);
            }
            if (!result)
            {
                throw CryptoAPIException.GetLastWin32Error();
            }

            return array;
        }

        public static byte[] SignHash(X509Certificate2 certificate, byte[] hash)
        {
            if (certificate == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "certificate");
            }
            if (hash == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "hash");
            }

            IntPtr hCryptProv = IntPtr.Zero;
            uint dwKeySpec = 0U;
            bool fCallerFreeProvOrNCryptKey = false;
            if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certificate.Handle, CryptAcquireCertificatePrivateKeyFlags.CRYPT_ACQUIRE_COMPARE_KEY_FLAG, IntPtr.Zero, ref hCryptProv, ref dwKeySpec, ref fCallerFreeProvOrNCryptKey))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            IntPtr hash2 = IntPtr.Zero;
            if (!CryptoAPI.CryptCreateHash(hCryptProv, 32798U, IntPtr.Zero, 0U, ref hash2))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hash2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hash2);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptSetHashParam(hash2, HashParameterType.HP_HASHVAL, hash, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hash2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hash2);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            uint dwDataLen = 0U;
            if (!CryptoAPI.CryptSignHash(hash2, dwKeySpec, null, 0U, null, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hash2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hash2);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            byte[] array = new byte[(int)dwDataLen];
            if (!CryptoAPI.CryptSignHash(hash2, dwKeySpec, null, 0U, array, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hash2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hash2);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            CryptoAPI.CryptDestroyHash(hash2);
            CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
            return array;
        }

        public static byte[] EncodeCMS(X509Certificate2 certificate, byte[] RawData)
        {
            return CryptoAPI.EncodeCMS_Internal(certificate, RawData, false);
        }

        public static byte[] EncodeDetachedCMS(X509Certificate2 certificate, byte[] RawData)
        {
            return CryptoAPI.EncodeCMS_Internal(certificate, RawData, true);
        }

        private static byte[] EncodeCMS_Internal(X509Certificate2 certificate, byte[] RawData, bool isDetachedSignature)
        {
            if (certificate == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "certificate");
            }
            if (RawData == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "RawData");
            }

            IntPtr IntPt = IntPtr.Zero;
            uint num = 0U;
            bool flag = false;
            if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certificate.Handle, CryptAcquireCertificatePrivateKeyFlags.CRYPT_ACQUIRE_COMPARE_KEY_FLAG, IntPtr.Zero, ref IntPt, ref num, ref flag))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            CMSG_SIGNER_ENCODE_INFO cmsg_SIGNER_ENCODE_INFO = new CMSG_SIGNER_ENCODE_INFO(Marshal.SizeOf(typeof(CMSG_SIGNER_ENCODE_INFO)));
            BLOB[] array = new BLOB[1];
            CMSG_SIGNER_ENCODE_INFO[] array2 = new CMSG_SIGNER_ENCODE_INFO[1];
            CMSG_SIGNED_ENCODE_INFO cmsg_SIGNED_ENCODE_INFO = new CMSG_SIGNED_ENCODE_INFO(Marshal.SizeOf(typeof(CMSG_SIGNED_ENCODE_INFO)));
            BLOB bLOB = default(BLOB);
            IntPtr intPtr = CryptoAPI.CertCreateCertificateContext(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, certificate.RawData, (uint)certificate.RawData.Length);
            if (intPtr == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            CERT_CONTEXT cert_CONTEXT = (CERT_CONTEXT)Marshal.PtrToStructure(intPtr, typeof(CERT_CONTEXT));
            cmsg_SIGNER_ENCODE_INFO.pCertInfo = cert_CONTEXT.pCertInfo;
            cmsg_SIGNER_ENCODE_INFO.hCryptProvOrhNCryptKey = IntPt;
            cmsg_SIGNER_ENCODE_INFO.dwKeySpec = (int)num;
            cmsg_SIGNER_ENCODE_INFO.HashAlgorithm.pszObjId = "1.2.643.2.2.9";
            cmsg_SIGNER_ENCODE_INFO.HashAlgorithm.Parameters.cbData = 0U;
            cmsg_SIGNER_ENCODE_INFO.HashAlgorithm.Parameters.pbData = IntPtr.Zero;
            cmsg_SIGNER_ENCODE_INFO.pvHashAuxInfo = IntPtr.Zero;
            cmsg_SIGNER_ENCODE_INFO.HashEncryptionAlgorithm.pszObjId = "1.2.643.2.2.3";
            array2[0] = cmsg_SIGNER_ENCODE_INFO;
            bLOB.cbData = cert_CONTEXT.cbCertEncoded;
            bLOB.pbData = cert_CONTEXT.pbCertEncoded;
            array[0] = bLOB;
            IntPtr intPtr2 = Marshal.AllocHGlobal(Marshal.SizeOf((object)cmsg_SIGNER_ENCODE_INFO));
            Marshal.StructureToPtr((object)cmsg_SIGNER_ENCODE_INFO, intPtr2, false);
            IntPtr intPtr3 = Marshal.AllocHGlobal(Marshal.SizeOf((object)bLOB));
            Marshal.StructureToPtr((object)bLOB, intPtr3, false);
            cmsg_SIGNED_ENCODE_INFO.cSigners = 1U;
            cmsg_SIGNED_ENCODE_INFO.rgSigners = intPtr2;
            cmsg_SIGNED_ENCODE_INFO.cCertEncoded = 1U;
            cmsg_SIGNED_ENCODE_INFO.rgCertEncoded = intPtr3;
            cmsg_SIGNED_ENCODE_INFO.rgCrlEncoded = IntPtr.Zero;
            uint num2 = CryptoAPI.CryptMsgCalculateEncodedLength(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, (CryptoCMSFlag)(isDetachedSignature ? 4 : 0), CryptoCMSType.CMSG_SIGNED, ref cmsg_SIGNED_ENCODE_INFO, null, (uint)RawData.Length);
            if (num2 == 0U)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(intPtr);
                }
                if (intPtr2 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr2);
                }
                if (intPtr3 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr3);
                }
                throw win32Error;
            }

            IntPtr intPtr4 = CryptoAPI.CryptMsgOpenToEncode(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, (CryptoCMSFlag)(isDetachedSignature ? 4 : 0), CryptoCMSType.CMSG_SIGNED, ref cmsg_SIGNED_ENCODE_INFO, null, IntPtr.Zero);
            if (!(IntPtr.Zero != intPtr4))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(intPtr);
                }
                if (intPtr2 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr2);
                }
                if (intPtr3 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr3);
                }
                if (intPtr4 != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr4);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptMsgUpdate(intPtr4, RawData, (uint)RawData.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(intPtr);
                }
                if (intPtr2 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr2);
                }
                if (intPtr3 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr3);
                }
                if (intPtr4 != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr4);
                }
                throw win32Error;
            }

            byte[] array3 = new byte[num2];
            bool result = CryptoAPI.CryptMsgGetParam(intPtr4, CryptoMessageParameterType.CMSG_CONTENT_PARAM, 0U, array3, ref num2);
            if (intPtr != IntPtr.Zero)
            {
                CryptoAPI.CertFreeCertificateContext(intPtr);
            }
            if (intPtr2 != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(intPtr2);
            }
            if (intPtr3 != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(intPtr3);
            }
            if (intPtr4 != IntPtr.Zero)
            {
                CryptoAPI.CryptMsgClose(intPtr4);
            }
            if (IntPt != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(IntPt, 0U);
            }
            if (!result)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                throw win32Error;
            }

            return array3;
        }

        public static byte[] DecodeCMS(byte[] cms_message)
        {
            return CryptoAPI.DecodeCMS_Internal(cms_message, false, false, null, X509RevocationFlag.EntireChain, X509RevocationMode.Offline, X509VerificationFlags.AllowUnknownCertificateAuthority);
        }

        public static byte[] DecodeCMS(byte[] cms_message, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            return CryptoAPI.DecodeCMS_Internal(cms_message, true, false, null, revocation, mode, verificationFlags);
        }

        public static void DecodeDetachedCMS(byte[] cms_message, byte[] DetachedDataBlob)
        {
            CryptoAPI.DecodeCMS_Internal(cms_message, false, true, DetachedDataBlob, X509RevocationFlag.EntireChain, X509RevocationMode.Offline, X509VerificationFlags.AllowUnknownCertificateAuthority);
        }

        public static void DecodeDetachedCMS(byte[] cms_message, byte[] DetachedDataBlob, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            CryptoAPI.DecodeCMS_Internal(cms_message, true, true, DetachedDataBlob, revocation, mode, verificationFlags);
        }

        private static byte[] DecodeCMS_Internal(byte[] cms_message, bool do_additional_verification, bool isDetachedSignature, byte[] DetachedDataBlob, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            CERT_CONTEXT cert_CONTEXT = default(CERT_CONTEXT);
            IntPtr source = IntPtr.Zero;
            IntPtr intPtr = IntPtr.Zero;
            IntPtr intPtr2 = IntPtr.Zero;
            uint num = 0U;
            uint num2 = 0U;
            source = CryptoAPI.CryptMsgOpenToDecode(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, (CryptoCMSFlag)(isDetachedSignature ? 4 : 0), CryptoCMSType.NONE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (!(IntPtr.Zero != source))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptMsgUpdate(source, cms_message, (uint)cms_message.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                throw win32Error;
            }

            if (isDetachedSignature && DetachedDataBlob != null && !CryptoAPI.CryptMsgUpdate(source, DetachedDataBlob, (uint)DetachedDataBlob.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                throw win32Error;
            }

            num2 = 0U;
            if (!CryptoAPI.CryptMsgGetParam(source, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, null, ref num2))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                throw win32Error;
            }

            byte[] pvData = new byte[num2];
            if (!CryptoAPI.CryptMsgGetParam(source, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, pvData, ref num2))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                throw win32Error;
            }

            intPtr2 = CryptoAPI.CertOpenStore(1, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, IntPtr.Zero, 0, source);
            if (!(intPtr2 != IntPtr.Zero))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                throw win32Error;
            }

            intPtr = CryptoAPI.CertGetSubjectCertificateFromStore(intPtr2, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, pvData);
            if (!(intPtr != IntPtr.Zero))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                if (intPtr2 != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(intPtr2, 1);
                }
                throw win32Error;
            }

            cert_CONTEXT = (CERT_CONTEXT)Marshal.PtrToStructure(intPtr, typeof(CERT_CONTEXT));
            if (do_additional_verification)
            {
                CryptoAPI.VerifyCertificateChain(intPtr, revocation, mode, verificationFlags);
            }

            if (!CryptoAPI.CryptMsgControl(source, MessageControlType.NONE, MessageControlType.CMSG_CTRL_VERIFY_SIGNATURE, cert_CONTEXT.pCertInfo))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                if (!do_additional_verification && intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(intPtr);
                }
                if (intPtr2 != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(intPtr2, 1);
                }
                throw win32Error;
            }

            num = 0U;
            if (!CryptoAPI.CryptMsgGetParam(source, CryptoMessageParameterType.CMSG_CONTENT_PARAM, 0U, null, ref num))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (source != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(source);
                }
                if (!do_additional_verification && intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(intPtr);
                }
                if (intPtr2 != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(intPtr2, 1);
                }
                throw win32Error;
            }

            cms_message = new byte[num];
            bool result = CryptoAPI.CryptMsgGetParam(source, CryptoMessageParameterType.CMSG_CONTENT_PARAM, 0U, cms_message, ref num);
            if (source != IntPtr.Zero)
            {
                CryptoAPI.CryptMsgClose(source);
            }
            if (!do_additional_verification && intPtr != IntPtr.Zero)
            {
                CryptoAPI.CertFreeCertificateContext(intPtr);
            }
            if (intPtr2 != IntPtr.Zero)
            {
                CryptoAPI.CertCloseStore(intPtr2, 1);
            }
            if (!result)
            {
                throw CryptoAPIException.GetLastWin32Error();
            }

            return cms_message;
        }

        public static X509Certificate2 GetCMSSignerCertificate(byte[] cms_message)
        {
            IntPtr intPtr = IntPtr.Zero;
            IntPtr intPtr2 = IntPtr.Zero;
            IntPtr intPtr3 = IntPtr.Zero;
            uint num = 0U;
            intPtr = CryptoAPI.CryptMsgOpenToDecode(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, CryptoCMSFlag.NONE, CryptoCMSType.NONE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (!(IntPtr.Zero != intPtr))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptMsgUpdate(intPtr, cms_message, (uint)cms_message.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr);
                }
                throw win32Error;
            }

            num = 0U;
            if (!CryptoAPI.CryptMsgGetParam(intPtr, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, null, ref num))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr);
                }
                throw win32Error;
            }

            byte[] pvData = new byte[num];
            if (!CryptoAPI.CryptMsgGetParam(intPtr, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, pvData, ref num))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr);
                }
                throw win32Error;
            }

            intPtr3 = CryptoAPI.CertOpenStore(1, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, IntPtr.Zero, 0, intPtr);
            if (!(intPtr3 != IntPtr.Zero))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr);
                }
                throw win32Error;
            }

            intPtr2 = CryptoAPI.CertGetSubjectCertificateFromStore(intPtr3, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, pvData);
            if (!(intPtr2 != IntPtr.Zero))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (intPtr != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(intPtr);
                }
                if (intPtr3 != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(intPtr3, 1);
                }
                throw win32Error;
            }

            X509Certificate2 result = new X509Certificate2(intPtr2);
            if (intPtr != IntPtr.Zero)
            {
                CryptoAPI.CryptMsgClose(intPtr);
            }
            return result;
        }

        public static void VerifyCertificateChain(IntPtr pCertificate, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            X509Certificate2 certificate = new X509Certificate2(pCertificate);
            CryptoAPI.VerifyCertificateChain(certificate, revocation, mode, verificationFlags);
        }

        public static void VerifyCertificateChain(X509Certificate2 certificate, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            X509Chain x509Chain = new X509Chain();
            x509Chain.ChainPolicy.RevocationFlag = revocation;
            x509Chain.ChainPolicy.RevocationMode = mode;
            x509Chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 30);
            x509Chain.ChainPolicy.VerificationFlags = verificationFlags;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (!x509Chain.Build(certificate))
            {
                for (int i = 0; i < x509Chain.ChainStatus.Length; i++)
                {
                    stringBuilder.AppendLine(x509Chain.ChainStatus[i].Status.ToString() + " -> " + x509Chain.ChainStatus[i].StatusInformation);
                }
                throw new CryptoAPIException(stringBuilder.ToString());
            }
            certificate = null;
        }

        public static bool VerifySignature(X509Certificate2 certificate, byte[] hash, byte[] Signature)
        {
            if (certificate == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "certificate");
            }
            if (hash == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "hash");
            }
            if (Signature == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "Signature");
            }

            IntPtr IntPt = IntPtr.Zero;
            if (!CryptoAPI.CryptAcquireContext(ref IntPt, null, null, PROVIDER_TYPE, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            IntPtr intPtr = CryptoAPI.CertCreateCertificateContext(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, certificate.RawData, (uint)certificate.RawData.Length);
            if (intPtr == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            IntPtr subjectPublicKeyInfoPointer = ((CERT_CONTEXT)Marshal.PtrToStructure(intPtr, typeof(CERT_CONTEXT))).GetCertInfo().GetSubjectPublicKeyInfoPointer();
            IntPtr IntPt2 = IntPtr.Zero;
            bool result = CryptoAPI.CryptImportPublicKeyInfo(IntPt, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, subjectPublicKeyInfoPointer, ref IntPt2);
            Marshal.FreeHGlobal(subjectPublicKeyInfoPointer);
            CryptoAPI.CertFreeCertificateContext(intPtr);
            if (intPtr == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            IntPtr IntPt3 = IntPtr.Zero;
            if (!CryptoAPI.CryptCreateHash(IntPt, 32798U, IntPtr.Zero, 0U, ref IntPt3))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt3 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt3);
                }
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptSetHashParam(IntPt3, HashParameterType.HP_HASHVAL, hash, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt3 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt3);
                }
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            result = CryptoAPI.CryptVerifySignature(IntPt3, Signature, (uint)Signature.Length, IntPt2, null, 0U);
            if (IntPt3 != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyHash(IntPt3);
            }
            if (IntPt2 != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyKey(IntPt2);
            }
            if (IntPt != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(IntPt, 0U);
            }
            return result;
        }

        public static bool CreateHashVerifySignature(X509Certificate2 certificate, byte[] RawData, byte[] Signature)
        {
            if (certificate == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "certificate");
            }
            if (RawData == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "RawData");
            }
            if (Signature == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "Signature");
            }

            IntPtr IntPt = IntPtr.Zero;
            if (!CryptoAPI.CryptAcquireContext(ref IntPt, null, null, PROVIDER_TYPE, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            IntPtr intPtr = CryptoAPI.CertCreateCertificateContext(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, certificate.RawData, (uint)certificate.RawData.Length);
            if (intPtr == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            IntPtr subjectPublicKeyInfoPointer = ((CERT_CONTEXT)Marshal.PtrToStructure(intPtr, typeof(CERT_CONTEXT))).GetCertInfo().GetSubjectPublicKeyInfoPointer();
            IntPtr IntPt2 = IntPtr.Zero;
            bool result = CryptoAPI.CryptImportPublicKeyInfo(IntPt, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, subjectPublicKeyInfoPointer, ref IntPt2);
            Marshal.FreeHGlobal(subjectPublicKeyInfoPointer);
            CryptoAPI.CertFreeCertificateContext(intPtr);
            if (intPtr == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            IntPtr IntPt3 = IntPtr.Zero;
            if (!CryptoAPI.CryptCreateHash(IntPt, 32798U, IntPtr.Zero, 0U, ref IntPt3))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt3 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt3);
                }
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptHashData(IntPt3, RawData, (uint)RawData.Length, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (IntPt3 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(IntPt3);
                }
                if (IntPt2 != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(IntPt2);
                }
                if (IntPt != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(IntPt, 0U);
                }
                throw win32Error;
            }

            result = CryptoAPI.CryptVerifySignature(IntPt3, Signature, (uint)Signature.Length, IntPt2, null, 0U);
            if (IntPt3 != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyHash(IntPt3);
            }
            if (IntPt2 != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyKey(IntPt2);
            }
            if (IntPt != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(IntPt, 0U);
            }
            return result;
        }

        public static byte[] CreateSignHash(X509Certificate2 certificate, byte[] RawData)
        {
            if (certificate == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "certificate");
            }
            if (RawData == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "RawData");
            }

            IntPtr hash = IntPtr.Zero;
            uint dwKeySpec = 0U;
            bool fCallerFreeProvOrNCryptKey = false;
            if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certificate.Handle, CryptAcquireCertificatePrivateKeyFlags.CRYPT_ACQUIRE_COMPARE_KEY_FLAG, IntPtr.Zero, ref hash, ref dwKeySpec, ref fCallerFreeProvOrNCryptKey))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hash != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hash, 0U);
                }
                throw win32Error;
            }

            IntPtr hHash = IntPtr.Zero;
            if (!CryptoAPI.CryptCreateHash(hash, 32798U, IntPtr.Zero, 0U, ref hHash))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hash != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hash, 0U);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptHashData(hHash, RawData, (uint)RawData.Length, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hash != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hash, 0U);
                }
                throw win32Error;
            }

            uint dwDataLen = 0U;
            if (!CryptoAPI.CryptSignHash(hHash, dwKeySpec, null, 0U, null, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hash != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hash, 0U);
                }
                throw win32Error;
            }

            byte[] array = new byte[dwDataLen];
            if (!CryptoAPI.CryptSignHash(hHash, dwKeySpec, null, 0U, array, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hash != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hash, 0U);
                }
                throw win32Error;
            }

            CryptoAPI.CryptDestroyHash(hHash);
            CryptoAPI.CryptReleaseContext(hash, 0U);
            return array;
        }
    }
}
