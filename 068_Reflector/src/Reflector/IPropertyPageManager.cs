/*
 * Exposes the collection of options pages.
 */
namespace Reflector
{
    public interface IPropertyPageManager
    {
        IPropertyPageCollection OptionsPages { get; }
    }
}
