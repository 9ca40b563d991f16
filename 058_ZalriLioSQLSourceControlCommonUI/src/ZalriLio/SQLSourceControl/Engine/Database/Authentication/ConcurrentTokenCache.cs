using System;
using System.Collections.Concurrent;
using Microsoft.Data.SqlClient;

namespace ZalriLio.SQLSourceControl.Engine.Database.Authentication
{
    /// <summary>
    /// The Active Directory tokens already acquired, by authority, resource and user, shared by
    /// every connection's thread (written from the caller).
    /// </summary>
    public sealed class ConcurrentTokenCache
    {
        readonly ConcurrentDictionary<string, SqlAuthenticationToken> m_Tokens = new ConcurrentDictionary<string, SqlAuthenticationToken>();

        public bool TryGet(string key, out SqlAuthenticationToken token) =>
            m_Tokens.TryGetValue(key, out token) && token.ExpiresOn > DateTimeOffset.UtcNow;

        public void Set(string key, SqlAuthenticationToken token) => m_Tokens[key] = token;
    }
}
