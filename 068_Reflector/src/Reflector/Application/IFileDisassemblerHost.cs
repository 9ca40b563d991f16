/*
 * Receives a file disassembler's file, message and error output, and its progress.
 */
namespace Reflector.Application
{
    interface IFileDisassemblerHost
    {
        void WriteFile(string value);
        void WriteMessage(string value);
        void WriteError(string value);

        int Progress { get; set; }
    }
}
