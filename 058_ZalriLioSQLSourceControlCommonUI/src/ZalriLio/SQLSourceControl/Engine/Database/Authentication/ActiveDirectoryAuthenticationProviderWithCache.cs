using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.Engine.Database.Authentication
{
    /// <summary>
    /// Wraps the driver's Active Directory provider so that a token is asked for once per user
    /// and reused by later connections until it expires (written from the caller).
    /// </summary>
    public sealed class ActiveDirectoryAuthenticationProviderWithCache : SqlAuthenticationProvider
    {
        readonly SqlAuthenticationProvider m_Provider;
        readonly ConcurrentTokenCache m_Cache;
        readonly ILogger m_Logger;

        public ActiveDirectoryAuthenticationProviderWithCache(SqlAuthenticationProvider provider, ConcurrentTokenCache cache, ILogger logger)
        {
            m_Provider = provider;
            m_Cache = cache;
            m_Logger = logger;
        }

        public override bool IsSupported(SqlAuthenticationMethod authenticationMethod) => m_Provider.IsSupported(authenticationMethod);

        public override async Task<SqlAuthenticationToken> AcquireTokenAsync(SqlAuthenticationParameters parameters)
        {
            var key = parameters.Authority + "|" + parameters.Resource + "|" + parameters.UserId;
            if (m_Cache.TryGet(key, out var token))
                return token;
            m_Logger.Debug("Acquiring an access token for {0}", parameters.UserId);
            token = await m_Provider.AcquireTokenAsync(parameters).ConfigureAwait(false);
            m_Cache.Set(key, token);
            return token;
        }
    }
}
