/*
 * A four-part version number made of integer major, minor, patch and build id.
 */
namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IVersionId
    {
        int Major { get; }
        int Minor { get; }
        int Patch { get; }
        int BuildId { get; }
    }
}
