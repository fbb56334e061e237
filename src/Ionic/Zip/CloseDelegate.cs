using System;
using System.IO;

namespace Ionic.Zip
{

    /// <summary>
    ///   A delegate that allows the application to close the stream it
    /// provided for a zip entry.
    /// </summary>
    public delegate void CloseDelegate(String entryName, Stream stream);

}
