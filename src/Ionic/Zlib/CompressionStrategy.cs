namespace Ionic.Zlib
{
    /// <summary>
    /// Describes options for how the compression algorithm is executed.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy. This strategy is suitable for most compression scenarios. 
        /// </summary>
        Default,

        /// <summary>
        /// This strategy is intended for data generated from a filter or predictor. See the zlib manual for more information about
        /// what this strategy means.  If you aren't sure, use <see cref="Default"/>. 
        /// </summary>
        Filtered,

        /// <summary>
        /// Use this strategy to force Huffman encoding only (no string match). 
        /// </summary>
		HuffmanOnly,
    }
}
