using System;
using ZalriLio.SharedSSMS.Interface;

namespace ZalriLio.SharedSSMS
{
    /// <summary>
    /// The connection details the studio layers hand between the studio's connection objects and
    /// the add-ins. Two are equal when every detail is equal.
    /// </summary>
    public class ConnectionProperties : IConnectionProperties
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string ApplicationName { get; set; }
        public Guid ServerType { get; set; }
        public Version ServerVersion { get; set; }
        public bool Encrypt { get; set; }
        public bool TrustServerCertificate { get; set; }
        public AuthenticationMethod AuthenticationMethod { get; set; }

        public ConnectionProperties()
        {
        }

        public ConnectionProperties(IConnectionProperties other)
        {
            ServerName = other.ServerName;
            DatabaseName = other.DatabaseName;
            UserName = other.UserName;
            Password = other.Password;
            IntegratedSecurity = other.IntegratedSecurity;
            ApplicationName = other.ApplicationName;
            ServerType = other.ServerType;
            ServerVersion = other.ServerVersion;
            Encrypt = other.Encrypt;
            TrustServerCertificate = other.TrustServerCertificate;
            AuthenticationMethod = other.AuthenticationMethod;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ConnectionProperties;
            return other != null
                   && ServerName == other.ServerName && DatabaseName == other.DatabaseName
                   && UserName == other.UserName && Password == other.Password
                   && IntegratedSecurity == other.IntegratedSecurity && ApplicationName == other.ApplicationName
                   && ServerType == other.ServerType && Equals(ServerVersion, other.ServerVersion)
                   && Encrypt == other.Encrypt && TrustServerCertificate == other.TrustServerCertificate
                   && AuthenticationMethod == other.AuthenticationMethod;
        }

        public override int GetHashCode()
        {
            return (ServerName ?? string.Empty).GetHashCode() ^ (DatabaseName ?? string.Empty).GetHashCode();
        }
    }
}
