/*
 * Resolves schemas, object ids and allocation units, and exposes the index provider.
 */
namespace ZalriLio.BackupReader.MTFReader
{
    internal interface ISchemaProvider
    {
        HobtSchema GetHobtSchema(AllocUnitID auID);
        
        TableSchema GetTableSchema(uint objectID);

        uint GetObjectID(string schema, string name);

        AllocUnitID GetAllocUnitID(uint objectID);
           
		IndexProviderBase IndexProvider { get; }
	}
}
