/*
 * Classifies a number as user, group, remote, external, multiple or mixed; Unknown is zero.
 */
namespace PriviTro
{
    public enum NumberTypes
    {
        Unknown,
        User,
        Group,
        RemoteUser,
        RemoteGroup,
        External,
        Multiple,
        RemoteMultiple,
        RemoteUnresolved,
        Mixed
    }
}
