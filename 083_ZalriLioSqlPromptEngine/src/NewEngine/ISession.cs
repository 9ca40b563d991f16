/*
 * Exposes a session's script provider as a general service provider.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.NewEngine
{
    public interface ISession
    {
        IServiceProvider ScriptProvider { get; }
    }
}
