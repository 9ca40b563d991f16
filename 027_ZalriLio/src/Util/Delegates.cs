/*
 * Map takes a value and returns a value of the same type.
 */
namespace ZalriLio.Util
{
    public delegate T Map<T>( T value );
}
