/*
 * Reader modes with the values 0, 1, 2 and 4; no member has the value 3.
 */
namespace Serialization
{
    internal enum ReaderMode
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Four = 4
    }
}
