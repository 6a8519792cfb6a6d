/*
 * Checks that records written by DataWriter come back unchanged through DataReader, that writing
 * before Open fails, and that a file with one flipped bit or too few bytes is refused.
 */
using System.IO;
using Xunit;

namespace GalleVan.Common.DataReaderWriter.Tests
{
    public class DataReaderWriterTests
    {
        private static string WriteTwoSignals()
        {
            var path = Path.GetTempFileName();
            // Leaving the using block closes the writer, which signs the file before it is read.
            using (var writer = new DataWriter())
            {
                writer.Open(path);
                // A length of 2 writes only -7 and 8 of the three values.
                Assert.True(writer.Write(1, 100L, 2, new[] { -7, 8, 9 }));
                Assert.True(writer.Write(2, 200L, 1, new ushort[] { 65535 }));
            }
            return path;
        }

        [Fact]
        public void WriteBeforeOpenReturnsFalse()
        {
            using (var writer = new DataWriter())
            {
                Assert.False(writer.Write(1, 100L, 1, new[] { 1 }));
            }
        }

        [Fact]
        public void WrittenSignalsAreReadBack()
        {
            var path = WriteTwoSignals();
            using (var reader = new DataReader())
            {
                reader.Open(path);
                Assert.True(reader.Read(out int experimentNumber, out long time, out int length, out int[] points));
                Assert.Equal(1, experimentNumber);
                Assert.Equal(100L, time);
                Assert.Equal(2, length);
                Assert.Equal(new[] { -7, 8 }, points);
                // The second record is still unread, so the end has not been reached.
                Assert.False(reader.EndOfFile);

                Assert.True(reader.Read(out experimentNumber, out time, out length, out ushort[] shortPoints));
                Assert.Equal(2, experimentNumber);
                Assert.Equal(200L, time);
                Assert.Equal(1, length);
                // 65535 fits in a ushort, so the int stored on disk converts back unchanged.
                Assert.Equal(new ushort[] { 65535 }, shortPoints);

                Assert.True(reader.EndOfFile);
                Assert.False(reader.Read(out experimentNumber, out time, out length, out points));
                // At the end, Read returns false and sets the array to null.
                Assert.Null(points);
            }
            File.Delete(path);
        }

        [Fact]
        public void ChangedOrShortFileIsRefused()
        {
            var path = WriteTwoSignals();
            var signed = File.ReadAllBytes(path);
            using (var reader = new DataReader())
            {
                // Each pass flips one bit, either at offset 1 inside the public-key head or at
                // signed.Length - 41, and reuses the same reader.
                foreach (var changed in new[] { 1, signed.Length - 41 })
                {
                    var bytes = (byte[])signed.Clone();
                    bytes[changed] ^= 1;
                    File.WriteAllBytes(path, bytes);
                    Assert.Throws<InvalidDataException>(() => reader.Open(path));
                    // Open assigns its reader only after verification, so a refused file leaves
                    // the reader unopened.
                    Assert.False(reader.Opened);
                }

                File.WriteAllBytes(path, new byte[10]);
                Assert.Throws<InvalidDataException>(() => reader.Open(path));
            }
            File.Delete(path);
        }
    }
}
