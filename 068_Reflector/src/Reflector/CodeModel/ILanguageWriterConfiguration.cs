/*
 * Writer settings: visibility options plus a lookup of named string values.
 */
namespace Reflector.CodeModel
{
    public interface ILanguageWriterConfiguration
    {
        IVisibilityConfiguration Visibility
        {
            get;
        }
        string this[string name]
        {
            get;
        }
    }
}
