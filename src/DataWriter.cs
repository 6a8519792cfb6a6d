/*
 * Writes signal records after a newly generated DSA public key, then on Close signs all written
 * bytes with the matching private key and appends the signature for DataReader to check. Open must
 * come first, because writes before it return false. Dispose closes the writer and signs the file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using GalleVan.Common.DataReaderWriter.Cryptography;

namespace GalleVan.Common.DataReaderWriter
{
    /// <summary>
    /// Writes signals in a file signed with the file's own DSA key.
    /// </summary>
    public class DataWriter : IDataWriter
    {
        private BinaryWriter writer;

        /// <summary>
        /// Holds the private half of the key pair made in Open until Close signs with it.
        /// </summary>
        private string privateKey;

        public bool Opened => writer != null;

        public void Open(string filePath)
        {
            DsaCrypto.GenerateDsaKeys(out var publicKey, out privateKey);
            writer = new BinaryWriter(File.Create(filePath));
            // BinaryWriter length-prefixes the key, which is the form DataReader reads with
            // ReadString.
            writer.Write(publicKey);
        }

        public bool Write(int experimentNumber, long time, int intensitiesLength, int[] intensities)
        {
            // Only the first intensitiesLength values are written, so a longer array is cut short.
            return Write(experimentNumber, time, intensitiesLength, i => intensities[i]);
        }

        public bool Write(int experimentNumber, long time, int intensitiesLength, ushort[] intensities)
        {
            return Write(experimentNumber, time, intensitiesLength, i => intensities[i]);
        }

        private bool Write(int experimentNumber, long time, int intensitiesLength, Func<int, int> intensity)
        {
            if (writer == null)
            {
                return false;
            }

            writer.Write(experimentNumber);
            writer.Write(time);
            writer.Write(intensitiesLength);
            for (var i = 0; i < intensitiesLength; i++)
            {
                writer.Write(intensity(i));
            }
            return true;
        }

        public void Close()
        {
            if (writer == null)
            {
                return;
            }

            writer.Flush();
            writer.BaseStream.Position = 0;
            // File.Create opened the file for reading as well, so it can be hashed from the start.
            // Hashing leaves the position at the end, where the signature is appended.
            var hash = SHA1.HashData(writer.BaseStream);
            writer.Write(DsaCrypto.CreateSignature(hash, privateKey));
            writer.Dispose();
            writer = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
