namespace Ionic.Zip
{
    /// <summary>
    /// An enum that specifies the method of compression used for a zip entry.
    /// </summary>
    public enum CompressionMethod
    {
        /// <summary>
        /// No compression is used.
        /// </summary>
        None = 0,
        /// <summary>
        /// DEFLATE compression is used. This is the "normal" compression mode
        /// used in zip files everywhere.  
        /// </summary>
        Deflate = 0x08
    }
}
