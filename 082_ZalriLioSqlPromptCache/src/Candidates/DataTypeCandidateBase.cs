/*
 * Provides the shared base for data type candidates. The type name is fixed at construction from
 * the candidate name, the owner is always null, and every instance shows the built-in data type
 * icon. When completion text is requested, a name found in the hard-coded list of built-in SQL
 * Server type names is recased by the layout option for built-in data types. Any other name is
 * returned as its stored completion text. Subclasses decide only whether the type is scalar or
 * table-valued.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Engine;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    public abstract class DataTypeCandidateBase : CandidateBase, IDataType
    {
        private readonly string m_TypeName;
        private string m_Description;

	    protected DataTypeCandidateBase(string name)
            : base(name)
        {
            // The same string feeds both the candidate name and TypeName, so the two stay equal
            // for the life of the object.
            m_TypeName = name;
        }

        
        public string TypeName
        {
            get { return m_TypeName; }
        }

        public IDbObject Owner
        {
            get { return null; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public override Image GetImage()
        {
            return Metadata.Icons.BuiltInDataTypeNormal;
        }

        public override string GetCompletionText(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node, IDatabaseCandidate defaultDatabase, string filter)
        {
            // User-defined types keep their stored casing. Only built-in names go through the
            // casing rule, which also receives the filter text being typed.
            if (!IsBuiltInDataType)
                return CompletionText;

            return LayoutOptions.ApplyAutoCasingBehaviour(CompletionText, layoutOptions.BuiltInDataTypeCasing, filter);
        }

        public bool IsBuiltInDataType
        {
            get
            {
                // The switch compares strings exactly and case-sensitively, so only lower-case
                // spellings match: "int" counts as built-in but "INT" does not.
                switch (Name)
                {
                    case "bigint":
                    case "binary":
                    case "bit":
                    case "char":
                    case "character":
                    case "cursor":
                    case "date":
                    case "datetime":
                    case "datetime2":
                    case "datetimeoffset":
                    case "decimal":
                    case "float":
                    case "hierarchyid":
                    case "image":
                    case "int":
                    case "integer":
                    case "money":
                    case "nchar":
                    case "ntext":
                    case "numeric":
                    case "nvarchar":
                    case "real":
                    case "smalldatetime":
                    case "smallint":
                    case "smallmoney":
                    case "sql_variant":
                    case "table":
                    case "text":
                    case "time":
                    case "timestamp":
                    case "tinyint":
                    case "uniqueidentifier":
                    case "varbinary":
                    case "varchar":
                    case "xml":
                        return true;
                    default:
                        return false;
                }
            }
        }

        public abstract bool IsScalar { get; }
        public abstract bool IsTableValued { get; }
    }
}
