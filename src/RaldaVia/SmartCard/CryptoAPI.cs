/*
 * Wraps Windows CryptoAPI calls to hash data, sign and verify with a certificate's key pair, and
 * build or open CMS signed messages. The helpers share one pattern: acquire a provider or message
 * handle, run the native calls in a fixed order, and when a call fails, capture the Win32 error as
 * a CryptoAPIException, release the handles and unmanaged blocks taken so far, then throw. Hashing
 * and verification use a verify-only provider context of PROVIDER_TYPE, while signing uses the
 * provider attached to the certificate's private key. CMS decoding finds the signer certificate
 * among the certificates carried in the message, can validate its chain through
 * VerifyCertificateChain, and checks the signature before returning any content. No static state
 * is kept between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using RaldaVia.SmartCard.Types;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Static holder for the P/Invoke declarations and the helpers built on them. Every import sets
    /// SetLastError, so the Win32 error code of a failed call is kept until a failure path reads it
    /// through CryptoAPIException.GetLastWin32Error.
    /// </summary>
    public static class CryptoAPI
    {
        /// <summary>
        /// Hash algorithm identifier passed to every CryptCreateHash call in this class.
        /// CreateHash, SignHash, VerifySignature, CreateHashVerifySignature and CreateSignHash
        /// therefore all work with the same algorithm, and a ready hash given to SignHash or
        /// VerifySignature is taken as a value of this algorithm.
        /// </summary>
        public const uint CALG_GR3411 = 32798;

        /// <summary>
        /// Provider type requested from CryptAcquireContext by CreateHash, VerifySignature and
        /// CreateHashVerifySignature. The signing paths do not use it, because they take the
        /// provider bound to the certificate's private key.
        /// </summary>
        public const uint PROVIDER_TYPE = 75;

        /// <summary>
        /// Store provider number given to CertOpenStore so that the store is built from an open
        /// message handle, which is passed as the last argument.
        /// </summary>
        public const int CERT_STORE_PROV_MSG = 1;

        /// <summary>
        /// Flag passed to CertCloseStore in the CMS decoding paths.
        /// </summary>
        public const int CERT_CLOSE_STORE_FORCE_FLAG = 1;

        /// <summary>
        /// Returns the provider handle and key spec for the private key that belongs to a
        /// certificate context. The signing helpers pass certificate.Handle and then feed the
        /// returned key spec to CryptSignHash or to the CMS signer info.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptAcquireCertificatePrivateKey(IntPtr pCert, CryptAcquireCertificatePrivateKeyFlags dwFlags, IntPtr pvReserved, ref IntPtr phCryptProvOrNCryptKey, ref uint pdwKeySpec, ref bool pfCallerFreeProvOrNCryptKey);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptCreateHash(IntPtr hProv, uint Algid, IntPtr hKey, uint dwFlags, ref IntPtr phHash);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptDestroyHash(IntPtr hHash);

        /// <summary>
        /// Adds data to a hash object. The helpers hash the whole input in one call, passing its
        /// full length.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dwDataLen, uint dwFlags);

        /// <summary>
        /// The signing helpers call this twice: first with a null buffer, so that pdwSigLen
        /// receives the signature length, and then with a buffer of that size.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptSignHash(IntPtr hHash, uint dwKeySpec, string sDescription, uint dwFlags, byte[] pbSignature, ref uint pdwSigLen);

        /// <summary>
        /// Imports a public key from a native SubjectPublicKeyInfo pointer into the given provider.
        /// The verification helpers use it to get the key that is passed to CryptVerifySignature.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptImportPublicKeyInfo(IntPtr hCryptProv, CryptEncodingType dwCertEncodingType, IntPtr pInfo, ref IntPtr phKey);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptGenRandom(IntPtr hProv, uint dwLen, byte[] pbBuffer);

        /// <summary>
        /// With CRYPT_VERIFYCONTEXT and null container and provider names, this opens the default
        /// provider of the requested type without a key container.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptAcquireContext(ref IntPtr hProv, string pszContainer, string pszProvider, uint dwProvType, CryptAcquireContextFlags dwFlags);

        /// <summary>
        /// Builds a native certificate context from encoded bytes. The caller owns the returned
        /// pointer and frees it with CertFreeCertificateContext.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CertCreateCertificateContext(CryptEncodingType dwCertEncodingType, byte[] pbCertEncoded, uint cbCertEncoded);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptDestroyKey(IntPtr hKey);

        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptVerifySignature(IntPtr hHash, byte[] pbSignature, uint dwSigLen, IntPtr hPubKey, string sDescription, uint dwFlags);

        /// <summary>
        /// Used in the size-then-fill pattern: a null pbData makes pdwDataLen report the size
        /// needed, and a second call fills a buffer of that size.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptGetHashParam(IntPtr hHash, HashParameterType dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);

        /// <summary>
        /// With HP_HASHVAL, sets a hash object's value directly from the caller's bytes instead of
        /// computing it from data.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true)]
        internal static extern bool CryptSetHashParam(IntPtr hHash, HashParameterType dwParam, byte[] pbData, uint dwFlags);

        /// <summary>
        /// Returns the encoded size, and zero means failure. EncodeCMS_Internal checks for zero
        /// before opening the message, and later uses the size to allocate the output buffer.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern uint CryptMsgCalculateEncodedLength(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, [In] ref CMSG_SIGNED_ENCODE_INFO pvMsgEncodeInfo, [MarshalAs(UnmanagedType.LPStr)] string pszInnerContentObjID, uint cbData);

        /// <summary>
        /// Opens a message for encoding from a marshaled CMSG_SIGNED_ENCODE_INFO. The content type
        /// identifier is sent as an ANSI string.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CryptMsgOpenToEncode(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, [In] ref CMSG_SIGNED_ENCODE_INFO pvMsgEncodeInfo, [MarshalAs(UnmanagedType.LPStr)] string pszInnerContentObjID, IntPtr hCryptProv);

        /// <summary>
        /// Second binding to the same native entry point. It takes an already marshaled pointer in
        /// place of the ref structure.
        /// </summary>
        [DllImport("Crypt32.dll", EntryPoint = "CryptMsgOpenToEncode", SetLastError = true)]
        internal static extern IntPtr CryptMsgOpenToEncode(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, IntPtr pvMsgEncodeInfo, [MarshalAs(UnmanagedType.LPStr)] string pszInnerContentObjID, IntPtr hCryptProv);

        /// <summary>
        /// Opens a message for decoding. A zero message type leaves the decoder to take the type
        /// from the encoded bytes.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        public static extern IntPtr CryptMsgOpenToDecode(CryptEncodingType dwMsgEncodingType, CryptoCMSFlag dwFlags, CryptoCMSType dwMsgType, IntPtr hCryptProv, IntPtr pRecipientInfo, IntPtr pStreamInfo);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgClose(IntPtr hCryptMsg);

        /// <summary>
        /// Feeds bytes to an open message. fFinal marks the last block of this input.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgUpdate(IntPtr hCryptMsg, byte[] pbData, uint cbData, [MarshalAs(UnmanagedType.Bool)] bool fFinal);

        /// <summary>
        /// Reads a message parameter such as the signer CERT_INFO or the content, using the same
        /// size-then-fill pattern as CryptGetHashParam.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgGetParam(IntPtr hCryptMsg, CryptoMessageParameterType dwParamType, uint dwIndex, byte[] pvData, ref uint pcbData);

        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CertCloseStore([In] IntPtr hCertStore, int dwFlags);

        /// <summary>
        /// lpszStoreProvider is declared as int, so a provider number such as CERT_STORE_PROV_MSG
        /// can be passed directly. dwParam carries the message handle that this provider reads
        /// from.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CertOpenStore(int lpszStoreProvider, CryptEncodingType dwEncodingType, IntPtr hCryptProv, int dwFlags, IntPtr dwParam);

        /// <summary>
        /// Looks up the certificate in the store whose issuer and serial number match the CERT_INFO
        /// bytes given in pCertId.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertGetSubjectCertificateFromStore(IntPtr hCertStore, CryptEncodingType dwCertEncodingType, byte[] pCertId);

        /// <summary>
        /// Called with CMSG_CTRL_VERIFY_SIGNATURE and a CERT_INFO pointer to check the signature of
        /// a decoded message.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgControl(IntPtr hCryptMsg, MessageControlType dwFlags, MessageControlType dwCtrlType, IntPtr pvCtrlPara);

        /// <summary>
        /// Hashes RawData with CALG_GR3411 in a verify-only provider and returns the hash value.
        /// The hash length is read first through HP_HASHSIZE, so the output buffer can be sized
        /// before HP_HASHVAL is fetched. A null RawData throws ArgumentException before any native
        /// handle is taken.
        /// </summary>
        public static byte[] CreateHash(byte[] RawData)
        {
            if (RawData == null)
            {
                throw new ArgumentException("Параметр не может быть <null>.", "RawData");
            }

            IntPtr hProv = IntPtr.Zero;
            // No private key is needed for hashing, so a verify-only context is enough here.
            if (!CryptoAPI.CryptAcquireContext(ref hProv, null, null, PROVIDER_TYPE, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
            {
                // The error is captured before any cleanup call, because CryptReleaseContext and
                // the other cleanup calls also set the last Win32 error and would overwrite it.
                // Every failure branch in this class keeps this order.
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            IntPtr hHash = IntPtr.Zero;
            // Creates the hash object with no key (IntPtr.Zero), since a plain hash needs none.
            if (!CryptoAPI.CryptCreateHash(hProv, CALG_GR3411, IntPtr.Zero, 0U, ref hHash))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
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
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            uint dwDataLen = 0U;
            // With a null buffer, dwDataLen receives the number of bytes the size value itself
            // takes, not the hash length.
            if (!CryptoAPI.CryptGetHashParam(hHash, HashParameterType.HP_HASHSIZE, null, ref dwDataLen, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            byte[] buffer = new byte[dwDataLen];
            // This second HP_HASHSIZE query writes the hash size into buffer as a 32-bit value.
            if (!CryptoAPI.CryptGetHashParam(hHash, HashParameterType.HP_HASHSIZE, buffer, ref dwDataLen, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // Rebuilds the size from buffer[0..3] with the low byte first. For example, the bytes
            // 20 00 00 00 give 0x20, so dwDataLen becomes 32 and a 32-byte buffer is allocated for
            // HP_HASHVAL.
            dwDataLen = ((uint)buffer[3] << 24) | ((uint)buffer[2] << 16) | ((uint)buffer[1] << 8) | buffer[0];
            buffer = new byte[dwDataLen];
            // The result is stored while both handles are released, and only then turned into an
            // exception. This way cleanup runs whether the read succeeds or fails.
            bool result = CryptoAPI.CryptGetHashParam(hHash, HashParameterType.HP_HASHVAL, buffer, ref dwDataLen, 0U);
            if (hHash != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyHash(hHash);
            }
            if (hProv != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(hProv, 0U);
            }
            if (!result)
            {
                throw CryptoAPIException.GetLastWin32Error();
            }

            return buffer;
        }

        /// <summary>
        /// Signs a hash the caller has already computed, using the private key of certificate. The
        /// hash object is not fed any data: it is loaded with the caller's bytes through
        /// HP_HASHVAL, so hash must already be a CALG_GR3411 value, such as the output of
        /// CreateHash. The signature is then produced by the usual pair of CryptSignHash calls, one
        /// for the size and one to fill it. Null arguments throw ArgumentException.
        /// </summary>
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
            // CRYPT_ACQUIRE_COMPARE_KEY_FLAG makes the call check that the private key it finds
            // matches the public key in the certificate. dwKeySpec receives which key pair to sign
            // with.
            if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certificate.Handle, CryptAcquireCertificatePrivateKeyFlags.CRYPT_ACQUIRE_COMPARE_KEY_FLAG, IntPtr.Zero, ref hCryptProv, ref dwKeySpec, ref fCallerFreeProvOrNCryptKey))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            IntPtr hHash = IntPtr.Zero;
            // The hash object is created in the certificate's own provider, because CryptSignHash
            // signs with a key taken from the provider that owns the hash.
            if (!CryptoAPI.CryptCreateHash(hCryptProv, CALG_GR3411, IntPtr.Zero, 0U, ref hHash))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            // This replaces the hash object's value with the caller's bytes. Since CryptHashData
            // is not called, nothing else goes into the hash.
            if (!CryptoAPI.CryptSetHashParam(hHash, HashParameterType.HP_HASHVAL, hash, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            uint dwDataLen = 0U;
            // A null buffer makes this call only report the signature length in dwDataLen.
            if (!CryptoAPI.CryptSignHash(hHash, dwKeySpec, null, 0U, null, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            // The buffer is allocated at the reported length, and the second call writes the
            // signature into it.
            byte[] signature = new byte[(int)dwDataLen];
            if (!CryptoAPI.CryptSignHash(hHash, dwKeySpec, null, 0U, signature, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            // On success both handles are released here. Each failure branch above releases them
            // before throwing.
            CryptoAPI.CryptDestroyHash(hHash);
            CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
            return signature;
        }

        /// <summary>
        /// Produces a CMS signed message that carries RawData inside it as content.
        /// </summary>
        public static byte[] EncodeCMS(X509Certificate2 certificate, byte[] RawData)
        {
            return CryptoAPI.EncodeCMS_Internal(certificate, RawData, false);
        }

        /// <summary>
        /// Produces a CMS signed message over RawData with the content left out. A verifier has to
        /// supply RawData again through DecodeDetachedCMS.
        /// </summary>
        public static byte[] EncodeDetachedCMS(X509Certificate2 certificate, byte[] RawData)
        {
            return CryptoAPI.EncodeCMS_Internal(certificate, RawData, true);
        }

        /// <summary>
        /// Builds a signed-data message with one signer and one embedded certificate. The signer
        /// info points at the certificate's native CERT_INFO and at the private key provider, and
        /// both info structures are copied to unmanaged memory because the signed info refers to
        /// them by pointer. The steps run in order: calculate the encoded length, open the message,
        /// feed RawData in one final update, then read the encoded bytes with CMSG_CONTENT_PARAM.
        /// isDetachedSignature selects flag value 4 (detached) or 0 (attached), and the same value
        /// is used for the length calculation and for the encoding.
        /// </summary>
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

            IntPtr hCryptProv = IntPtr.Zero;
            uint dwKeySpec = 0U;
            bool fCallerFreeProvOrNCryptKey = false;
            // Gets the private key provider and key spec that the signer info will use to sign
            // inside the message.
            if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certificate.Handle, CryptAcquireCertificatePrivateKeyFlags.CRYPT_ACQUIRE_COMPARE_KEY_FLAG, IntPtr.Zero, ref hCryptProv, ref dwKeySpec, ref fCallerFreeProvOrNCryptKey))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            CMSG_SIGNER_ENCODE_INFO signerInfo = new CMSG_SIGNER_ENCODE_INFO(Marshal.SizeOf(typeof(CMSG_SIGNER_ENCODE_INFO)));
            CMSG_SIGNED_ENCODE_INFO signedInfo = new CMSG_SIGNED_ENCODE_INFO(Marshal.SizeOf(typeof(CMSG_SIGNED_ENCODE_INFO)));
            BLOB certBlob = default(BLOB);
            // A separate native context is created from the certificate's raw bytes. signerInfo
            // and certBlob borrow its CERT_INFO and encoded bytes, so it has to stay alive until
            // the message content has been read.
            IntPtr pCertContext = CryptoAPI.CertCreateCertificateContext(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, certificate.RawData, (uint)certificate.RawData.Length);
            if (pCertContext == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            // The context pointer is read as a CERT_CONTEXT to reach pCertInfo, pbCertEncoded and
            // cbCertEncoded.
            CERT_CONTEXT certContext = (CERT_CONTEXT)Marshal.PtrToStructure(pCertContext, typeof(CERT_CONTEXT));
            signerInfo.pCertInfo = certContext.pCertInfo;
            signerInfo.hCryptProvOrhNCryptKey = hCryptProv;
            signerInfo.dwKeySpec = (int)dwKeySpec;
            // The digest and signature algorithms are given as object identifier strings. The hash
            // parameters are left empty.
            signerInfo.HashAlgorithm.pszObjId = "1.2.643.2.2.9";
            signerInfo.HashAlgorithm.Parameters.cbData = 0U;
            signerInfo.HashAlgorithm.Parameters.pbData = IntPtr.Zero;
            signerInfo.pvHashAuxInfo = IntPtr.Zero;
            signerInfo.HashEncryptionAlgorithm.pszObjId = "1.2.643.2.2.3";
            certBlob.cbData = certContext.cbCertEncoded;
            certBlob.pbData = certContext.pbCertEncoded;
            // signerInfo and certBlob are copied into HGlobal blocks, because rgSigners and
            // rgCertEncoded are arrays passed by pointer. With cSigners and cCertEncoded set to 1,
            // each block holds a single element. Both blocks are freed on every exit after this
            // point.
            IntPtr pSigners = Marshal.AllocHGlobal(Marshal.SizeOf(signerInfo));
            Marshal.StructureToPtr(signerInfo, pSigners, false);
            IntPtr pCertBlobs = Marshal.AllocHGlobal(Marshal.SizeOf(certBlob));
            Marshal.StructureToPtr(certBlob, pCertBlobs, false);
            signedInfo.cSigners = 1U;
            signedInfo.rgSigners = pSigners;
            signedInfo.cCertEncoded = 1U;
            signedInfo.rgCertEncoded = pCertBlobs;
            signedInfo.rgCrlEncoded = IntPtr.Zero;
            // Length is computed for RawData.Length bytes of content, with the same flag and
            // signed info later passed to CryptMsgOpenToEncode. A null inner content identifier
            // asks for the default data content type.
            uint cbEncoded = CryptoAPI.CryptMsgCalculateEncodedLength(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, (CryptoCMSFlag)(isDetachedSignature ? 4 : 0), CryptoCMSType.CMSG_SIGNED, ref signedInfo, null, (uint)RawData.Length);
            if (cbEncoded == 0U)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                if (pCertContext != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(pCertContext);
                }
                if (pSigners != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pSigners);
                }
                if (pCertBlobs != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pCertBlobs);
                }
                throw win32Error;
            }

            // The provider argument is zero here, because the signer's provider already travels in
            // signerInfo.hCryptProvOrhNCryptKey.
            IntPtr hMsg = CryptoAPI.CryptMsgOpenToEncode(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, (CryptoCMSFlag)(isDetachedSignature ? 4 : 0), CryptoCMSType.CMSG_SIGNED, ref signedInfo, null, IntPtr.Zero);
            if (hMsg == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                if (pCertContext != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(pCertContext);
                }
                if (pSigners != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pSigners);
                }
                if (pCertBlobs != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pCertBlobs);
                }
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            // RawData is fed in a single call with fFinal set, which completes the message and its
            // signature.
            if (!CryptoAPI.CryptMsgUpdate(hMsg, RawData, (uint)RawData.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                if (pCertContext != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(pCertContext);
                }
                if (pSigners != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pSigners);
                }
                if (pCertBlobs != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pCertBlobs);
                }
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            // The output buffer is sized from CryptMsgCalculateEncodedLength. CryptMsgGetParam
            // writes the encoded message into it and updates cbEncoded.
            byte[] encoded = new byte[cbEncoded];
            bool result = CryptoAPI.CryptMsgGetParam(hMsg, CryptoMessageParameterType.CMSG_CONTENT_PARAM, 0U, encoded, ref cbEncoded);
            // Cleanup frees the certificate context and the unmanaged blocks and closes the
            // message. Only after that is the provider released, since the message was using it.
            // The stored result then decides whether to throw.
            if (pCertContext != IntPtr.Zero)
            {
                CryptoAPI.CertFreeCertificateContext(pCertContext);
            }
            if (pSigners != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pSigners);
            }
            if (pCertBlobs != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pCertBlobs);
            }
            if (hMsg != IntPtr.Zero)
            {
                CryptoAPI.CryptMsgClose(hMsg);
            }
            if (hCryptProv != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
            }
            if (!result)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                throw win32Error;
            }

            return encoded;
        }

        /// <summary>
        /// Opens an attached CMS message, checks its signature with the signer certificate found
        /// inside it, and returns the embedded content, without chain validation. The revocation
        /// and verification values passed on are ignored, because do_additional_verification is
        /// false.
        /// </summary>
        public static byte[] DecodeCMS(byte[] cms_message)
        {
            return CryptoAPI.DecodeCMS_Internal(cms_message, false, false, null, X509RevocationFlag.EntireChain, X509RevocationMode.Offline, X509VerificationFlags.AllowUnknownCertificateAuthority);
        }

        /// <summary>
        /// Works like the one-argument form, but first validates the signer's chain with the given
        /// revocation flag, revocation mode and verification flags. If the chain does not build, a
        /// CryptoAPIException is thrown before the signature is checked.
        /// </summary>
        public static byte[] DecodeCMS(byte[] cms_message, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            return CryptoAPI.DecodeCMS_Internal(cms_message, true, false, null, revocation, mode, verificationFlags);
        }

        /// <summary>
        /// Checks a detached signature over DetachedDataBlob without chain validation. The content
        /// from the decode is discarded, and success is signalled by returning without an
        /// exception.
        /// </summary>
        public static void DecodeDetachedCMS(byte[] cms_message, byte[] DetachedDataBlob)
        {
            CryptoAPI.DecodeCMS_Internal(cms_message, false, true, DetachedDataBlob, X509RevocationFlag.EntireChain, X509RevocationMode.Offline, X509VerificationFlags.AllowUnknownCertificateAuthority);
        }

        /// <summary>
        /// Detached form that also validates the signer's chain with the given policy values before
        /// the signature check.
        /// </summary>
        public static void DecodeDetachedCMS(byte[] cms_message, byte[] DetachedDataBlob, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            CryptoAPI.DecodeCMS_Internal(cms_message, true, true, DetachedDataBlob, revocation, mode, verificationFlags);
        }

        /// <summary>
        /// Decodes and verifies a signed CMS message in a fixed order. It opens the message for
        /// decoding, feeds the message and, for a detached signature, the data, then reads the
        /// first signer's CERT_INFO. Next it opens a store over the certificates carried in the
        /// message and finds the signer certificate there. It can then validate that certificate's
        /// chain, verifies the signature with the certificate's CERT_INFO, and finally reads the
        /// content. Each native failure throws a CryptoAPIException after the message and store
        /// handles opened so far are closed.
        /// </summary>
        private static byte[] DecodeCMS_Internal(byte[] cms_message, bool do_additional_verification, bool isDetachedSignature, byte[] DetachedDataBlob, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            CERT_CONTEXT certContext = default(CERT_CONTEXT);
            IntPtr hMsg = IntPtr.Zero;
            IntPtr pCertContext = IntPtr.Zero;
            IntPtr hStore = IntPtr.Zero;
            uint cbContent = 0U;
            uint cbSignerInfo = 0U;
            // The detached flag has to match how the message was encoded, so that the decoder
            // expects the content to arrive separately.
            hMsg = CryptoAPI.CryptMsgOpenToDecode(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, (CryptoCMSFlag)(isDetachedSignature ? 4 : 0), CryptoCMSType.NONE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (hMsg == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            // The whole message is fed in one final update. A null cms_message throws
            // NullReferenceException at this Length read.
            if (!CryptoAPI.CryptMsgUpdate(hMsg, cms_message, (uint)cms_message.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            // For a detached signature, the data is fed as a second final update after the message
            // itself. If DetachedDataBlob is null, this step is skipped.
            if (isDetachedSignature && DetachedDataBlob != null && !CryptoAPI.CryptMsgUpdate(hMsg, DetachedDataBlob, (uint)DetachedDataBlob.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            cbSignerInfo = 0U;
            // Index 0 selects the first signer. This null-buffer call reports the size of that
            // signer's CERT_INFO, and the next call fills pvData with it.
            if (!CryptoAPI.CryptMsgGetParam(hMsg, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, null, ref cbSignerInfo))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            byte[] pvData = new byte[cbSignerInfo];
            if (!CryptoAPI.CryptMsgGetParam(hMsg, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, pvData, ref cbSignerInfo))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            // The store is backed by the message handle, so the lookup below searches the
            // certificates embedded in the message. If the signer's certificate is not included,
            // CertGetSubjectCertificateFromStore fails.
            hStore = CryptoAPI.CertOpenStore(CERT_STORE_PROV_MSG, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, IntPtr.Zero, 0, hMsg);
            if (hStore == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            // pvData is read natively as a CERT_INFO, so the match is made on the issuer and
            // serial number it holds.
            pCertContext = CryptoAPI.CertGetSubjectCertificateFromStore(hStore, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, pvData);
            if (pCertContext == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                if (hStore != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(hStore, CERT_CLOSE_STORE_FORCE_FLAG);
                }
                throw win32Error;
            }

            // Copies the context into a CERT_CONTEXT so its pCertInfo can be given to the
            // signature check.
            certContext = (CERT_CONTEXT)Marshal.PtrToStructure(pCertContext, typeof(CERT_CONTEXT));
            // Chain validation runs before the signature check. A chain failure therefore leaves
            // through VerifyCertificateChain's exception without reaching the steps below.
            if (do_additional_verification)
            {
                CryptoAPI.VerifyCertificateChain(pCertContext, revocation, mode, verificationFlags);
            }

            // CMSG_CTRL_VERIFY_SIGNATURE checks the signature with the public key in the signer's
            // CERT_INFO. A mismatch comes back as false and is thrown as CryptoAPIException, so no
            // content is returned from a message that fails this check.
            if (!CryptoAPI.CryptMsgControl(hMsg, MessageControlType.NONE, MessageControlType.CMSG_CTRL_VERIFY_SIGNATURE, certContext.pCertInfo))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                if (!do_additional_verification && pCertContext != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(pCertContext);
                }
                if (hStore != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(hStore, CERT_CLOSE_STORE_FORCE_FLAG);
                }
                throw win32Error;
            }

            cbContent = 0U;
            // A null-buffer call gives the content size, and the next call fills a buffer of that
            // size.
            if (!CryptoAPI.CryptMsgGetParam(hMsg, CryptoMessageParameterType.CMSG_CONTENT_PARAM, 0U, null, ref cbContent))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                if (!do_additional_verification && pCertContext != IntPtr.Zero)
                {
                    CryptoAPI.CertFreeCertificateContext(pCertContext);
                }
                if (hStore != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(hStore, CERT_CLOSE_STORE_FORCE_FLAG);
                }
                throw win32Error;
            }

            // cms_message is reused as the output buffer. Only the local parameter is reassigned,
            // so the caller's array is left as it was.
            cms_message = new byte[cbContent];
            bool result = CryptoAPI.CryptMsgGetParam(hMsg, CryptoMessageParameterType.CMSG_CONTENT_PARAM, 0U, cms_message, ref cbContent);
            // The result is kept while the message, the certificate context when no chain check
            // ran, and the store are released. Any error is thrown only after that.
            if (hMsg != IntPtr.Zero)
            {
                CryptoAPI.CryptMsgClose(hMsg);
            }
            if (!do_additional_verification && pCertContext != IntPtr.Zero)
            {
                CryptoAPI.CertFreeCertificateContext(pCertContext);
            }
            if (hStore != IntPtr.Zero)
            {
                CryptoAPI.CertCloseStore(hStore, CERT_CLOSE_STORE_FORCE_FLAG);
            }
            if (!result)
            {
                throw CryptoAPIException.GetLastWin32Error();
            }

            return cms_message;
        }

        /// <summary>
        /// Returns the certificate of the first signer of a CMS message, taken from the
        /// certificates embedded in it, without checking the signature or the chain. It repeats the
        /// lookup steps of DecodeCMS_Internal: decode, read the signer CERT_INFO, open a store over
        /// the message, and find the matching certificate.
        /// </summary>
        public static X509Certificate2 GetCMSSignerCertificate(byte[] cms_message)
        {
            IntPtr hMsg = IntPtr.Zero;
            IntPtr pCertContext = IntPtr.Zero;
            IntPtr hStore = IntPtr.Zero;
            uint cbSignerInfo = 0U;
            // Opened without the detached flag that DecodeCMS_Internal can set.
            hMsg = CryptoAPI.CryptMsgOpenToDecode(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, CryptoCMSFlag.NONE, CryptoCMSType.NONE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (hMsg == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            if (!CryptoAPI.CryptMsgUpdate(hMsg, cms_message, (uint)cms_message.Length, true))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            cbSignerInfo = 0U;
            if (!CryptoAPI.CryptMsgGetParam(hMsg, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, null, ref cbSignerInfo))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            // pvData receives the first signer's CERT_INFO. Its issuer and serial number drive the
            // store lookup.
            byte[] pvData = new byte[cbSignerInfo];
            if (!CryptoAPI.CryptMsgGetParam(hMsg, CryptoMessageParameterType.CMSG_SIGNER_CERT_INFO_PARAM, 0U, pvData, ref cbSignerInfo))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            hStore = CryptoAPI.CertOpenStore(CERT_STORE_PROV_MSG, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, IntPtr.Zero, 0, hMsg);
            if (hStore == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                throw win32Error;
            }

            pCertContext = CryptoAPI.CertGetSubjectCertificateFromStore(hStore, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, pvData);
            if (pCertContext == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hMsg != IntPtr.Zero)
                {
                    CryptoAPI.CryptMsgClose(hMsg);
                }
                if (hStore != IntPtr.Zero)
                {
                    CryptoAPI.CertCloseStore(hStore, CERT_CLOSE_STORE_FORCE_FLAG);
                }
                throw win32Error;
            }

            // The returned certificate is built from the context found in the message store.
            X509Certificate2 result = new X509Certificate2(pCertContext);
            if (hMsg != IntPtr.Zero)
            {
                CryptoAPI.CryptMsgClose(hMsg);
            }
            return result;
        }

        /// <summary>
        /// Wraps a native certificate context in an X509Certificate2 and validates it with the
        /// other overload. DecodeCMS_Internal uses this form with the signer context it found.
        /// </summary>
        public static void VerifyCertificateChain(IntPtr pCertificate, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            X509Certificate2 certificate = new X509Certificate2(pCertificate);
            CryptoAPI.VerifyCertificateChain(certificate, revocation, mode, verificationFlags);
        }

        /// <summary>
        /// Builds a chain for certificate under the given revocation flag, revocation mode and
        /// verification flags, with a URL retrieval limit. Success returns without a value. Failure
        /// throws CryptoAPIException whose message lists each chain status as "Status -&gt;
        /// StatusInformation", one per line.
        /// </summary>
        public static void VerifyCertificateChain(X509Certificate2 certificate, X509RevocationFlag revocation, X509RevocationMode mode, X509VerificationFlags verificationFlags)
        {
            X509Chain x509Chain = new X509Chain();
            x509Chain.ChainPolicy.RevocationFlag = revocation;
            x509Chain.ChainPolicy.RevocationMode = mode;
            // TimeSpan(0, 0, 30) means hours, minutes, seconds, so online retrieval is allowed 30
            // seconds.
            x509Chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 30);
            x509Chain.ChainPolicy.VerificationFlags = verificationFlags;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (!x509Chain.Build(certificate))
            {
                // Each status entry becomes one line; for example, two status entries give a
                // two-line message.
                for (int i = 0; i < x509Chain.ChainStatus.Length; i++)
                {
                    stringBuilder.AppendLine(x509Chain.ChainStatus[i].Status.ToString() + " -> " + x509Chain.ChainStatus[i].StatusInformation);
                }
                throw new CryptoAPIException(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Checks Signature against a hash the caller has already computed, using the public key
        /// from certificate. The key is imported into a verify-only provider from the certificate's
        /// SubjectPublicKeyInfo, the hash object is loaded with the caller's value through
        /// HP_HASHVAL, and CryptVerifySignature decides the outcome. Its false, whether from a
        /// mismatch or another error, is returned as is. Null arguments throw ArgumentException,
        /// and failures in the setup steps throw CryptoAPIException.
        /// </summary>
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

            IntPtr hProv = IntPtr.Zero;
            // A verify-only context is enough, because only a public key is imported and used
            // here.
            if (!CryptoAPI.CryptAcquireContext(ref hProv, null, null, PROVIDER_TYPE, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // A separate native context is made from certificate.RawData, so the public key info
            // can be read from its CERT_INFO.
            IntPtr pCertContext = CryptoAPI.CertCreateCertificateContext(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, certificate.RawData, (uint)certificate.RawData.Length);
            if (pCertContext == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // The code treats the pointer from GetSubjectPublicKeyInfoPointer as an HGlobal block
            // it owns and frees it right after the import. hKey is still used after both that
            // block and the certificate context are freed.
            IntPtr subjectPublicKeyInfoPointer = ((CERT_CONTEXT)Marshal.PtrToStructure(pCertContext, typeof(CERT_CONTEXT))).GetCertInfo().GetSubjectPublicKeyInfoPointer();
            IntPtr hKey = IntPtr.Zero;
            bool result = CryptoAPI.CryptImportPublicKeyInfo(hProv, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, subjectPublicKeyInfoPointer, ref hKey);
            Marshal.FreeHGlobal(subjectPublicKeyInfoPointer);
            CryptoAPI.CertFreeCertificateContext(pCertContext);
            if (pCertContext == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hKey != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(hKey);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            IntPtr hHash = IntPtr.Zero;
            // The hash object is created in the same provider context that holds hKey.
            if (!CryptoAPI.CryptCreateHash(hProv, CALG_GR3411, IntPtr.Zero, 0U, ref hHash))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hKey != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(hKey);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // HP_HASHVAL loads the caller's hash, so no data is hashed here. hash must be a
            // CALG_GR3411 value, such as the output of CreateHash.
            if (!CryptoAPI.CryptSetHashParam(hHash, HashParameterType.HP_HASHVAL, hash, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hKey != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(hKey);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // No description and no flags are passed. The boolean result is returned after all
            // three handles are released.
            result = CryptoAPI.CryptVerifySignature(hHash, Signature, (uint)Signature.Length, hKey, null, 0U);
            if (hHash != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyHash(hHash);
            }
            if (hKey != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyKey(hKey);
            }
            if (hProv != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(hProv, 0U);
            }
            return result;
        }

        /// <summary>
        /// Follows the same flow as VerifySignature, but hashes RawData with CryptHashData in the
        /// provider instead of loading a ready hash. It therefore checks signatures produced by
        /// CreateSignHash over the same data, or by SignHash over CreateHash of that data. A false
        /// from CryptVerifySignature is returned without throwing.
        /// </summary>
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

            IntPtr hProv = IntPtr.Zero;
            if (!CryptoAPI.CryptAcquireContext(ref hProv, null, null, PROVIDER_TYPE, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // Native context used only to reach the public key info. It is freed right after the
            // key import.
            IntPtr pCertContext = CryptoAPI.CertCreateCertificateContext(CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, certificate.RawData, (uint)certificate.RawData.Length);
            if (pCertContext == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            IntPtr subjectPublicKeyInfoPointer = ((CERT_CONTEXT)Marshal.PtrToStructure(pCertContext, typeof(CERT_CONTEXT))).GetCertInfo().GetSubjectPublicKeyInfoPointer();
            IntPtr hKey = IntPtr.Zero;
            bool result = CryptoAPI.CryptImportPublicKeyInfo(hProv, CryptEncodingType.PKCS7_OR_X509_ASN_ENCODING, subjectPublicKeyInfoPointer, ref hKey);
            Marshal.FreeHGlobal(subjectPublicKeyInfoPointer);
            CryptoAPI.CertFreeCertificateContext(pCertContext);
            if (pCertContext == IntPtr.Zero)
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hKey != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(hKey);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            IntPtr hHash = IntPtr.Zero;
            if (!CryptoAPI.CryptCreateHash(hProv, CALG_GR3411, IntPtr.Zero, 0U, ref hHash))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hKey != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(hKey);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // RawData is hashed in one call over its full length, within the same provider that
            // holds hKey.
            if (!CryptoAPI.CryptHashData(hHash, RawData, (uint)RawData.Length, 0U))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hKey != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyKey(hKey);
                }
                if (hProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hProv, 0U);
                }
                throw win32Error;
            }

            // The verification result is returned after the hash, key and provider are released.
            result = CryptoAPI.CryptVerifySignature(hHash, Signature, (uint)Signature.Length, hKey, null, 0U);
            if (hHash != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyHash(hHash);
            }
            if (hKey != IntPtr.Zero)
            {
                CryptoAPI.CryptDestroyKey(hKey);
            }
            if (hProv != IntPtr.Zero)
            {
                CryptoAPI.CryptReleaseContext(hProv, 0U);
            }
            return result;
        }

        /// <summary>
        /// Hashes RawData and signs the result with the private key of certificate in one provider
        /// context. It does the work of CreateHash followed by SignHash without handing out the
        /// intermediate hash. The signature is sized with a null-buffer CryptSignHash call and then
        /// produced by a second call. Null arguments throw ArgumentException.
        /// </summary>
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

            IntPtr hCryptProv = IntPtr.Zero;
            uint dwKeySpec = 0U;
            bool fCallerFreeProvOrNCryptKey = false;
            // The compare flag checks that the private key found matches the certificate.
            // dwKeySpec then selects the signing key.
            if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certificate.Handle, CryptAcquireCertificatePrivateKeyFlags.CRYPT_ACQUIRE_COMPARE_KEY_FLAG, IntPtr.Zero, ref hCryptProv, ref dwKeySpec, ref fCallerFreeProvOrNCryptKey))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            IntPtr hHash = IntPtr.Zero;
            // The hash lives in the private key's provider, so that CryptSignHash can use the key
            // named by dwKeySpec.
            if (!CryptoAPI.CryptCreateHash(hCryptProv, CALG_GR3411, IntPtr.Zero, 0U, ref hHash))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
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
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            uint dwDataLen = 0U;
            // A null buffer makes this call only report the signature length in dwDataLen.
            if (!CryptoAPI.CryptSignHash(hHash, dwKeySpec, null, 0U, null, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            byte[] signature = new byte[dwDataLen];
            if (!CryptoAPI.CryptSignHash(hHash, dwKeySpec, null, 0U, signature, ref dwDataLen))
            {
                CryptoAPIException win32Error = CryptoAPIException.GetLastWin32Error();
                if (hHash != IntPtr.Zero)
                {
                    CryptoAPI.CryptDestroyHash(hHash);
                }
                if (hCryptProv != IntPtr.Zero)
                {
                    CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
                }
                throw win32Error;
            }

            // The success path releases the hash and the provider before returning the signature.
            // The failure branches above do the same before throwing.
            CryptoAPI.CryptDestroyHash(hHash);
            CryptoAPI.CryptReleaseContext(hCryptProv, 0U);
            return signature;
        }
    }
}
