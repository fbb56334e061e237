namespace Ionic.Zlib
{
    /// <summary>
    /// The compression level to be used when compressing data.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// None means that the data will be simply stored, with no change at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// Same as None. 
        /// </summary>
        Level0 = 0,

        /// <summary>
        /// The fastest compression. This setting sacrifices compression
        /// quality for speed.
        /// </summary>
        BestSpeed = 1,

        /// <summary>
        /// The default compression setting. This setting is "normal",
        /// in that it aims for a blend of compression ratio vs time spent compressing the data.
        /// </summary>
        Default = 6,

        /// <summary>
        /// A synonym for Default. 
        /// </summary>
        Level6 = 6,

        /// <summary>
        /// The best compression, at the expense of more time spent compressing.
        /// </summary>
        BestCompression = 9
    }
}
