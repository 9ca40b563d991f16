/*
 * Authenticates a server against hosted storage, reporting the result through the requestComplete
 * callback instead of a return value.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    public interface IHostedStorageTokenSource
    {
        void Authenticate(IServer server, S3Authentication request, EventHandler<HostedAuthorisationResponse> requestComplete);
    }
}
