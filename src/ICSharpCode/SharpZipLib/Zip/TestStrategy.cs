namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// The strategy to apply when testing an archive.
	/// </summary>
	public enum TestStrategy
	{
		/// <summary>
		/// Find the first error only
		/// </summary>
		FindFirstError,
		
		/// <summary>
		/// Find all possible errors
		/// </summary>
		FindAllErrors,
	}
}
