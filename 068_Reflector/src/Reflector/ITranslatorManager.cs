/*
 * Creates a translator from documentation and optimization strings.
 */
namespace Reflector
{
    public interface ITranslatorManager
    {
        ITranslator CreateDisassembler(string documentation, string optimization);
    }
}
