/*
 * Opens a signed signal file, checks the DSA signature at its end against the bytes before it
 * using the public key stored at its head, and then returns the signal records one at a time. Open
 * must succeed before Read returns data. Close or Dispose releases the reader, after which
 * EndOfFile is true and Read returns false.
 */
using System;
using System.IO;
using GalleVan.Common.DataReaderWriter.Cryptography;

namespace GalleVan.Common.DataReaderWriter
{
    /// <summary>
    /// Reads signals from a file whose DSA signature verifies.
    /// </summary>
    public class DataReader : IDataReader
    {
        /// <summary>
        /// Reads only the signed bytes held in memory, so the signature is never taken as a record;
        /// it stays null until a file verifies.
        /// </summary>
        private BinaryReader reader;

        public bool Opened => reader != null;

        public bool EndOfFile => reader == null || reader.BaseStream.Position == reader.BaseStream.Length;

        public void Open(string filePath)
        {
            var file = File.ReadAllBytes(filePath);
            // The file must hold at least one byte besides the signature, so a file exactly
            // SignatureLength bytes long is refused.
            if (file.Length <= DsaCrypto.SignatureLength)
            {
                throw new InvalidDataException("The file is too short to hold a signature.");
            }

            var data = file[..^DsaCrypto.SignatureLength];
            var dataReader = new BinaryReader(new MemoryStream(data));
            bool verified;
            try
            {
                // ReadString takes the length-prefixed key that DataWriter.Open wrote first, and
                // leaves the reader at the first record.
                verified = DsaCrypto.VerifySignature(data, dataReader.ReadString(), file[^DsaCrypto.SignatureLength..]);
            }
            catch (Exception exception)
            {
                // A head that cannot be parsed and a failure inside verification both end up here,
                // so callers see only InvalidDataException.
                throw new InvalidDataException("The file's head does not hold a public key.", exception);
            }
            if (!verified)
            {
                throw new InvalidDataException("The file's signature does not verify.");
            }
            // Assigned only after verification, so a refused file does not open the reader.
            reader = dataReader;
        }

        /// <summary>
        /// Each record is an Int32 experiment number, an Int64 time, an Int32 count and that many
        /// Int32 values, in the order DataWriter writes them.
        /// </summary>
        public bool Read(out int experimentNumber, out long time, out int dataPointsLength, out int[] dataPoints)
        {
            if (EndOfFile)
            {
                experimentNumber = 0;
                time = 0;
                dataPointsLength = 0;
                dataPoints = null;
                return false;
            }

            experimentNumber = reader.ReadInt32();
            time = reader.ReadInt64();
            dataPointsLength = reader.ReadInt32();
            dataPoints = new int[dataPointsLength];
            for (var i = 0; i < dataPointsLength; i++)
            {
                dataPoints[i] = reader.ReadInt32();
            }
            return true;
        }

        public bool Read(out int experimentNumber, out long time, out int dataPointsLength, out ushort[] dataPoints)
        {
            var read = Read(out experimentNumber, out time, out dataPointsLength, out int[] points);
            // In the default unchecked context each value keeps its low 16 bits, so 65535 comes
            // back as 65535.
            dataPoints = read ? Array.ConvertAll(points, point => (ushort)point) : null;
            return read;
        }

        public void Close()
        {
            reader?.Dispose();
            reader = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
