/*
 * Three access levels in ascending order: Private 0, Internal 1, Public 2.
 */
namespace Contracts
{
    internal enum AccessLevel
    {
        Private,
        Internal,
        Public
    }
}
