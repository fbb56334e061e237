namespace Ionic.Zip
{
    /// <summary>
    ///   Options for using the Zip64 extensions when adding entries to a zip file.
    /// </summary>
    public enum Zip64Option
    {
        /// <summary>
        /// Default means Never (Zip64 is not used).
        /// </summary>
        Default = 0,

        /// <summary>
        /// Synonymous with default. 
        /// </summary>
        Never = 0,

        /// <summary>
        /// Try using the Zip64 extensions when the necessity arises, that is, when writing
        /// and either the uncompressed size of an entry or the total archive
        /// size exceeds 0xFFFFFFFF (UInt32.MaxValue), or when the entry count
        /// exceeds 65535.
        /// </summary>
        AsNecessary,

        /// <summary>
        /// Always use Zip64 extensions when writing zip archives, even when
        /// unnecessary.
        /// </summary>
        Always
    }

    /// <summary>
    /// Mirrors Zip64Option value for value: Default and Never are both 0, AsNecessary is 1 and
    /// Always is 2.
    /// </summary>
    public enum ZipOption
    {
        /// <summary>
        /// Default and Never share 0, so ToString on 0 may return either name.
        /// </summary>
        Default = 0,
        Never = 0,
        AsNecessary,
        Always
    }
}
