/*
 * Supplies completion candidates for a database whose metadata is read from the legacy system
 * tables such as sysobjects, syscolumns and sysusers. ExpandIdentifier answers each request by
 * object type while holding the usage lock. It first serves server-level kinds (linked servers,
 * global variables, collations and databases) from the owning server. Once this database is
 * loaded, it walks the database, schema and object parts of the qualified identifier to filter
 * schema children, columns, indexes or statistics. GetLoadCommand builds one batch of system-table
 * queries, and CopyMasterObjects adds stored procedures from master's dbo schema to this
 * database's dbo schema.
 */
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Engine;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    public class DatabaseCandidate2000 : DatabaseCandidateBase
    {
        public DatabaseCandidate2000(string name, string collation, IServerCandidate serverCandidate, IMetadataCacheOptions cacheOptions) : base(name, collation, serverCandidate, cacheOptions)
        { }

        public override IEnumerable ExpandIdentifier(QualifiedIdentifier identifier, SqlPromptObjectType type, bool caseSensitive, bool fullExpansion, bool fullColumnExpansion)
        {
            // Statistics columns are never offered; this type returns an empty array before the
            // lock is even taken.
            if (type == SqlPromptObjectType.StatisticsColumn)
                return new ICandidate[0];

            lock (m_UsageLock)
            {
                // A null server or database part is replaced with an empty string before these
                // server-level lists are filtered.
                if (type == SqlPromptObjectType.LinkedServer)
                    return ServerOwner.LinkedServers.Filter(identifier.Server ?? "", type, ServerOwner.IsCaseSensitive);

                if (type == SqlPromptObjectType.GlobalVariable)
                    return ServerOwner.GlobalVariables.Filter(identifier.Database ?? "", SqlPromptObjectType.GlobalVariable);

                if (type == SqlPromptObjectType.Collation)
                    return ServerOwner.Collations.Filter(identifier.Server, SqlPromptObjectType.Collation, caseSensitive);

                // Anything past the server-level kinds is answered only for the owning server, so
                // a non-empty server part yields an empty result.
                var server = string.IsNullOrEmpty(identifier.Server) ? ServerOwner : null;
                if (server == null)
                    return new ICandidate[0];

                // The database list needs only the server, so it is served even before this
                // database has loaded.
                if (type == SqlPromptObjectType.Database)
                    return server.Candidates.Filter(identifier.Database, type, caseSensitive);

                if (!IsLoaded)  // cannot support non-server level completions unless our own database is loaded.
                    return new ICandidate[0];

                // An empty database part means this database. Otherwise the name is looked up
                // among the server's candidates, and an unknown name ends in an empty result.
                var db = string.IsNullOrEmpty(identifier.Database) ? this : (IDatabaseCandidate)server.Candidates[identifier.Database];
                if (db == null)
                    return new ICandidate[0];

                // Schemas, users and roles need only a database, so they are answered before any
                // schema is resolved.
                if (type == SqlPromptObjectType.Schema)
                    return ((ICandidate) db).Children.Filter<ISchemaCandidate>(identifier.Schema, type, caseSensitive);
                
                if (type == SqlPromptObjectType.DatabaseUser)
                    return db.DatabaseUsers.Filter(identifier.DbObject, type, caseSensitive);

                if (type == SqlPromptObjectType.ServerRoleOrDatabaseRole)
                    return db.Roles.Filter(identifier.DbObject, type, caseSensitive);

                // With no schema part the lookup defaults to dbo: "Orders" is searched in [dbo],
                // while "sales.Orders" is searched in [sales].
                var schema = ((ICandidate) db).Children.Find<ISchemaCandidate>(string.IsNullOrEmpty(identifier.Schema) ? "dbo" : identifier.Schema);
                if (schema == null)
                    return new ICandidate[0];

                // Object-level kinds filter the schema's children by the object part. Copying the
                // lazy sequence into an ArrayList enumerates it while the lock is still held;
                // returning the iterator itself would delay that work until after the lock is
                // released.
                if (type == SqlPromptObjectType.OperatorStoredProcedure
                    || type == SqlPromptObjectType.ExtendedStoredProcedure
                    || type == SqlPromptObjectType.StoredProcedure
                    || type == SqlPromptObjectType.UserDefinedFunction
                    || type == SqlPromptObjectType.ScalarValuedFunction
                    || type == SqlPromptObjectType.TableValuedFunction
                    || type == SqlPromptObjectType.InlineTableFunction
                    || type == SqlPromptObjectType.Table
                    || type == SqlPromptObjectType.View)
                {
                    var schemas = new List<ISchemaCandidate> { schema };
                    var children = new ArrayList();
                    foreach (var candidate in GetAllSchemaChildren(schemas, identifier, type, caseSensitive))
                        children.Add(candidate);
                    return children;
                }
                else
                {
                    // Find the relevant database object if it exists
                    IDbObject dbObject = null;
                    // Only the first object the filter returns is kept as the parent for the
                    // column, index and statistic lookups below.
                    if (!string.IsNullOrEmpty(identifier.DbObject))
                    {
                        foreach (IDbObject dbObj in schema.Candidates.Filter(identifier.DbObject, type, caseSensitive))
                        {
                            dbObject = dbObj;
                            break;
                        }
                    }

                    if (type == SqlPromptObjectType.SystemTableValuedFunction)
                    {
                        // System functions always come from master's system_function_schema,
                        // whatever the database and schema parts are, and are filtered as ordinary
                        // table-valued or scalar functions.
                        return ServerOwner.Children.Find<IDatabaseCandidate>("master").Children.Find<ISchemaCandidate>("system_function_schema").Children.Filter<ITableValuedFunctionCandidate>(identifier.DbObject, SqlPromptObjectType.TableValuedFunction);
                    }
                    if (type == SqlPromptObjectType.SystemScalarValuedFunction)
                    {
                        return ServerOwner.Children.Find<IDatabaseCandidate>("master").Children.Find<ISchemaCandidate>("system_function_schema").Children.Filter<IScalarFunctionCandidate>(identifier.DbObject, SqlPromptObjectType.ScalarValuedFunction);
                    }
                    if (type == SqlPromptObjectType.Column)
                    {
                        // With no resolved object, the column part is matched across the whole
                        // database through GetAllColumns.
                        if (dbObject == null)
                            return GetAllColumns(identifier.Column, caseSensitive);
                        return ((ICandidate)dbObject).Children.Filter<IColumnCandidate>(identifier.Column, type, caseSensitive);
                    }
                    if (type == SqlPromptObjectType.TableIndex)
                    {
                        if (dbObject == null)
                        {
                            // Without an object, the column part is used as a prefix into the
                            // database-wide index map, and each matching list of indexes is
                            // flattened into one result list.
                            var indexes = new List<IIndexCandidate>();
                            foreach (var list in m_Indexes.PrefixFind(identifier.Column, caseSensitive))
                            {
                                foreach (var indexCandidate in list)
                                {
                                    indexes.Add(indexCandidate);
                                }
                            }
                            return indexes;
                        }
                        return ((ICandidate)dbObject).Children.Filter<IIndexCandidate>(identifier.Column, type, caseSensitive);
                    }
                    if (type == SqlPromptObjectType.Statistic)
                    {
                        // Statistics need a resolved object; without one the result is null rather
                        // than an empty array, so callers must handle null.
                        if (dbObject == null)
                            return null;
                        return ((ICandidate)dbObject).Children.Filter<IStatisticCandidate>(identifier.Column, type, caseSensitive);
                    }

                    // Any type not handled above also yields null.
                    return null;
                }
            }
        }    // expand identifier

        /// <summary>
        /// Lazily yields, schema by schema in the given order, each child that passes the
        /// object-part filter for the requested type.
        /// </summary>
        private IEnumerable GetAllSchemaChildren(IEnumerable<ISchemaCandidate> schemas, QualifiedIdentifier identifier, SqlPromptObjectType type, bool caseSensitive)
        {
            foreach (var schema in schemas)
            {
                foreach (var candidate in schema.Children.Filter<ICandidate>(identifier.DbObject, type, caseSensitive))
                {
                    yield return candidate;
                }
            }
        }
      
        /// <summary>
        /// Both flags are false for this catalog variant.
        /// </summary>
        protected override bool HaveTriggers { get { return false; } }
        protected override bool HaveDescriptions { get { return false; } }

        protected override string GetLoadCommand()
        {
            // Starts from the stored use statement and appends nine semicolon-separated queries.
            // Their result sets come back in this order: users, objects, types, columns, indexes,
            // foreign keys, index key columns filtered on a status bit, roles, and SQL users.
            // Anything reading the batch depends on that order.
            var command = m_UseLine;
            command += "select name, uid as id from  sysusers ";
            command += ";";
            // Rows of type 'K' are left out of the object list.
            command += "SELECT sysobjects.uid as owner, sysobjects.name as name, sysobjects.type as type, sysobjects.id, \r\n                       parent_obj as TableOwner, status FROM sysobjects where type!='K'";
            command += ";";
            command += "select xusertype as id, name, uid as owner from dbo.systypes";
            command += ";";
            command += "SELECT  name,id AS owner, xusertype, colid,colstat,length FROM syscolumns";
            command += "; ";
            command += "select name, id as owner, status from sysindexes where indid!=0";
            command += "; ";
            command += "select constid,fkeyid,rkeyid,fkey,rkey from sysforeignkeys";
            command += "; ";
            command += "select i.id as owner, ik.colid from sysindexes i INNER JOIN sysindexkeys ik ON i.id=ik.id "
                       + " and i.indid=ik.indid \r\n                        where (i.status&2048)=2048";
            command += "; ";
            command += "SELECT uid,name FROM  dbo.sysusers WHERE issqlrole = 1 OR isapprole=1";
            command += ";";
            command += "SELECT uid,name FROM  dbo.sysusers WHERE issqluser=1";
            command += ";";

            return command;
        }
       
        protected override void CopyMasterObjects()
        {
            var masterDatabase = ServerOwner.Candidates.Find("master");

            // The master database is looked up before this check, but master itself never copies
            // from itself.
            if (Name == "master")  // master can't copy master objects.
                return;

            // If this database has no dbo schema there is nowhere to copy to, so nothing is added.
            var myDo = m_Children.Find<ISchemaCandidate>("dbo");
            if (myDo == null)
                return;

            var master = masterDatabase.Children.Find<ISchemaCandidate>("dbo");
            // The first pass uses an empty filter to take every stored procedure in master's dbo
            // schema and copies only those marked as system objects.
            foreach (var cc in master.Children.Filter<IStoredProcedureCandidate>("", SqlPromptObjectType.StoredProcedure))
            {
                // A procedure is added only when dbo has no child of that name, so existing local
                // objects win and a repeated run adds no duplicates.
                if (cc.IsSystemObject && myDo.Children.Find<ICandidate>(cc.Name) == null)
                {
                    myDo.Children.Add(cc.Name, cc);
                }
            }

            // Copy all sp_ stored procedures from [master].[dbo] to [dbo]
            foreach (var cc in master.Children.Filter<IStoredProcedureCandidate>("sp_", SqlPromptObjectType.StoredProcedure))
            {
                // The second pass adds any remaining sp_ procedures whether or not they are system
                // objects, again skipping names already present. The same candidate instance is
                // shared with master and is not cloned.
                if (myDo.Children.Find<ICandidate>(cc.Name) == null)
                {
                    myDo.Children.Add(cc.Name, cc );
                }
            }            
        }
    }
}
