namespace Ionic.Zip
{
    /// <summary>
    /// An enum that provides the various encryption algorithms supported by this library. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// <b>PKZip 2.0 encryption</b>, the "traditional" or "weak" encryption
    /// in Zip, is documented in the Zip specification. 
    /// </para>
    /// </remarks>
    public enum EncryptionAlgorithm
    {
        /// <summary>No encryption at all.</summary>
        None = 0,

        /// <summary>
        /// Traditional or Classic pkzip encryption.
        /// </summary>
        PkzipWeak,

        /// <summary>
        /// An encryption algorithm that is not supported by this library.
        /// </summary>
        Unsupported = 4
    }
}
