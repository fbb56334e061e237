namespace Ionic.Zip
{
    /// <summary>
    /// Describes an action to take with a file that has been found to exist in both the 
    /// source and one of the zip files. 
    /// </summary>
    internal enum AddOrUpdateAction
    {
        /// <summary>
        /// Specifies that a ZipUpdate operation should add the selected file to the ZipFile,
        /// even if there is an entry for that file already present the ZipFile. 
        /// </summary>
        AddOnly = 0,
        /// <summary>
        /// Specifies that a ZipUpdate operation should add the selected file to the ZipFile
        /// only if it is newer, or has a newer timestamp, than the entry for the same path in
        /// the ZipFile, if any.
        /// </summary>
        AddOrUpdate,
    }
}
