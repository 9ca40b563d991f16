/*
 * Layout choices for script files in folders, from Legacy or None to by schema, by object type, or
 * schema then object type.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
    public enum DefaultFileStructure
    {
        Legacy,
        None,
        BySchema,
        ByObjectType,
        BySchemaThenObjectType
    }
}
