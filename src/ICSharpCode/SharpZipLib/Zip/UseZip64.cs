namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Determines whether Zip64 extensions are required by the ZipFile.
	/// </summary>
	public enum UseZip64
	{
		/// <summary>
		/// Zip64 will not be forced on entries during processing.
		/// </summary>
		/// <remarks>An entry can have this overridden by using <see cref="ZipEntry.ForceZip64"></see></remarks>
		Off,
		
		/// <summary>
		/// Zip64 should always be used.
		/// </summary>
		On,
		
		/// <summary>
		/// #ZipLib will determine use based on entry values when added to archive.
		/// </summary>
		Dynamic,
	}
}
