/*
 * Handler signature for the formatter's Resolver event, taking ResolutionEventHandlerArgs.
 */
using ZalriLio.Shared.Utils.IO.Serialization;

namespace ZalriLio.Legacy.Serialization
{
    public delegate void ResolutionEventHandler(object sender, ResolutionEventHandlerArgs eventArgs);
}
