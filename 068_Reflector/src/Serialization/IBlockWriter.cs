/*
 * Disposable writer that takes a Block and its data as an array of byte arrays.
 */
namespace Serialization
{
    using System;

    internal interface IBlockWriter : IDisposable
    {
        void Write(Block block, byte[][] data);
    }
}
