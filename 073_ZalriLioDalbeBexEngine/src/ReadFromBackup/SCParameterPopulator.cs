/*
 * Reads routine parameters from a backup's catalog views and turns each row into a parameter
 * record. Sql builds one query that joins parameters to their declared types, base types, type
 * schemas and XML schema collections, ordered by object id and then parameter id. TableDefinition
 * maps the query's columns, and three of the mapped columns are computed by the nested ParTCF,
 * which looks up the owning object's name, schema and type by object id and caches each answer.
 * GetSpecialReader wraps the row reader so the default value columns pass through a SQL Server
 * type mapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCParameterPopulator : ISCSimplePopulator, ISpecialReaderInterface
    {
        /// <summary>
        /// Built on the first read of TableDefinition and reused after that, so the ParTCF cache
        /// inside it lasts as long as this populator.
        /// </summary>
        private TableDefinition m_Defn = null;
        private readonly BackupViews m_BackupViews;

        internal SCParameterPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISpecialReaderInterface implementation

        /// <summary>
        /// Wraps the given reader with DatabaseHelperTypeMapper, naming default_value as the mapped
        /// column, default_value_type as its companion column, and a SQL Server type mapper; both
        /// names must stay equal to the aliases in Sql or the pairing no longer finds its columns.
        /// </summary>
        DatabaseHelperResultSet ISpecialReaderInterface.GetSpecialReader(DatabaseHelperResultSet reader)
        {
            return DatabaseHelperTypeMapper.NewInstance(reader,
                new string[] { "default_value" }, new string[] {"default_value_type"}, new TypeMapperSqlServer()
            );
        }

        #endregion ISpecialReaderInterface implementation

        #region ISCSimplePopulator implementation

        string ISCSimplePopulator.Sql
        {
            get
            {
                // Each view supplies the object name that is pasted into the query text, so the
                // query reads whatever these views name for this backup.
                BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Parameters);
                BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Objects);
                BackupView vw2 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Types);
                BackupView vw3 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Schemas);
                BackupView vw4 = m_BackupViews.GetView((int)BackupViewTypesSql2005.XmlSchemaCollections);
                
                // BaseTypeName comes from a second join of the types view limited to rows where
                // system_type_id equals user_type_id, and the CASE reports 'tabletype' for the one
                // system_type_id it names. Length halves max_length for nchar and nvarchar, so an
                // nvarchar(50) parameter stored as 100 reports 50, while -1 stays -1. A NULL
                // has_default_value becomes 0, and the ORDER BY keeps each object's parameters
                // together and in order.
                return "SELECT \r\n" +
                            "c.object_id AS id,\r\n" +
                            "c.name AS ParameterName, \r\n" + 
                            "c.parameter_id AS ParameterID, \r\n" +
                            "c.precision AS Precision,\r\n" +
                            "types.name AS TypeName,\r\n" +
                            "(CASE WHEN c.system_type_id = 243 THEN 'tabletype' ELSE basetypes.name END) AS BaseTypeName,\r\n" +
                            "st.name AS TypeSchemaName,\r\n" +
                            "(CASE WHEN basetypes.name IN ('nchar', 'nvarchar') AND c.max_length <> -1 THEN c.max_length/2 ELSE c.max_length END) AS Length,\r\n" +
                            "c.scale AS Scale,\r\n" +
                            "c.is_xml_document AS XMLDocument,\r\n" +
                            "xscs.name AS XMLCollection,\r\n" +
                            "xsc.name AS XMLCollectionSchemaName,\r\n" + 
                            "c.is_output AS is_output,\r\n" +
                            "c.is_cursor_ref AS is_cursor_ref,\r\n" +
                            "(CASE WHEN c.has_default_value IS NULL THEN 0 ELSE c.has_default_value END) AS has_default_value,\r\n" +
                            "c.default_value AS default_value,\r\n" +
                            "c.default_value_type AS default_value_type\r\n" +
                        "FROM " + vw0.ViewName + " c \r\n" +
                        "LEFT JOIN " + vw2.ViewName + " AS basetypes ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id\r\n" +
                        "LEFT JOIN " + vw2.ViewName + " AS types ON c.user_type_id=types.user_type_id\r\n" +
                        "LEFT JOIN " + vw3.ViewName + " AS st ON st.schema_id=types.schema_id\r\n" +
                        "LEFT JOIN " + vw4.ViewName + " AS xscs ON xscs.xml_collection_id=c.xml_collection_id\r\n" +
                        "LEFT JOIN " + vw3.ViewName + " AS xsc ON xsc.schema_id=xscs.schema_id\r\n" +
                        "ORDER BY c.object_id, c.parameter_id";
            }          
		}

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                // Built once; the same ParTCF instance serves the three computed columns, so for
                // one object id they share a single cache entry and a single lookup query.
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition();
                    
                    TableDefinitionComponents.ITCFunction scParTCF = new ParTCF(m_BackupViews);
                    
                    // A column given a string array of "id" and a function gets its value from
                    // ParTCF, with the row's id value as the argument; the other columns copy the
                    // named query column directly.
                    m_Defn.Add(new TableDefinitionComponents("ObjectName",                  DBTypes.TVarchar, 128, new string[]{ "id" }, scParTCF));
                    m_Defn.Add(new TableDefinitionComponents("SchemaName",                  DBTypes.TVarchar, 128, new string[]{ "id" }, scParTCF));
                    m_Defn.Add(new TableDefinitionComponents("ParameterName",               DBTypes.TVarchar, 128, "ParameterName"));
                    m_Defn.Add(new TableDefinitionComponents("ParameterID",                 DBTypes.TInt,       0, "ParameterID"));
                    m_Defn.Add(new TableDefinitionComponents("Precision",                   DBTypes.TInt,       0, "Precision"));
                    m_Defn.Add(new TableDefinitionComponents("TypeName",                    DBTypes.TVarchar, 128, "TypeName"));
                    m_Defn.Add(new TableDefinitionComponents("BaseTypeName",                DBTypes.TVarchar, 128, "BaseTypeName"));
                    m_Defn.Add(new TableDefinitionComponents("TypeSchemaName",              DBTypes.TVarchar, 128, "TypeSchemaName"));
                    m_Defn.Add(new TableDefinitionComponents("Length",                      DBTypes.TInt,       0, "Length"));
                    m_Defn.Add(new TableDefinitionComponents("Scale",                       DBTypes.TInt,       0, "Scale"));
                    m_Defn.Add(new TableDefinitionComponents("XMLDocument",                 DBTypes.TBool,      0, "XMLDocument"));
                    m_Defn.Add(new TableDefinitionComponents("XMLCollection",               DBTypes.TVarchar, 128, "XMLCollection"));
                    m_Defn.Add(new TableDefinitionComponents("XMLCollectionSchemaName",     DBTypes.TVarchar, 128, "XMLCollectionSchemaName"));
                    m_Defn.Add(new TableDefinitionComponents("is_output",                   DBTypes.TBool,      0, "is_output"));                    
                    m_Defn.Add(new TableDefinitionComponents("is_cursor_ref",               DBTypes.TBool,      0, "is_cursor_ref"));
                    m_Defn.Add(new TableDefinitionComponents("has_default_value",           DBTypes.TBool,      0, "has_default_value"));
                    // Held as a byte array of size 1024; GetSpecialReader hands this column to the
                    // type mapper together with default_value_type.
                    m_Defn.Add(new TableDefinitionComponents("default_value",               DBTypes.TByteArray, 1024,"default_value"));
                    m_Defn.Add(new TableDefinitionComponents("default_value_type",          DBTypes.TInt,       0, "default_value_type"));                    

                    // Two characters wide, which fits the trimmed type codes ParTCF accepts, such
                    // as "P" or "FN".
                    m_Defn.Add(new TableDefinitionComponents("ObjectType",                  DBTypes.TVarchar, 2, new string[]{"id"}, scParTCF));
                } 
                return m_Defn;
            }
        }
        #endregion



        /// <summary>
        /// Supplies ObjectName, SchemaName and ObjectType for a parameter row from its object id,
        /// and reports through saveMe whether the owning object is one of the accepted routine
        /// kinds.
        /// </summary>
        internal sealed class ParTCF : TableDefinitionComponents.ITCFunction
        {
            /// <summary>
            /// One cached answer per object id; m_Save false marks an object that is missing or of
            /// a kind not accepted, and in that case the three value fields stay null.
            /// </summary>
            struct ObjectInfo
            {
                internal object m_ObjectName;
                internal object m_SchemaName;
                internal object m_ObjectType;
                internal bool   m_Save;
            }

            private readonly BackupViews m_BackupViews;
            /// <summary>
            /// Keyed by object id; negative answers are stored too, so this instance queries each
            /// id at most once.
            /// </summary>
            private readonly Dictionary<int, ObjectInfo> m_DictOI;

            internal ParTCF(BackupViews backupViews)
            {
                m_BackupViews = backupViews;
                m_DictOI = new Dictionary<int, ObjectInfo>(10);
            }
            
            
            /// <summary>
            /// Returns the cached entry when there is one. Otherwise it runs one query on the
            /// objects view joined to schemas for that id, classifies the type, stores the result
            /// and returns it. Example: an id whose type reads "U" falls to the default branch and
            /// is cached with m_Save false, and later calls for that id return at once without a
            /// query.
            /// </summary>
            private ObjectInfo GetObjectInfo(int objectID, out bool saveMe)
            {
                ObjectInfo oi;
                if(m_DictOI.TryGetValue(objectID, out oi))
                {
                    saveMe = oi.m_Save;
                    return oi;
                }
                
                BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Objects);
                BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Schemas);
                
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandTimeout = 60000;
                cmd.CommandText = "SELECT\r\n" +
                                        "t.name AS ObjectName,\r\n" +
                                        "sc.name AS SchemaName,\r\n" +
                                        "t.type AS ObjectType\r\n" +
                                    "FROM " + vw0.ViewName + " AS t \r\n" +
                                    "LEFT JOIN " + vw1.ViewName + " AS sc ON t.schema_id=sc.schema_id \r\n" +
                                    "WHERE t.object_id=" + objectID;
                DatabaseHelperResultSet reader = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                
                // Assumes the object is accepted until shown otherwise. oi is still the default
                // struct left by the failed TryGetValue, so its name fields stay null until they
                // are filled below.
                saveMe = oi.m_Save = true;
                if(reader.Read())
                {
                    // Trailing spaces are trimmed before matching, so a padded code such as "P "
                    // still hits the "P" case.
                    switch(DatabaseHelperResultSet.GetString(reader, "ObjectType", false, " ").TrimEnd())
                    {
                        case "FT": /*CLR, Table-valued function*/
                        case "TF": /*SQL, Table-valued function*/
                        case "FS": /*CLR, Scalar function*/
                        case "FN": /*SQL, Scalar function*/
                        case "AF": /*CLR, Aggregate function*/
                        case "PC": /*CLR, Procedure*/
                        case "P":  /*SQL, Procedure*/
                            break;
						default:
							saveMe = oi.m_Save = false;
							break;
                    }

                    // Values are copied only for accepted kinds; a rejected object keeps null
                    // fields even though a row was read.
                    if(saveMe)
                    {
                        oi.m_ObjectType = reader["ObjectType"];
                        oi.m_ObjectName = reader["ObjectName"];
                        oi.m_SchemaName = reader["SchemaName"];
                    }                   
                }
                else
                {
                    // When no object has this id, the id is cached as rejected, the same as an
                    // unaccepted kind.
                    saveMe = oi.m_Save = false;
                }
                // Add runs only after this id missed the cache, so it never meets a duplicate key
                // here.
                reader.Close();
                m_DictOI.Add(objectID, oi);
                return oi;
            }

            #region ITCFunction implementation

            /// <summary>
            /// args[0] is the row's id value and must unbox to int. For the three object columns
            /// the answer comes from GetObjectInfo, and when the object is rejected, saveMe becomes
            /// false and null is returned. Any other column name returns null with saveMe left
            /// true.
            /// </summary>
            object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
            {
                saveMe = true;

                if (tdc.Name == "ObjectName" || tdc.Name=="SchemaName" || tdc.Name=="ObjectType")
                {
                    ObjectInfo oi = this.GetObjectInfo((int)args[0], out saveMe);
                    
                    if(!saveMe)
                        return null;
                    
                    if (tdc.Name == "ObjectName")
                        return oi.m_ObjectName;
                    if (tdc.Name == "SchemaName")
                        return oi.m_SchemaName;
                    if (tdc.Name == "ObjectType")
                        return oi.m_ObjectType;
                }


                return null;
            }
            #endregion ITCFunction implementation
        }


    }
}
