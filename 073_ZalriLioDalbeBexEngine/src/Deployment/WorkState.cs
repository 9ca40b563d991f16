/*
 * Three work stages, numbered 0 to 2 in declaration order.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
    internal enum WorkState
    {
        Initialized,
        QueuesPopulated,
        ScriptsGenerated
    }
}
