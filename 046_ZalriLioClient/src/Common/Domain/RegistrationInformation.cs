namespace Zalrilio.Client.Common.Domain
{
    /// <summary>
    /// The host and user a program registers with the activation client, checked against a
    /// licence's usage constraints.
    /// </summary>
    public class RegistrationInformation
    {
        public string MachineName { get; set; }

        public string DomainName { get; set; }

        public string UserName { get; set; }
    }
}
