/*
 * A configuration that hands a writer its ILanguageWriterDelegate callback target.
 */
namespace Reflector.CodeModel
{
    public interface ILanguageWriterDelegateConfiguration
    {
        ILanguageWriterDelegate WriterDelegate
        {
            get;
        }
    }
}
