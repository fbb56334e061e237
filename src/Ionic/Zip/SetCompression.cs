using System;

namespace Ionic.Zip
{

    /// <summary>
    ///   A delegate that allows the application to specify a
    /// CompressionLevel.  Used for Adding files or updating the content
    /// within ZipFiles.
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    ///   In some cases, the exact CompressionLevel does not matter to the
    /// application, but the decision of whether the entry data should be
    /// compressed does matter.  In this case, the value of the
    /// CompressionLevel returned by the delegate should be either None, or
    /// something other than None. The application may also use the value
    /// CompressionLevel.Level0 - which indicates that no compression
    /// should be used.
    /// </para>
    /// </remarks>
    public delegate Ionic.Zlib.CompressionLevel SetCompressionCallback(
        String localFileName,
        String fileNameInArchive);
}
