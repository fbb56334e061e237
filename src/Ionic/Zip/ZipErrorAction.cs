namespace Ionic.Zip
{
    /// <summary>
    /// An enum providing the options when an error occurs during opening or reading of a file or
    /// directory, while saving a zip file.
    /// </summary>
    /// <remarks>
    /// Errors can occur as a file is being saved to the zip archive.  For example, the
    /// file may be locked and unreadable, or the directory may have been removed
    /// during the save.  You may want to tolerate such errors, or you may want the
    /// save to fail. With the <c>ZipErrorAction</c> enum you can specify the action
    /// to take when such errors occur when you save a zip archive.
    /// </remarks>
    public enum ZipErrorAction
    {
        /// <summary>
        /// Throw an exception when an error occurs while zipping.
        /// </summary>
        Throw,

        /// <summary>
        /// Skip the file or directory that caused the error, and continue
        /// with the rest of the zip operation. 
        /// </summary>
        Skip,

        /// <summary>
        /// Retry the operation on the file or directory that caused the error.
        /// </summary>
        Retry,

        /// <summary>
        /// When an error occurs, invoke the ZipError event.  The
        /// application may cancel the entire operation in its
        /// event handler for ZipError, or it may skip the item causing
        /// the error, by setting <see cref="ZipErrorEventArgs.CurrentAction"/>
        /// to <see cref="ZipErrorAction.Skip"/>, or it may retry the
        /// operation (for example, after a file or directory is unlocked
        /// from another process).
        /// </summary>
        InvokeErrorEvent
    }
}
