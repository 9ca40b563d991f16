/*
 * Gives scripters their context: object mapping, target database version, options and per-object
 * naming choices keyed by an fqn string.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters;

public interface IScriptInformation : IObjectMapper
{
    DatabaseVersion TargetDatabaseVersion { get; }
    bool UseSystemConstraintName(string fqn);
    bool UseGeneratedNameForIndex(string fqn);
    bool UseConstraintDefWithTableDef { get; }
    ZalriLio.Oracle.SchemaCompare.ObjectModel.Options Options { get; }
}
