/*
 * Immutable record identifying a schema object by schema, name and type.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.InvalidObjects;

public sealed record InvalidObject(string SchemaName, string ObjectName, string ObjectType);
