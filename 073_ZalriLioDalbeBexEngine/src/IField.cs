using System.Collections.Generic;
using System.Data.SqlTypes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A column of a table or view (or of a table-valued function's result), as the comparison and
    /// the script generation read it; <see cref="Field"/> is the column the model holds.
    /// </summary>
    public interface IField : IDatabaseObject, Deployment.SyncScriptGeneration.ICanExistenceCheck
    {
        SqlTypeInfo SqlTypeInfo { get; }
        ScriptSource ScriptSourceForFullTextColumn { get; set; }
        bool IsFullTextFromInlineCreate { get; set; }
        ScriptSource ScriptSourceForDefault { get; set; }
        ScriptSource ScriptSourceForRule { get; set; }
        int Ordinal { get; set; }
        Field Clone();
        int ColumnID { get; }
        string Owner { get; }
        bool IsIncludedInFullTextIndex { get; set; }
        string FullTextTypeColumn { get; set; }
        int FullTextLanguage { get; set; }
        Table Table { get; set; }
        View View { get; set; }
        ViewTableSuperClass TableOrView { get; set; }
        Function Function { get; set; }
        GeneratedAlwaysType GeneratedAlwaysType { get; set; }
        bool Hidden { get; set; }
        int Scale { get; }
        string DefaultText { get; set; }
        int Precision { get; }
        bool AllowNulls { get; set; }
        SqlDecimal IdentitySeed { get; }
        SqlDecimal IdentityCurrent { get; }
        long IdentityIncrement { get; }
        Default Default { get; set; }
        string DRIDefault { get; set; }
        int DRIDefaultID { get; set; }
        RelationalIndex FilestreamUniqueIndex { get; set; }
        bool Sparse { get; set; }
        string ComputedText { get; set; }
        bool RowGUIDCol { get; set; }
        string Collation { get; set; }
        Rule Rule { get; set; }
        bool Filestream { get; set; }
        SqlType SqlType { get; set; }
        bool Identity { get; set; }
        bool Computed { get; set; }
        string[] DependentFields { get; set; }
        bool NotForReplication { get; set; }
        int DefinedSize { get; set; }
        bool Persisted { get; set; }
        string QualifiedName { get; }
        string PseudoNameOrQualifiedName { get; }
        string Name { get; set; }
        string TypeSchemaName { get; set; }
        string TypeName { get; set; }
        string FullyQualifiedTypeName { get; }
        bool XmlDocument { get; set; }
        bool ColumnSet { get; set; }
        XmlSchemaCollection XmlSchemaCollection { get; set; }
        string DataMaskingFunction { get; set; }
        bool Equals(IField targetField, ComparisonContext context, bool ignoreDriDefault = false);
        IEnumerable<EqualityDifference> CompareWith(IField targetField, ComparisonContext context, bool ignoreDriDefault = false);
        string GetSQL(Options options, bool includeFullDefinition, IFeatureChecker targetFeatures, bool? targetAllowsNulls = null);
        string GetDataTypeSql(Options options);
        string FullyQualifiedName { get; }
        Database Database { get; }
        ObjectType ObjectType { get; }
        bool NullabilityExplicitlySet { get; set; }
        bool DRIDefaultIsSystemNamed { get; set; }
        GraphType GraphType { get; set; }
    }
}
