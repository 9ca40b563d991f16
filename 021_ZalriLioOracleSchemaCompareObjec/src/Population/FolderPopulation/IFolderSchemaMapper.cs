/*
 * Remaps schema names read from files and object text, with a settable current default schema.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    public interface IFolderSchemaMapper
    {
        string CurrentDefaultSchema { get; set; }
        string GetRemappedSchema(string schemaFromFile);
        string GetRemappedObjectText(string text);
    }
}
