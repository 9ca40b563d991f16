/*
 * Maps object names to system object ids and ids back to names; TryGetObjectName reports through
 * its bool whether a name was found.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    public interface IObjectLookup
    {
        bool ContainsName(string refName);
        int GetSystemObjectId(string refName);
        string GetObjectName(int id);
        bool TryGetObjectName(int id, out string name);
    }
}
