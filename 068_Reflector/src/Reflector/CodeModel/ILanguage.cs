/*
 * An output language with a display name, a file extension and a Translate flag. It also acts as a
 * factory that builds a writer from a formatter and a configuration.
 */
namespace Reflector.CodeModel
{
    public interface ILanguage
    {
        ILanguageWriter GetWriter(IFormatter formatter, ILanguageWriterConfiguration configuration);
        string Name
        {
            get;
        }
        string FileExtension
        {
            get;
        }
        bool Translate
        {
            get;
        }
    }
}
