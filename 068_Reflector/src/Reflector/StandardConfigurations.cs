/*
 * Configuration name constant for the disassembler settings.
 */
namespace Reflector
{
    public static class StandardConfigurations
    {
        public const string Disassembler = "Disassembler";
    }
}
