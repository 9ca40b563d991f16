/*
 * Single flag telling whether an item is still loading.
 */
namespace Reflector.BamlDecompiler.Model
{
    interface IAsyncLoad
    {
        bool IsLoading { get; }
    }
}
