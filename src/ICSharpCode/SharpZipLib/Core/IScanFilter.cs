namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// IScanFilter provides facilities for scanning a file sytem item via a <see cref="FileSystemScanner"></see>.
	/// The <see cref="IsMatch">IsMatch</see> method should return a value indicating inclusion
	/// of the name in any resulting set.
	/// </summary>
	/// <seealso cref="FileSystemScanner">FileSystemScanner</seealso>
	/// <seealso cref="INameFilter">INameFilter</seealso>
	public interface IScanFilter
	{
		/// <summary>
		/// Test a name to determine if it matches a filter condition.
		/// </summary>
		/// <param name="name">The name to test for a match.</param>
		/// <returns>True if the name matches the filter, false otherwise.</returns>
		bool IsMatch(string name);
	}
}
