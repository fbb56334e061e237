namespace Ionic.Zip
{
    /// <summary>
    /// Options for behavior when extracting a file, and the file already exists in
    /// the filesystem. 
    /// </summary>
    public enum ExtractExistingFileAction
    {
        /// <summary>
        /// Throw an exception when extraction would overwrite an existing file. (For
        /// COM clients, we do not throw, but just return Cancel.)
        /// </summary>
        Throw,

        /// <summary>
        /// Overwrite the existing file.
        /// </summary>
        OverwriteSilently,

        /// <summary>
        /// Do not overwrite the existing file. The existing file is
        /// left alone; the file is not extracted.
        /// </summary>
        DoNotOverwrite,

        /// <summary>
        /// Invoke the ExtractProgress event, using an event type of
        /// ExtractProgressEventType.ExtractExisting, to allow the
        /// application or library to specify how to resolve the conflict.
        /// </summary>
        InvokeExtractProgressEvent

    }

}
