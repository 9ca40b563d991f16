using System;

namespace ZalriLio.SharedSSMS.Interface
{
    /// <summary>
    /// A studio connection, as the add-ins see it, independent of the studio version.
    /// </summary>
    public interface IConnectionProperties
    {
        string ServerName { get; }
        string DatabaseName { get; }
        string UserName { get; }
        string Password { get; }
        bool IntegratedSecurity { get; }
        string ApplicationName { get; }
        Guid ServerType { get; }
        Version ServerVersion { get; }
        bool Encrypt { get; }
        bool TrustServerCertificate { get; }
        AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
