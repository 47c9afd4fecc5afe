using System;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Delegate invoked during testing to report progress and status.
	/// </summary>
	public delegate void ZipTestResultHandler(TestStatus status, string message);
}
