namespace PlugInInterface.Enums
{
	/// <summary>
	/// Undefined is zero, so an entry that is not (or no longer) registered has no type.
	/// </summary>
	public enum PlugInType
	{
		Undefined = 0,
		Pbx = 1,
		Status = 2,
	}
}
