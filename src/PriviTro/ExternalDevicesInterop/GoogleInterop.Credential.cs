/*
 * Holds one static GoogleCredential that any code can set and read; it starts as null.
 */
using Google.Apis.Auth.OAuth2;

namespace PriviTro.ExternalDevicesInterop
{
    public static class GoogleInterop
    {
        public static GoogleCredential Credential;
    }
}
