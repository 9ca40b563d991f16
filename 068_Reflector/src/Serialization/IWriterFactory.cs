/*
 * Creates an IBlockWriter for an output target and a name.
 */
namespace Serialization
{
    internal interface IWriterFactory
    {
        IBlockWriter CreateWriter(ns42.OutputTarget target, string name);
    }
}
