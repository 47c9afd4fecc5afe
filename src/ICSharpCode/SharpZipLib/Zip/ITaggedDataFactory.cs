namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Internal, so only this assembly can supply tagged-data factories.
	/// </summary>
	internal interface ITaggedDataFactory
	{
		/// <summary>
		/// Creates an instance of tagged data for this factory.
		/// </summary>
		/// <returns>Returns the newly created instance or null if not handled...</returns>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
