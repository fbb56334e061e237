using System;

namespace Ionic.Zip
{
    /// <summary>
    /// An enum providing the various forms of timestamp information that can be
    /// stored in a zip entry.
    /// </summary>
    [Flags()]
    public enum ZipEntryTimestamp
    {
        /// <summary>
        /// DOS timestamps.
        /// </summary>
        DOS = 0x0001,

        /// <summary>
        /// Unix timestamps, with 1-second precision, since Jan 1 1970;
        /// related to Java timestamps.
        /// </summary>
        Unix = 0x0004,

        /// <summary>
        /// InfoZIP timestamps, with 1-second precision, since Jan 1 1970.
        /// </summary>
        InfoZip1 = 0x0008,

        /// <summary>
        /// No timestamps.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Windows NTFS timestamps, with 100-ns precision, aka Win32 timestamps.
        /// </summary>
        Windows = 0x0002,
    }
}
