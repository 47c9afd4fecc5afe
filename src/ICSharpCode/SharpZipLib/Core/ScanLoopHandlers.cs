namespace ICSharpCode.SharpZipLib.Core
{
	
	/// <summary>
	/// Scanning progress delegate.
	/// </summary>
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);	
}
