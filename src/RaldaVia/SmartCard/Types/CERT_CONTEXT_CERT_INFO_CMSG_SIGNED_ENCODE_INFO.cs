/*
 * Managed copies of CryptoAPI structures used with marshalling, so the field order and types must
 * match the native layout. CERT_CONTEXT points to the encoded certificate and to its CERT_INFO.
 * CERT_INFO can write its public key info back into unmanaged memory. CMSG_SIGNED_ENCODE_INFO is
 * built empty, with only its size set.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace RaldaVia.SmartCard.Types
{
    public struct CERT_CONTEXT
    {
        public CryptEncodingType dwCertEncodingType;
        public IntPtr pbCertEncoded;
        public uint cbCertEncoded;
        public IntPtr pCertInfo;
        public IntPtr hCertStore;

        /// <summary>
        /// pCertInfo must point to a valid native CERT_INFO, and the result is a copy taken at the
        /// moment of the call.
        /// </summary>
        public CERT_INFO GetCertInfo()
        {
            return (CERT_INFO)Marshal.PtrToStructure(pCertInfo, typeof(CERT_INFO));
        }
    }

    public struct CERT_INFO
    {
        public uint dwVersion;
        public BLOB SerialNumber;
        public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
        public BLOB Issuer;
        public System.Runtime.InteropServices.ComTypes.FILETIME NotBefore;
        public System.Runtime.InteropServices.ComTypes.FILETIME NotAfter;
        public BLOB Subject;
        public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
        public CRYPT_BIT_BLOB IssuerUniqueId;
        public CRYPT_BIT_BLOB SubjectUniqueId;
        public uint cExtension;
        public IntPtr rgExtension;

        /// <summary>
        /// The block comes from AllocHGlobal and belongs to the caller, who must free it with
        /// Marshal.FreeHGlobal. fDeleteOld is false because the block is new.
        /// </summary>
        public IntPtr GetSubjectPublicKeyInfoPointer()
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CERT_PUBLIC_KEY_INFO)));
            Marshal.StructureToPtr(SubjectPublicKeyInfo, ptr, false);
            return ptr;
        }
    }

    internal struct CMSG_SIGNED_ENCODE_INFO
    {
        internal uint cbSize;
        internal uint cSigners;
        internal IntPtr rgSigners;
        internal uint cCertEncoded;
        internal IntPtr rgCertEncoded;
        internal uint cCrlEncoded;
        internal IntPtr rgCrlEncoded;
        internal uint cAttrCertEncoded;
        internal IntPtr rgAttrCertEncoded;

        /// <summary>
        /// cbSize holds the size the caller passes in, normally the struct's marshalled size. All
        /// counts are zero and all pointers null, so no signers, certificates or CRLs are listed
        /// until they are set.
        /// </summary>
        internal CMSG_SIGNED_ENCODE_INFO(int size)
        {
            this.cbSize = (uint)size;
            this.cSigners = 0;
            this.rgSigners = IntPtr.Zero;
            this.cCertEncoded = 0;
            this.rgCertEncoded = IntPtr.Zero;
            this.cCrlEncoded = 0;
            this.rgCrlEncoded = IntPtr.Zero;
            this.cAttrCertEncoded = 0;
            this.rgAttrCertEncoded = IntPtr.Zero;

        }
    }
}
