/*
 * Lists mail notification kinds; None is the default value of zero.
 */
namespace PriviTro {
    public enum MailNotifications {
        None,
        Disconnect,
        NotConnected,
        LoggedOff,
        Closed,
        Callback,
        AutoLogOff,
        Failure
    }
}
