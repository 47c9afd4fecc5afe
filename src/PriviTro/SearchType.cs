/*
 * Kinds of server-side number lookup; Unknown is the default of zero.
 */
namespace PriviTro {
    public enum SearchType {
        Unknown,
        ServerNumberResolution,
        ServerPublicPhonebookResolution,
        ServerNoMatchResolution
    }
}
