using System.IO;

namespace Ionic.Zip
{

    /// <summary>
    ///   A delegate that allows the application to write the data of a
    /// zip entry into a stream.
    /// </summary>
    ///
    /// <param name="entryName">
    ///   The name of the entry that must be written.
    /// </param>
    ///
    /// <param name="stream">
    ///   The stream to which the entry data should be written.
    /// </param>
    ///
    public delegate void WriteDelegate(string entryName, Stream stream);

}
