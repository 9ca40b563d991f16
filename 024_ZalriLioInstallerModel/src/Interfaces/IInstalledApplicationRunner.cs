/*
 * Runs a file from an install location and returns a bool.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstalledApplicationRunner
    {
        bool RunInstalledApplication(string installLocation, string fileToBeExecuted);
    }
}
