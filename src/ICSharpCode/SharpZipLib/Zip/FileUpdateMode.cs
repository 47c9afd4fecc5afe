namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines how file updates should be performed when adding files
	/// to archives where data is present.
	/// </summary>
	public enum FileUpdateMode
	{
		/// <summary>
		/// Perform all updates on temporary files ensuring that the original file is saved.
		/// </summary>
		Safe,
		/// <summary>
		/// Update the archive directly, which is faster but less safe.
		/// </summary>
		Direct,
	}
}
