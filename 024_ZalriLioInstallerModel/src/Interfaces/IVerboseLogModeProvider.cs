/*
 * Flag, readable and settable, for verbose logging.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IVerboseLogModeProvider
    {
        bool VerboseLog { get; set; }
    }
}
