/*
 * Gives the preferred path for a database object, with the extension passed in including its dot.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
    public interface IIdealPathChooser
    {
        string GetIdealPath(IDatabaseObject dbObject, string dotExtension);
    }
}
