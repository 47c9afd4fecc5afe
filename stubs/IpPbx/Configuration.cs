// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the answer to a check of a user's credentials.
namespace IpPbx.Configuration.Model.Info
{
    public enum UserCredentialsAuthenticationResultType { Success, UnknownUser, WrongPassword, UserLocked }

    public class UserLoginResult
    {
        public UserCredentialsAuthenticationResultType ResultType { get; set; }
    }
}
