/*
 * Two actions on a phone call entry; Remove is the default of zero.
 */
namespace PriviTro {
    public enum PhoneCallEntryActions {
        Remove,
        Change
    }
}
