/*
 * Int-backed flag with four values: false, true, not set, and intermediate.
 */
namespace PlugInInterface.Enums
{
    public enum TriState : int
    {
        False = 0,
        True = 1,
        /// <summary>
        /// Default is False (0), not NotSet, so uninitialised fields read False.
        /// </summary>
        NotSet = 2,
        Intermediate = 3
    }
}
