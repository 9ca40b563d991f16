using System;
using System.Linq;
using System.Collections.Generic;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;
using ZalriLio.SQLDataGenerator.Engine.TableSources.SQL;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    using Options = ZalriLio.DalbeBex.Engine.Options;
    /// <summary>
    /// A table in the context of the SDG project.
    /// </summary>
    /// <remarks>
    /// This class is the parent class of the table node. We need this separate from
    /// the DalbeBex table as DalbeBex does not assign the sysobject IDs until
    /// a DalbeBex object is compared. This means that we cannot key off a DalbeBex
    /// table for things like column and table equality within the SQLDataGenerator.
    ///
    /// This class also holds the generator for a DalbeBex column if the table in
    /// question is local.
    /// </remarks>
    public class SDGTable : IZalriLioSerializable
    {
            private static readonly log4net.ILog s_Log =
                log4net.LogManager.GetLogger("SDGTable");

            #region Properties

            public SDGMessages SDGMessages { get; } = new SDGMessages();

            private SDGTableType m_SDGTableType;
            /// <summary>
            /// Identity insert is on by default for new tables. Version 1 files turn it off when
            /// they are loaded.
            /// </summary>
            private bool m_IdentityInsert = true;

            #endregion Properties

            #region Constructors

            /// <summary>
            /// Constructor used to serialize.
            /// </summary>
            public SDGTable()
            {
            }

            /// <summary>
            /// Constructor used to create a new SDG table from a DalbeBex table.
            /// This is called whenever a new database has been selected and we use
            /// this constructor that creates a list of SDGTable's from the DalbeBex
            /// table's when connecting to a new database.
            /// </summary>
            /// <param name="sdgProject">sdg project we are adding this new table to.</param>
            /// <param name="table">the sql compare table that we are effectively duplicating.</param>
            internal SDGTable(int tableIndex,
                              bool included,
                              SDGProject sdgProject,
                              GeneratorManager generatorManager,
                              SDGTableType tableType,
                              PopulationDetails populationDetails,
                              Table table,
                              ForeignKeyProperties foreignKeyProperties,
                              InvalidRowBehaviour invalidRowBehaviour)
            {
                TableIndex = tableIndex;
                Included = included;
                SDGProject = sdgProject;
                GeneratorManager = generatorManager;

                m_SDGTableType = tableType;
                PopulationDetails = populationDetails;

                Table = table;
                Name = table.Name;
                Schema = table.Owner;

                // Only system-versioned tables count as temporal here. Other temporal types leave
                // IsTemporal false.
                IsTemporal = table.TemporalType == ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums.TemporalType.TemporalTable;
                TemporalHistoryTable = table.HistoryTable;

                ForeignKeyProperties = foreignKeyProperties;

                InvalidRowBehaviour = invalidRowBehaviour;

                // This set of SDG fields is rebuilt when the source database changes
                SDGFields = new SDGFields();
            }

            /// <summary>
            /// Constructor used when creating a backup table.
            /// </summary>
            /// <param name="sdgProject">the current sdg project to add the backup table to.</param>
            /// <param name="tableType">type of the backup table.</param>
            /// <param name="name">name of the backup table, the units will be added to this.</param>
            /// <param name="schema">schema of the table, the units will be added to this.</param>
            internal SDGTable(SDGProject sdgProject, SDGTableType tableType, string name, string schema)
            {
                SDGProject = sdgProject;
                m_SDGTableType = tableType;
                Name = name;
                Schema = schema;

                // This set of SDG fields is rebuilt when the source database changes
                SDGFields = new SDGFields();
            }

            public override string ToString()
            {
                return FullyQualifiedName;
            }

            #endregion Constructors

            #region Public Properties

            /// <summary>
            /// Is this object one that has been serialized previously.
            /// </summary>
            public bool OldObject { get; internal set; }

            /// <summary>
            /// index into the serialized tables list
            /// </summary>
            internal int TableIndex { get; set; }

            /// <summary>
            /// The foreign key properties of this table
            /// </summary>
            public ForeignKeyProperties ForeignKeyProperties { get; private set; }

            /// <summary>
            /// Is the table supported
            /// </summary>
            public bool IsTableSupported => SDGTableType != SDGTableType.UnsupportTableTypeFileTable
                                            && SDGTableType != SDGTableType.Unsupported;

            /// <summary>
            /// SDGTableType - is the table unsupported, mapped, generated
            /// </summary>
            public SDGTableType SDGTableType
            {
                get
                {
                    // File tables are always unsupported, whatever type is stored or whatever the
                    // fields hold, so this check comes before everything else.
                    if (Table is FileTable)
                        return SDGTableType.UnsupportTableTypeFileTable;

                    // if any column does not have a generator then the column is unsupported
                    if (SDGFields.Any(sdgField => sdgField.SDGFieldType == SDGFieldType.NoGeneratorFound))
                        return SDGTableType.Unsupported;

                    // Unsupported is stored only as a placeholder. Once the file-table and
                    // missing-generator checks pass, it is replaced by Generated or Mapped
                    // depending on whether a data source is set, and that result is cached in the
                    // backing field.
                    if (m_SDGTableType == SDGTableType.Unsupported)
                        m_SDGTableType = TableDataSource == null ? SDGTableType.Generated : SDGTableType.Mapped;

                    return m_SDGTableType;
                }
                internal set => m_SDGTableType = value;
            }

            /// <summary>
            /// describes what to do when an invalid row is found
            /// </summary>
            public InvalidRowBehaviour InvalidRowBehaviour { get; set; }

            /// <summary>
            /// True if schema has changed.
            /// </summary>
            public bool SchemaChanged { get; internal set; }

            /// <summary>
            /// Details of how data is to be populated for this table. For example how many
            /// rows of data to generate and what data source to use
            /// </summary>
            public PopulationDetails PopulationDetails { get; internal set; }


            /// <summary>
            /// Is the table included or not.
            /// </summary>
            public bool Included { get; set; }

            /// <summary>
            /// Should new data be appended to the existing data in the table?
            /// </summary>
            public bool Append { get; set; }

            /// <summary>
            /// Schema of table.
            /// </summary>
            public string Schema { get; internal set; }

            /// <summary>
            /// Name of the table.
            /// </summary>
            public string Name { get; internal set; }

            /// <summary>
            /// Is the table a system-versioned temporal table?
            /// </summary>
            public bool IsTemporal { get; internal set; }

            /// <summary>
            /// Name of the history table for the temporal table.
            /// </summary>
            public string TemporalHistoryTable { get; internal set; }

            /// <summary>
            /// Gets or sets a value indicating whether identity column data should be inserted if data is available
            /// </summary>
            /// <value>
            /// true if identity column data should be inserted when available; otherwise, false.
            /// </value>
            public bool IdentityInsert
            {
                get => m_IdentityInsert;
                // The new value must be stored before the fields are remapped. MapField reads
                // IdentityInsert and DataGeneratorWillGenerateIdentityData, and both depend on it.
                set
                {
                    m_IdentityInsert = value;
                    // SDGFields can still be null here, because Deserialize sets this property
                    // before it reads the field list.
                    if (SDGFields != null)
                    {
                        foreach (var f in SDGFields.Where(f => f.IsIdentity))
                        {
                            // Identity fields are only rebound when the source exposes a schema.
                            // Otherwise they lose their generator, and the identity values come
                            // from the database.
                            if (TableDataSource?.TableSchema != null)
                            {
                                MapField(f);
                            }
                            else
                            {
                                f.AssignGenerator(null);
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// How does this table relate to identity data?
            /// </summary>
            public bool DataGeneratorWillGenerateIdentityData => m_IdentityInsert && IsTableDataSourceAssigned;


            private bool IsTableDataSourceAssigned => TableDataSource != null;

            /// <summary>
            /// Fully qualified name of the table or backup table eg. dbo.[MyTable]
            /// </summary>
            public string FullyQualifiedName => SQLUtils.MakeFullyFullyQualifiedName(Schema, Name);

            /// <summary>
            /// A DalbeBex table.
            /// </summary>
            public Table Table { get; internal set; }

            /// <summary>
            /// The list of fields (SDGFields) in the table.
            /// </summary>
            public SDGFields SDGFields { get; private set; }

            /// <summary>
            /// Sysobject ID so we can quickly locate a column in the identity manager bit set.
            /// </summary>
            internal int SysobjectID => Table.SysobjectID;

            /// <summary>
            /// The table data source being used as data. This value will be null if you
            /// are not using a table data source as the data.
            ///
            /// The table data source might be CSV data or it might be a SQL data source.
            /// </summary>
            public ITableDataSource TableDataSource { get; internal set; }

            #endregion Public Properties

            #region Internal Methods

            internal GeneratorManager GeneratorManager { get; set; }

            /// <summary>
            /// This can be used to generate the SQL Create script for
            /// this table.
            /// </summary>
            /// <returns>A SQL string that can be used to create this table</returns>
            public string SQLCreationScript()
            {
                // The default SET options are used for this script.
                var options = new SqlSetOptions();

                return Table.ScriptObject(options, Options.Default).ToString();
            }

            #endregion

            #region Public properties required by SDGTable

            public SDGProject SDGProject { get; internal set; }

            public PreviewTable PreviewTable { get; internal set; }

            #endregion

            /// <summary>
            /// Gets a list of all messages for this table and all its columns
            /// </summary>
            public SDGMessages SDGAllMessages
            {
                get
                {
                    var allMessages = new SDGMessages();
                    allMessages.AddSDGMessages(SDGMessages);
                    foreach (var column in SDGFields)
                    {
                        var columnMessages = column.SDGMessages;
                        allMessages.AddSDGMessages(columnMessages);
                    }
                    return allMessages;
                }
            }

            public void MapTable(ITableDataSource tableDataSource)
            {
                // The type is set before the source is assigned, and the preview is cleared
                // because it reflects the previous source.
                m_SDGTableType = SDGTableType.Mapped;
                TableDataSource = tableDataSource;
                PreviewTable = null;

                if (TableDataSource?.TableSchema != null)
                    foreach (var sdgField in SDGFields) MapField(sdgField);

                // With no source, identity fields have nothing to pass through, so their
                // generators are cleared.
                if (TableDataSource == null)
                    foreach (var f in SDGFields.Where(f => f.IsIdentity))
                        f.AssignGenerator(null);

                // Population details are refreshed last, after the fields reflect the new source.
                PopulationDetails.Populate();
            }

            /// <summary>
            /// Assigns a DataPassthrough generator to a field, if it exists on the datasource.
            /// </summary>
            private void MapField(SDGField sdgField)
            {
                // Fields are only remapped when they have no usable generator yet, or when they
                // are identity fields whose values will come from the data source. Fields with a
                // user-chosen generator keep it.
                if (sdgField.SDGFieldType == SDGFieldType.UnAssigned || SDGFieldType.NoGeneratorFound == sdgField.SDGFieldType || (sdgField.IsIdentity && DataGeneratorWillGenerateIdentityData))
                {
                    var generatorParameters = new GeneratorParameters(sdgField);
                    var tableSchema = TableDataSource.TableSchema;

                    var generatorDetails =  GeneratorManager.GetDefaultBoundGenerator(generatorParameters, SDGProject, this, sdgField);

                    if (generatorDetails != null)
                    {
                        sdgField.AssignGenerator(generatorDetails);

                        if (sdgField.Generator is IDataBoundGenerator boundGenerator)
                        {
                            try
                            {
                                // A true result from SetTableSchema makes the field fall back to
                                // the default generator instead of staying bound to the source.
                                if (boundGenerator.SetTableSchema(tableSchema))
                                {
                                    sdgField.AssignGenerator(GeneratorManager.GetDefaultGenerator(generatorParameters));
                                }
                            }
                            catch (Exception ex)
                            {
                                // Reset the mapping
                                s_Log.Warn("Error mapping DataPassthrough generator", ex);
                                // If binding to the source schema throws, the field is given the
                                // default generator, so a bad mapping never leaves it
                                // half-assigned.
                                sdgField.AssignGenerator(GeneratorManager.GetDefaultGenerator(generatorParameters));
                            }
                        }
                    }
                    else
                    if (sdgField.Generator is IDataBoundGenerator)
                    {
                        sdgField.AssignGenerator(GeneratorManager.GetDefaultGenerator(generatorParameters));
                    }
                }

                // This runs after every branch above, so an identity field never keeps a generator
                // while identity insert is off, even one assigned a moment ago.
                if (sdgField.IsIdentity && !IdentityInsert)
                    // The field cannot be mapped if it is an identity field and identity insert is disabled
                    sdgField.AssignGenerator(null);
            }

            public void UnMapTable()
            {
                m_SDGTableType = SDGTableType.Generated;
                TableDataSource = null;
                PreviewTable = null;

                foreach (var sdgField in SDGFields)
                {
                    // Only generators bound to the removed source are replaced. Generators the
                    // user picked are kept.
                    if (sdgField.Generator is IDataBoundGenerator)
                    {
                        var generatorParameters = new GeneratorParameters(SDGProject.Database,
                                                                          Table,
                                                                          sdgField.Field,
                                                                          sdgField.PrimaryKey,
                                                                          sdgField.ForeignKey,
                                                                          sdgField.Unique);

                        sdgField.AssignGenerator(GeneratorManager.GetDefaultGenerator(generatorParameters));
                    }
                }

                // A table that was never given a row count gets 1000 rows by default when it
                // becomes generated.
                if (PopulationDetails.PopulationType == PopulationType.NotSet)
                    PopulationDetails.Populate(1000L);
            }

            //
            // Data storage functionality
            //

            #region IZalriLioSerializable Members

            /// <summary>
            /// Gets the version of the object that is being serialized 
            /// </summary>
            public int Version => 3;

            private static void AddTypes(ISerializeFormatter formatter)
            {
                formatter.AddType("PopulationDetails", typeof(PopulationDetails));
                formatter.AddType("List<SDGField>", typeof(List<SDGField>));
                formatter.AddType("SDGField", typeof(SDGField));
                formatter.AddType("List<ForeignKeyProperty>", typeof(List<ForeignKeyProperty>));
                formatter.AddType("ForeignKeyProperty", typeof(ForeignKeyProperty));
                formatter.AddType("SQLTableDataSource", typeof(SQLTableDataSource));
                formatter.AddType("CSVTableDataSource", typeof(CSVTableDataSource));
            }

            /// <summary>
            /// Deserialize the serializiable object
            /// </summary>
            /// <param name="nVersionId">The value of the Version property from when this object was serialized</param>
            public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
            {
                AddTypes(formatter);

                switch (nVersionId)
                {
                case 1:
                    m_SDGTableType = (SDGTableType)Enum.Parse(typeof(SDGTableType), formatter.ReadString("TableType"));
                    PopulationDetails = (PopulationDetails)formatter.ReadObject("PopulationDetails");
                    InvalidRowBehaviour = (InvalidRowBehaviour)Enum.Parse(typeof(InvalidRowBehaviour), formatter.ReadString("InvalidRowBehaviour"));

                    Included = formatter.ReadBool("Included");
                    Append = formatter.ReadBool("Append");
                    Name = formatter.ReadString("Name");
                    Schema = formatter.ReadString("Schema");
                    // Version 1 files did not store this flag, so identity insert is turned off
                    // for them. SDGFields is still null at this point, so no fields are remapped.
                    IdentityInsert = false;

                    SDGFields = new SDGFields((List<SDGField>)formatter.ReadList("Fields"));
                    ForeignKeyProperties = new ForeignKeyProperties((List<ForeignKeyProperty>)formatter.ReadList("ForeignKeyProperties"));
                    // Deserialized fields carry no back-reference, so every field must point to
                    // this table before any generator or mapping logic runs.
                    foreach (var sdgField in SDGFields)
                        sdgField.SDGTable = this;

                    // The data source flag and object are written only for mapped tables, so these
                    // reads have to follow the same condition as Serialize.
                    if (m_SDGTableType == SDGTableType.Mapped)
                    {
                        if (formatter.ReadBool("TableDataSourceExists"))
                        {
                            TableDataSource = (ITableDataSource)formatter.ReadObject("TableDataSource");
                        }
                        else
                        {
                            TableDataSource = null;
                        }
                    }
                    return true;

                case 2:
                    m_SDGTableType = (SDGTableType)Enum.Parse(typeof(SDGTableType), formatter.ReadString("TableType"));
                    PopulationDetails = (PopulationDetails)formatter.ReadObject("PopulationDetails");
                    InvalidRowBehaviour = (InvalidRowBehaviour)Enum.Parse(typeof(InvalidRowBehaviour), formatter.ReadString("InvalidRowBehaviour"));

                    Included = formatter.ReadBool("Included");
                    Append = formatter.ReadBool("Append");
                    Name = formatter.ReadString("Name");
                    Schema = formatter.ReadString("Schema");
                    // Set before SDGFields is read, so the setter does not touch any fields. The
                    // fields are then loaded with whatever generators they were saved with.
                    IdentityInsert = formatter.ReadBool("IdentityInsert");

                    SDGFields = new SDGFields((List<SDGField>)formatter.ReadList("Fields"));
                    ForeignKeyProperties = new ForeignKeyProperties((List<ForeignKeyProperty>)formatter.ReadList("ForeignKeyProperties"));
                    foreach (var sdgField in SDGFields)
                        sdgField.SDGTable = this;

                    if (m_SDGTableType == SDGTableType.Mapped)
                    {
                        if (formatter.ReadBool("TableDataSourceExists"))
                        {
                            TableDataSource = (ITableDataSource)formatter.ReadObject("TableDataSource");
                        }
                        else
                        {
                            TableDataSource = null;
                        }
                    }
                    return true;
                case 3:
                    m_SDGTableType = (SDGTableType)Enum.Parse(typeof(SDGTableType), formatter.ReadString("TableType"));
                    PopulationDetails = (PopulationDetails)formatter.ReadObject("PopulationDetails");
                    InvalidRowBehaviour = (InvalidRowBehaviour)Enum.Parse(typeof(InvalidRowBehaviour), formatter.ReadString("InvalidRowBehaviour"));

                    Included = formatter.ReadBool("Included");
                    Append = formatter.ReadBool("Append");
                    Name = formatter.ReadString("Name");
                    Schema = formatter.ReadString("Schema");
                    // The history table name is written only for temporal tables, so it must only
                    // be read when IsTemporal is true, or the reads fall out of step.
                    IsTemporal = formatter.ReadBool("IsTemporal");
                    if (IsTemporal)
                    {
                        TemporalHistoryTable = formatter.ReadString("TemporalHistoryTable");
                    }
                    IdentityInsert = formatter.ReadBool("IdentityInsert");

                    SDGFields = new SDGFields((List<SDGField>)formatter.ReadList("Fields"));
                    ForeignKeyProperties = new ForeignKeyProperties((List<ForeignKeyProperty>)formatter.ReadList("ForeignKeyProperties"));
                    foreach (var sdgField in SDGFields)
                        sdgField.SDGTable = this;

                    if (m_SDGTableType == SDGTableType.Mapped)
                    {
                        if (formatter.ReadBool("TableDataSourceExists"))
                        {
                            TableDataSource = (ITableDataSource)formatter.ReadObject("TableDataSource");
                        }
                        else
                        {
                            TableDataSource = null;
                        }
                    }
                    return true;
                // Unknown versions return false and leave the object partly unset. Callers must
                // treat it as not loaded.
                default:
                    return false;
                }
            }

            /// <summary>
            /// Serialize this instance.
            /// </summary>
            public void Serialize(ISerializeFormatter formatter)
            {
                // The type names must be registered on both the write and read paths, so the
                // polymorphic objects below can be resolved by name.
                AddTypes(formatter);

                // The backing field is written rather than the property. The property can report a
                // computed value, such as FileTable or Unsupported, that should not be saved as
                // the table's own type.
                formatter.Write("TableType", m_SDGTableType.ToString());
                formatter.Write("PopulationDetails", PopulationDetails.GetType(), PopulationDetails, PopulationDetails.Version);
                formatter.Write("InvalidRowBehaviour", InvalidRowBehaviour.ToString());

                formatter.Write("Included", Included);
                formatter.Write("Append", Append);
                formatter.Write("Name", Name);
                formatter.Write("Schema", Schema);
                formatter.Write("IsTemporal", IsTemporal);
                if (IsTemporal)
                {
                    formatter.Write("TemporalHistoryTable", TemporalHistoryTable);
                }
                formatter.Write("IdentityInsert", IdentityInsert);

                formatter.Write("Fields", (System.Collections.IList) SDGFields.SerializationList);
                formatter.Write("ForeignKeyProperties", (System.Collections.IList) ForeignKeyProperties.SerializationList);

                // This must stay symmetrical with the Mapped branches in Deserialize. Any change
                // to the order or condition of these writes needs a new Version and a matching
                // case.
                if (m_SDGTableType == SDGTableType.Mapped)
                {
                    formatter.Write("TableDataSourceExists", TableDataSource != null);
                    if (TableDataSource != null)
                    {
                        formatter.Write("TableDataSource", TableDataSource.GetType(), TableDataSource, TableDataSource.Version);
                    }
                }
            }

            #endregion IZalriLioSerializable Members
    }
}
