using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Represents a source of data that can be evaluated multiple times.
	/// </summary>
	public interface IStaticDataSource
	{
		/// <summary>
		/// Gets a <see cref="Stream"/> for use.
		/// </summary>
		/// <returns>Returns a new <see cref="Stream"/> representing the data source.</returns>
		Stream GetSource();
	}
}
