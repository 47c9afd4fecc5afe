namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines the kind of compression used for an archive entry.
	/// </summary>
	public enum CompressionMethod
	{
		/// <summary>
		/// The entry data is stored without compression.
		/// </summary>
		Stored = 0,
		
		/// <summary>
		/// LZ77+Huffman. The standard compression method.
		/// </summary>
		Deflated = 8,
		
		/// <summary>
		/// Enhanced Deflation (unsupported).
		/// </summary>
		Deflate64 = 9,
		
		/// <summary>
		/// BZip2 method.
		/// </summary>
		BZip2 = 11,
		
		/// <summary>
		/// WinZip special for AES encryption (unsupported).
		/// </summary>
		WinZipAES = 99,
	}
}
