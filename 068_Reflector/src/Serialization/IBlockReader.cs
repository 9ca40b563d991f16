/*
 * Disposable reader whose Read method takes a Block.
 */
namespace Serialization
{
    using System;

    internal interface IBlockReader : IDisposable
    {
        void Read(Block block);
    }
}
