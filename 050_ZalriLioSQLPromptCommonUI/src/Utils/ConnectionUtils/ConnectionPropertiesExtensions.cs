/*
 * Converts connection settings between the SharedSSMS IConnectionProperties shape and the metadata
 * engine's ConnectionProperties, copying server, database, user name, password, integrated
 * security, encryption and authentication method field by field in both directions.
 */
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SharedSSMS;
using ZalriLio.SharedSSMS.Interface;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.ConnectionUtils
{
    public static class ConnectionPropertiesExtensions
    {
        public static global::ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties ToSqlPromptConnectionProperties(
            this IConnectionProperties connectionProperties)
        {
            // The constructor takes these values by position, so this order must follow its
            // parameter order; swapping two string or two bool arguments would still compile and
            // mix up fields.
            return new global::ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties(
                connectionProperties.ServerName,
                connectionProperties.DatabaseName,
                connectionProperties.UserName,
                connectionProperties.Password,
                connectionProperties.IntegratedSecurity,
                connectionProperties.Encrypt,
                connectionProperties.AuthenticationMethod);
        }

        public static IConnectionProperties ToSharedSSMSConnectionProperties(
            this global::ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties connectionProperties)
        {
            // Member names differ between the two types, such as Database versus DatabaseName and
            // Server versus ServerName.
            return new SharedSSMS.ConnectionProperties
            {
                DatabaseName = connectionProperties.Database,
                IntegratedSecurity = connectionProperties.UseIntegratedSecurity,
                UserName = connectionProperties.Username,
                Password = connectionProperties.Password,
                ServerName = connectionProperties.Server,
                Encrypt = connectionProperties.Encrypt,
                AuthenticationMethod = connectionProperties.AuthenticationMethod
            };
        }
    }
}
