/*
 * Describes a scalar data type candidate, drawing its defaults and comparability from the shared
 * name tables.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    public class ScalarDataTypeCandidate : DataTypeCandidateBase, IScalarDataType
    {
        public ScalarDataTypeCandidate(string name, ISchemaCandidate owner) : base(name, owner)
        {
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.DataType;
        public string ParameterDefault => DataTypeDefaults.GetDefault(Name);
        public string InsertDefault => DataTypeDefaults.GetInsertDefault(Name);
        public bool IsComparable => ComparableTypeUtils.IsTypeComparable(Name);
        /// <summary>
        /// Only these seven exact lowercase names take a size argument; the comparison is
        /// case-sensitive.
        /// </summary>
        public bool Parametrizable => Name.Equals("nvarchar") || Name.Equals("varchar") || Name.Equals("varbinary") || Name.Equals("binary") || Name.Equals("char") || Name.Equals("nchar") || Name.Equals("character");
    }
}
