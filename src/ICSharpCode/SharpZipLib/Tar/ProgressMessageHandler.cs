namespace ICSharpCode.SharpZipLib.Tar
{
	/// <summary>
	/// Used in a call back to track Tar file processing.
	/// </summary>
	public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
