namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Directory processing delegate.
	/// </summary>
	public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);
}
