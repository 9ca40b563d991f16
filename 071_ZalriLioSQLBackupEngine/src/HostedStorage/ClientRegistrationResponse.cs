/*
 * Holds the client identifier and secret that RegistrationClient reads from the registration JSON;
 * either may be null.
 */
namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    public class ClientRegistrationResponse
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }
}
