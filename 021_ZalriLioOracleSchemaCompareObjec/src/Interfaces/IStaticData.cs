namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    /// <summary>
    /// A table's static data taken as a schema object of its own (ObjectType.StaticData).
    /// </summary>
    public interface IStaticData : ISchemaObject
    {
    }
}
