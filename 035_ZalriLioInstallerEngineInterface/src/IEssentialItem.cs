/*
 * A named requirement that reports whether it is missing, with an error message.
 */
namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IEssentialItem
    {
        bool IsMissing();
        string ErrorMessage { get; }
        string Name { get; }
    }
}
