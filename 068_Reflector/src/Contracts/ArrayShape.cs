/*
 * Tells single-dimension vectors (0) apart from multidimensional arrays (1).
 */
namespace Contracts
{
    internal enum ArrayShape
    {
        Vector,
        Multidimensional
    }
}
