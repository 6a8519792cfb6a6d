using System;

namespace GalleVan.Common.DataReaderWriter
{
    /// <summary>
    /// Represents a common interface for a file's writer and reader.
    /// </summary>
    public interface IDataReaderWriterBase : IDisposable
    {
        /// <summary>
        /// Opens the file at the specified path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        void Open(string filePath);

        /// <summary>
        /// Closes the file.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets a value indicating whether the file is opened.
        /// </summary>
        /// <returns>Returns true whether the file is opened, otherwise returns false.</returns>
        bool Opened { get; }
    }

    /// <summary>
    /// Represents a object that read a file.
    /// </summary>
    public interface IDataReader : IDataReaderWriterBase
    {
        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="experimentNumber">Contains the experiment number read.</param>
        /// <param name="time">Contains the time read.</param>
        /// <param name="dataPointsLength">Contains the signal's length read.</param>
        /// <param name="dataPoints">Contains the signal's data read.</param>
        /// <returns>Returns true whether a signal is read, otherwise returns false.</returns>
        bool Read(out int experimentNumber, out long time, out int dataPointsLength, out int[] dataPoints);
        
        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="experimentNumber">Contains the experiment number read.</param>
        /// <param name="time">Contains the time read.</param>
        /// <param name="dataPointsLength">Contains the signal's length read.</param>
        /// <param name="dataPoints">Contains the signal's data read.</param>
        /// <returns>Returns true whether a signal is read, otherwise returns false.</returns>
        bool Read(out int experimentNumber, out long time, out int dataPointsLength, out ushort[] dataPoints);
        
        /// <summary>
        /// Gets a value indicating whether all signals in the file have been read.
        /// </summary>
        /// <returns>Returns true whether all signals in the file have been read, otherwise returns false.</returns>
        bool EndOfFile { get; }
    }

    /// <summary>
    /// Represents a object that write a file.
    /// </summary>
    public interface IDataWriter : IDataReaderWriterBase
    {
        /// <summary>
        /// Writes a signal in the file.
        /// </summary>
        /// <param name="experimentNumber">Contains the experiment number write.</param>
        /// <param name="time">Contains the time write.</param>
        /// <param name="intensitiesLength">Contains the signal's length write.</param>
        /// <param name="intensities">Contains the signal's data write.</param>
        /// <returns>Returns true whether the signal is write, otherwise returns false.</returns>
        bool Write(int experimentNumber, long time, int intensitiesLength, int[] intensities);
        
        /// <summary>
        /// Writes a signal in the file.
        /// </summary>
        /// <param name="experimentNumber">Contains the experiment number write.</param>
        /// <param name="time">Contains the time write.</param>
        /// <param name="intensitiesLength">Contains the signal's length write.</param>
        /// <param name="intensities">Contains the signal's data write.</param>
        /// <returns>Returns true whether the signal is write, otherwise returns false.</returns>
        bool Write(int experimentNumber, long time, int intensitiesLength, ushort[] intensities);
    }
}
