/*
 * Exposes a single read-only integer percent-complete value.
 */
namespace Reflector.Application
{
    interface IPercentComplete
    {
        int PercentComplete { get; }
    }
}
