/*
 * Resolve an entry by name or address, or remove it; None is zero.
 */
namespace PriviTro {
    public enum ResolveAction {
        None,
        ResolveName,
        ResolveAddress,
        Remove
    }
}
