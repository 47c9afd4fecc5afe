using System;
using System.IO;

#if !NETCF_1_0

using System.Security.Cryptography;

#endif

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines facilities for data storage when updating Zip Archives.
	/// </summary>
	public interface IArchiveStorage
	{
		/// <summary>
		/// Get a value indicating how updates are made.
		/// </summary>
		FileUpdateMode UpdateMode { get; }
		
		/// <summary>
		/// Get an empty output <see cref="Stream"></see> that is suitable for storing Zip entry output to.
		/// </summary>
		/// <returns>Returns an empty <see cref="Stream"></see>.</returns>
		Stream GetTemporaryOutput();
		
		/// <summary>
		/// Convert a temporary file to its final archive form.
		/// </summary>
		/// <returns>Returns a <see cref="Stream"></see> containing the final archive.</returns>
		Stream ConvertTemporaryToFinal();
		
		/// <summary>
		/// Make a temporary copy of the original archive.
		/// </summary>
		/// <returns>Returns a  <see cref="Stream"></see> copy of the original archive.</returns>
		Stream MakeTemporaryCopy(Stream stream);
		
		/// <summary>
		/// Open a <see cref="Stream"/> suitable for updating the original Zip archive contents.
		/// </summary>
		/// <returns>Return a <see cref="Stream"/> suitable for updating.</returns>
		Stream OpenForDirectUpdate(Stream stream);
		
		/// <summary>
		/// Dispose of this instance.
		/// </summary>
		void Dispose();
	}
}
