using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Provides a dynamic source of data.
	/// </summary>
	public interface IDynamicDataSource
	{
		/// <summary>
		/// Returns a <see cref="Stream"/> for the use of an <see cref="ZipEntry"/>.
		/// </summary>
		/// <param name="entry">The entry to create a source for.</param>
		/// <param name="name">The name of the entry.</param>
		/// <returns>Returns a <see cref="Stream"/>.</returns>
		Stream GetSource(ZipEntry entry, string name);
	}
}
