using System;

namespace ZalriLio.Ipc.Rpc
{
    /// <summary>
    /// Marks an operation that, over the IPC transport, fails at once when the other side is not
    /// reachable instead of waiting for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RpcFailFastAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks an operation that, over the IPC transport, is sent without waiting for its answer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RpcAsynchronousAttribute : Attribute
    {
    }
}
