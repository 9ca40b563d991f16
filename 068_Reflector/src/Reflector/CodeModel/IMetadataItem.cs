/*
 * Exposes the read-only int metadata token of an item.
 */
namespace Reflector.CodeModel
{
    public interface IMetadataItem
    {
        int Token
        {
            get;
        }
    }
}
