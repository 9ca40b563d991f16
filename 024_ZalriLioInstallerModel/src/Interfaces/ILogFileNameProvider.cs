/*
 * Holds the log file name, which can be read and replaced.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface ILogFileNameProvider
    {
        string LogFileName { get; set; }
    }
}
