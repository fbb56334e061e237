namespace Ionic.Zip
{
    /// <summary>
    /// An enum that indicates the source of the ZipEntry.
    /// </summary>
    public enum ZipEntrySource
    {
        /// <summary>
        /// Default value.  Invalid on a bonafide ZipEntry. 
        /// </summary>
        None,

        /// <summary>
        /// The entry data originated with a file in the file system. 
        /// </summary>
        FileSystem,

        /// <summary>
        /// The entry data was read from a stream.
        /// </summary>
        Stream,

        /// <summary>
        /// The entry data was read from a ZipFile.
        /// </summary>
        ZipFile,

        /// <summary>
        /// The content for the entry will be or was provided via a delegate that invokes a Stream Write method.
        /// </summary>
        WriteDelegate,

        /// <summary>
        /// The content for the entry will be or was obtained via a delegate that invokes a Stream Read method.
        /// </summary>
        JitStream,

        /// <summary>
        /// The content for the entry was read from a ZipOutputStream.
        /// </summary>
        ZipOutputStream
    }
}
