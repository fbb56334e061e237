using System;
using System.IO;

namespace Ionic.Zip
{

    /// <summary>
    /// Represents a delegate that provides the stream to read when generating
    /// the data of a zip entry. It is passed the name of the entry to be saved.
    /// </summary>
    ///
    /// <param name="entryName">
    /// The name of the entry that must be opened.
    /// </param>
    ///
    /// <returns>
    /// The Stream to be read when generating the zip entry.
    /// </returns>
    public delegate Stream OpenDelegate(String entryName);

}
