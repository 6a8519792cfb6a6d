/*
 * Creates and checks DSA signatures with 1024-bit keys passed around as XML strings, using SHA1 as
 * the hash. GenerateDsaKeys yields the key pair. CreateSignature signs an already computed hash
 * with the private key, and VerifySignature checks a signature against the raw data with the
 * public key. The caller must therefore hash the data with SHA1 before signing, while verification
 * hashes the data itself, so both sides must use the same bytes.
 */
using System;
using System.Security.Cryptography;

namespace GalleVan.Common.DataReaderWriter.Cryptography
{
    static class DsaCrypto
    {
        private const int KeySizeInBits = 1024;

        private const string HashAlgorithm = "SHA1";

        public const int SignatureLength = 40;

        public static void GenerateDsaKeys(out string publicKey, out string privateKey)
        {
            using (var dsa = new DSACryptoServiceProvider(KeySizeInBits))
            {
                publicKey = dsa.ToXmlString(false);
                // Passing true adds the private parameters, so this string must stay with the
                // signer; the false form above holds only the public part.
                privateKey = dsa.ToXmlString(true);
            }
        }

        public static byte[] CreateSignature(byte[] hash, string privateKey)
        {
            if (hash == null || hash.Length == 0)
            {
                throw new ArgumentNullException("hash");
            }
            if (string.IsNullOrEmpty(privateKey))
            {
                throw new ArgumentNullException("privateKey");
            }

            using (var dsa = new DSACryptoServiceProvider())
            {
                dsa.FromXmlString(privateKey);
                var signatureFormatter = new DSASignatureFormatter(dsa);
                signatureFormatter.SetHashAlgorithm(HashAlgorithm);

                return signatureFormatter.CreateSignature(hash);
            }
        }

        public static bool VerifySignature(byte[] data, string publicKey, byte[] signature)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data");
            }
            if (string.IsNullOrEmpty(publicKey))
            {
                throw new ArgumentNullException("publicKey");
            }
            if (signature == null || signature.Length == 0)
            {
                throw new ArgumentNullException("signature");
            }

            byte[] hashData;
            // This must be SHA1 to match the algorithm set on the deformatter and the hash
            // expected by CreateSignature.
            using (var sha = SHA1.Create())
            {
                hashData = sha.ComputeHash(data);
            }

            using (var dsa = new DSACryptoServiceProvider())
            {
                dsa.FromXmlString(publicKey);
                var signatureDeformatter = new DSASignatureDeformatter(dsa);
                signatureDeformatter.SetHashAlgorithm(HashAlgorithm);

                return signatureDeformatter.VerifySignature(hashData, signature);
            }
        }
    }
}
