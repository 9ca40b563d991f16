/*
 * Models one table column in a data-generation project: it wraps the schema field (IField), keeps
 * copies of its key, null and size details, and holds the generator chosen for the column.
 * AssignGenerator asks the GeneratorManager for a generator and sets SDGFieldType to Generated,
 * NoGeneratorFound or Default; it also seeds a newly assigned seedable generator from the table
 * and field indexes. The foreign key members walk the owning table's foreign keys and match them
 * by ColumnID. Serialize and Deserialize persist the flags, the SQL type and, for generated
 * columns only, the GeneratorDetails. Deserialize does not restore Field, SDGTable,
 * GeneratorManager or Generator, so members that read these need them set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SDGField : IZalriLioSerializable
    {
        /// <summary>
        /// Can be null on a deserialized field, so DisplayName, IsComputed, IsColumnSet and
        /// IsIdentity test for null before reading it.
        /// </summary>
        private IField m_Field;
        /// <summary>
        /// Cache for ForeignKeyReferencedFQFieldName. It is filled on the first read, and nothing
        /// in this class resets it.
        /// </summary>
        private string m_ForeignKeyName;

        #region Constructors

        /// <summary>
        /// Leaves every property at its default, and Deserialize then fills in the persisted ones.
        /// </summary>
        public SDGField()
        {
        }

        /// <summary>
        /// SDGTable and GeneratorManager are assigned before AssignGenerator runs because it reads
        /// both. When a generator is assigned, it also overwrites the sdgFieldType passed in.
        /// </summary>
        internal SDGField(int fieldIndex, SDGTable sdgTable, GeneratorManager generatorManager, bool primaryKey, bool foreignKey, bool unique, bool allowNulls, SDGFieldType sdgFieldType, IField field, GeneratorDetails generatorDetails)
        {
            FieldIndex = fieldIndex;
            SDGTable = sdgTable;
            GeneratorManager = generatorManager;
            PrimaryKey = primaryKey;
            ForeignKey = foreignKey;
            Unique = unique;
            AllowsNulls = allowNulls;
            SDGFieldType = sdgFieldType;
            Field = field;
            Name = field.Name;
            BaseSqlType = FieldUtils.GetBaseSqlType(field);

            // With no details, no generator is created and the passed sdgFieldType is kept as it
            // is.
            if (generatorDetails != null)
                AssignGenerator(generatorDetails);
        }

        #endregion

        #region Internal CLR generation helpers

        internal FastParseInvoker FastParseInvoker { get; set; }

        internal Type ClrType { get; set; }

        internal MethodInfo ClrParseMethodInfo { get; set; }

        #endregion

        public SDGMessages SDGMessages { get; private set; } = new SDGMessages();

        internal int FieldIndex { get; set; }

        public bool OldObject { get; internal set; }

        public string Name { get; internal set; }

        /// <summary>
        /// SQL Graph pseudo-columns show their pseudo or qualified name; every other column shows
        /// its plain Name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (m_Field == null || m_Field.GraphType == GraphType.None)
                    return Name;

                return m_Field.PseudoNameOrQualifiedName;
            }
        }

        public bool PrimaryKey { get; internal set; }
        public bool ForeignKey { get; internal set; }

        /// <summary>
        /// Skips self-referencing keys and returns the name of the last remaining foreign key that
        /// contains this column. It returns an empty string when ForeignKey is false or when no key
        /// matches.
        /// </summary>
        public string ForeignKeyName
        {
            get
            {
                string sName = "";

                if (ForeignKey)
                {
                    foreach (ForeignKey foreignKey in SDGTable.Table.ForeignKeys)
                    {
                        // Self-referencing FK's can't pick a new value until after they are inserted.
                        if (ForeignKeyUtils.IsSelfReferencingKey(SDGTable.Table, foreignKey))
                            continue;

                        if (foreignKey.Fields.Any(fkField => Field.ColumnID == fkField.ColumnID))
                        {
                            sName = foreignKey.Name;
                        }
                    }
                }

                return sName;
            }
        }

        /// <summary>
        /// Computed once from _ForeignKeyName and cached in m_ForeignKeyName.
        /// </summary>
        public string ForeignKeyReferencedFQFieldName
        {
            get { return m_ForeignKeyName ?? (m_ForeignKeyName = _ForeignKeyName); }
        }

        public bool AllowsNulls { get; internal set; }
        public SDGUniqueConstraints SDGUniqueConstraints { get; internal set; }
        public bool Unique { get; internal set; }
        public SqlType BaseSqlType { get; internal set; }
        public int Precision { get; internal set; }
        public int Scale { get; internal set; }
        public int DefinedSize { get; internal set; }

        /// <summary>
        /// Setting a non-null field also copies its Precision, Scale and DefinedSize. Setting null
        /// leaves the earlier copies in place.
        /// </summary>
        internal IField Field
        {
            get { return m_Field; }
            set
            {
                m_Field = value;
                if (m_Field != null)
                {
                    Precision = m_Field.Precision;
                    Scale = m_Field.Scale;
                    DefinedSize = m_Field.DefinedSize;
                }
            }
        }

        public SDGFieldType SDGFieldType { get; private set; }
        public IGenerator Generator { get; private set; }

        public bool SchemaChanged { get; internal set; }

        public string TypeName
        {
            get { return m_Field.TypeName; }
        }

        public bool IsComputed
        {
            get { return m_Field?.Computed ?? false; }
        }

        public bool IsColumnSet
        {
            get { return m_Field?.ColumnSet ?? false;  }
        }

        public bool IsIdentity
        {
            get { return m_Field?.Identity ?? false;  }
        }

        public GeneratorDetails GeneratorDetails { get; internal set; }

        internal GeneratorManager GeneratorManager { get; set; }

        public SDGTable SDGTable { get; internal set; }

        /// <summary>
        /// True for a column typed as ForeignKey, and also for any column whose generator
        /// implements the FK-style interface.
        /// </summary>
        public bool IsInternalFKGenerator
        {
            get
            {
                return (SDGFieldType == SDGFieldType.ForeignKey || Generator is IGeneratorFKStyle);
            }
        }

        public Exception GenerationException { get; internal set; }

        public ForeignKeyProperty ForeignKeyProperty
        {
            get
            {
                // Returns the first foreign key property of the table whose field names include
                // this Name, or null if none does. The names are compared with ordinal string
                // equality.
                return SDGTable.ForeignKeyProperties.FirstOrDefault(foreignKeyProperty => foreignKeyProperty.Fields.Any(@field => @field == Name));
            }
        }

        public string FullyQualifiedName
        {
            // For example, a table name of [dbo].[Orders] and a DisplayName of CustomerID give
            // [dbo].[Orders].[CustomerID].
            get { return string.Format("{0}.[{1}]", SDGTable.FullyQualifiedName, DisplayName); }
        }

        public int ColumnID
        {
            get { return Field.ColumnID; }
        }

        /// <summary>
        /// For each non-self-referencing foreign key that contains this column, appends
        /// "ReferencedTable(ReferencedField)" for the column it points to. Matches from several
        /// keys are joined with no separator.
        /// </summary>
        internal string _ForeignKeyName
        {
            get
            {
                string sName = "";

                if (ForeignKey)
                {
                    foreach (ForeignKey foreignKey in SDGTable.Table.ForeignKeys)
                    {
                        // Self-referencing FK's can't pick a new value until after they are inserted.
                        if (ForeignKeyUtils.IsSelfReferencingKey(SDGTable.Table, foreignKey))
                            continue;

                        // Position of the current column in the key's field list, used to pick the
                        // paired entry in ReferencedFields. For example, in a key (A, B) that
                        // references (X, Y), matching B at index 1 yields Y.
                        var nField = 0;
                        foreach (IField keyField in foreignKey.Fields)
                        {
                            if (Field.ColumnID == keyField.ColumnID)
                            {
                                sName += string.Format("{0}({1})", foreignKey.ReferencedFields[nField].Table.FullyQualifiedName, foreignKey.ReferencedFields[nField].FullyQualifiedName);

                                break;
                            }
                            nField++;
                        }
                    }
                }

                return sName;
            }
        }

        public string TypeDescription
        {
            get
            {
                if (Field != null)
                    return FieldUtils.GetDescriptionForType(Field, Field.SqlType);
                return string.Empty;
            }
        }

        public override string ToString()
        {
            return FullyQualifiedName;
        }

        public void AssignGenerator(GeneratorDetails generatorDetails)
        {
            AssignGenerator(generatorDetails, true);
        }

        /// <summary>
        /// Replaces any existing generator. When updateSeed is true, a seedable generator whose
        /// seed is still 0 gets a seed derived from its position.
        /// </summary>
        public void AssignGenerator(GeneratorDetails generatorDetails, bool updateSeed)
        {
            // Unassign generator if no generatorDetails
            if (generatorDetails == null)
            {
                Generator = null;
                GeneratorDetails = null;

                // No valid generator found... Is this a default type or no generator found?
                SDGFieldType = SDGFieldType.NoGeneratorFound;

                // Default fields: identity, non-FK
                if (Field != null && ((Field.Identity && !ForeignKey) ||
                    FieldUtils.GetBaseSqlType(Field) == SqlType.Timestamp ||
                    Field.Computed ||
                    Field.ColumnSet ||
                    Field.GeneratedAlwaysType != GeneratedAlwaysType.NotApplicable ||
                    Field.GraphType != GraphType.None)) // if SQL Graph pseudo field, cannot generate, but it is expected to be empty
                {
                    SDGFieldType = SDGFieldType.Default;
                }
            }
            else
            {
                // Both parameter objects are built from this field and its table, so SDGTable and
                // its SDGProject must be set.
                var parameters = new GeneratorParameters(this);
                SDGParameters sdgParameters = new SDGParameters(SDGTable.SDGProject, SDGTable, this);

                Generator = GeneratorManager.CreateGenerator(generatorDetails, parameters, sdgParameters);


                // A null result from CreateGenerator also clears the details, so the field does
                // not keep stale settings.
                if (Generator == null)
                {
                    GeneratorDetails = null;
                    SDGFieldType = SDGFieldType.NoGeneratorFound;
                }
                else
                {
                    GeneratorDetails = generatorDetails;
                    SDGFieldType = SDGFieldType.Generated;

                    // This is a bit of hack to make sure 'new' seedable generators are seeded correctly.  Attempting to make sure they are being seeded when they are created
                    // has proved to be surprisingly difficult to do, causing breakages.  This keeps SeedableGenerators seeded when newly assigned to a field, while
                    //I believe removing the need for the messy edge cases in ForceSeededGenerator.

                    if (updateSeed)
                    {
                        var seedableGenerator = Generator as ISeedableGenerator;
                        // Only a seed of 0 is replaced, which keeps a seed that was already set.
                        // For example, table index 3 and field index 5 give 3 * 1024 + 5 = 3077.
                        // Seeds stay distinct per field while field indexes stay below 1024.
                        if (seedableGenerator != null && seedableGenerator.Seed == 0)
                        {
                            //overridden when project.GenerateData is called anyway.
                            seedableGenerator.Seed = (SDGTable.TableIndex * 1024) + FieldIndex;
                        }
                    }
                }
            }
        }

        public IList<GeneratorDetails> GetGeneratorList()
        {
            return GeneratorManager.GetGeneratorList(SDGTable.SDGProject, SDGTable, this);
        }

        public IList<GeneratorDetails> GetBoundGeneratorList()
        {
            return GeneratorManager.GetBoundGeneratorList(SDGTable.SDGProject, SDGTable, this);
        }

        #region IZalriLioSerializable Members

        public int Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Registers the type names that the formatter uses when reading and writing the
        /// GeneratorDetails object.
        /// </summary>
        private static void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("Dictionary<string, string>", typeof(Dictionary<string, string>));
            formatter.AddType("GeneratorDetails", typeof(GeneratorDetails));
        }

        /// <summary>
        /// Only version 1 is read; any other version returns false and leaves the properties
        /// unchanged. The enums are stored by name, so Enum.Parse throws if a stored name no longer
        /// exists. Only GeneratorDetails is read back, and Generator stays null until a generator
        /// is assigned.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            var bReturn = false;
            AddTypes(formatter);
            if (nVersionId == 1)
            {
                Name = formatter.ReadString("Name");
                SDGFieldType = (SDGFieldType)Enum.Parse(typeof(SDGFieldType), formatter.ReadString("FieldType"));
                PrimaryKey = formatter.ReadBool("PrimaryKey");
                ForeignKey = formatter.ReadBool("ForeignKey");
                Unique = formatter.ReadBool("Unique");
                AllowsNulls = formatter.ReadBool("AllowsNulls");
                BaseSqlType = (SqlType)Enum.Parse(typeof(SqlType), formatter.ReadString("SqlType"));
                Precision = formatter.ReadInt("Precision");
                Scale = formatter.ReadInt("Scale");
                DefinedSize = formatter.ReadInt("DefinedSize");

                if (SDGFieldType == SDGFieldType.Generated)
                {
                    GeneratorDetails = (GeneratorDetails)formatter.ReadObject("Generator");
                }
                else
                {
                    Generator = null;
                }

                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// Writes the same keys that Deserialize reads. The enums are written as names, so renaming
        /// an enum member stops older files from loading. The Generator entry is written only for
        /// generated columns, and GeneratorDetails must be non-null in that case.
        /// </summary>
        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write("Name", Name);
            formatter.Write("FieldType", SDGFieldType.ToString());
            formatter.Write("PrimaryKey", PrimaryKey);
            formatter.Write("ForeignKey", ForeignKey);
            formatter.Write("Unique", Unique);
            formatter.Write("AllowsNulls", AllowsNulls);
            formatter.Write("SqlType", BaseSqlType.ToString());
            formatter.Write("Precision", Precision);
            formatter.Write("Scale", Scale);
            formatter.Write("DefinedSize", DefinedSize);

            if (SDGFieldType == SDGFieldType.Generated)
            {
                formatter.Write("Generator", GeneratorDetails.GetType(), GeneratorDetails, GeneratorDetails.Version);
            }
        }

        #endregion
    }
}
