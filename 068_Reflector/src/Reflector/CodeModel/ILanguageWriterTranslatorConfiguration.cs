/*
 * A configuration that accepts an ITranslator through a setter-only method.
 */
namespace Reflector.CodeModel
{
    public interface ILanguageWriterTranslatorConfiguration
    {
        void SetTranslator(ITranslator value);
    }
}
