/*
 * Builds completion candidates for one database in a SQL Server 2005 style catalog.
 * ExpandIdentifier takes a qualified identifier and an object type. It runs under m_UsageLock and
 * sends server-wide kinds to the owning server's collections. Object kinds go through a chosen
 * list of schemas, handled by Filter, GetSchemaChildren and Find_Child, which lazily yield one
 * sequence per schema and merge them with DbObjectComparer. GetLoadCommand returns the batched
 * catalog query for this database, with a different variant for master. CopyMasterObjects adds
 * master's sys objects and its dbo "sp_" procedures to this database's dbo schema wherever no
 * candidate of that name exists yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Cache.Properties;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    public class DatabaseCandidate2005 : DatabaseCandidateBase
    {
        #region Constructors

        public DatabaseCandidate2005(
            string name, string collation, IServerCandidate serverCandidate,
            IMetadataCacheOptions cacheOptions)
            : base(name, collation, serverCandidate, cacheOptions)
        {
        }

        #endregion

        #region IDatabaseCandidate Members

        /// <summary>
        /// Checks run in a fixed order, so it matters where a new type is added. Keywords stop
        /// first. Variables, linked servers and collations come next and are answered whatever the
        /// Server part is. Every other type needs an empty Server part, and types below Database
        /// also need this database to be loaded.
        /// </summary>
        public override IEnumerable ExpandIdentifier(
            QualifiedIdentifier identifier, SqlPromptObjectType type,
            bool caseSensitive,
            bool fullExpansion, bool fullColumnExpansion)
        {
            if (type == SqlPromptObjectType.Keyword)
                return new ICandidate[0];

            lock (m_UsageLock)
            {
                // Variables use the Database part as their filter text and take no caseSensitive
                // argument. Linked servers ignore the parameter and use the server's own case
                // sensitivity.
                if (type == SqlPromptObjectType.Variable)
                    return ServerOwner.GlobalVariables.Filter(identifier.Database, SqlPromptObjectType.Variable);
                if (type == SqlPromptObjectType.LinkedServer)
                    return ServerOwner.LinkedServers.Filter(identifier.Server, type, ServerOwner.IsCaseSensitive);
                if (type == SqlPromptObjectType.Collation)
                    return ServerOwner.Collations.Filter(
                        identifier.Server, SqlPromptObjectType.Collation, caseSensitive);

                // Only the owning server is searched. Any non-empty Server part, for example
                // "Remote.Sales.dbo.Orders", gives null here and an empty result.
                var serverCandidate = string.IsNullOrEmpty(identifier.Server) ? ServerOwner : null;
                if (serverCandidate == null)
                    return new ICandidate[0];

                if (type == SqlPromptObjectType.Database)
                    return serverCandidate.Candidates.Filter(identifier.Database, type, caseSensitive);

                if (!IsLoaded)
                    return new ICandidate[0];

                // An empty Database part means this database. Otherwise the name is looked up
                // among the server's databases, and an unknown name gives null and an empty
                // result.
                var databaseCandidate = String.IsNullOrEmpty(identifier.Database)
                                            ? this
                                            : serverCandidate.Candidates[identifier.Database];
                if (databaseCandidate == null)
                    return new ICandidate[0];

                // Another database that is not loaded yet starts loading and returns nothing this
                // time. Later calls, once it has loaded, get real results.
                if (!databaseCandidate.IsLoaded)
                {
                    databaseCandidate.Load();
                    return new ICandidate[0];
                }

                if (type == SqlPromptObjectType.Schema)
                    return databaseCandidate.Children.Filter<ISchemaCandidate>(identifier.Schema, type, caseSensitive);
                if (type == SqlPromptObjectType.SqlUser)
                    return databaseCandidate.DatabaseUsers.Filter(identifier.DbObject, type, caseSensitive);
                if (type == SqlPromptObjectType.Role)
                    return databaseCandidate.Roles.Filter(identifier.DbObject, type, caseSensitive);

                // Picks the schemas to search. With no schema and no database part and
                // fullExpansion set, every schema is used, and sys is dropped unless extended
                // stored procedures are wanted. With no schema otherwise, only dbo is used (plus
                // sys for extended procedures). With a named schema, only that one is used, or an
                // empty result if it is not found.
                IList<ISchemaCandidate> schemas = null;
                if (identifier.Schema == null && fullExpansion && identifier.Database == null)
                {
                    schemas = new List<ISchemaCandidate>(databaseCandidate.Children.
                                                             Filter<ISchemaCandidate>("", SqlPromptObjectType.Schema,
                                                                                      caseSensitive));
                    if (type != SqlPromptObjectType.ExtendedStoredProcedure)
                        schemas.Remove(databaseCandidate.Children.Find<ISchemaCandidate>("sys"));
                }
                else
                {
                    if (string.IsNullOrEmpty(identifier.Schema))
                    {
                        schemas = new List<ISchemaCandidate>();
                        // Find may add null here when dbo is absent; Find_Child skips a null
                        // schema, so this does not fail later.
                        schemas.Add(databaseCandidate.Children.Find<ISchemaCandidate>("dbo"));
                        if (type == SqlPromptObjectType.ExtendedStoredProcedure)
                            schemas.Add(databaseCandidate.Children.Find<ISchemaCandidate>("sys"));
                    }
                    else
                    {
                        schemas = new List<ISchemaCandidate>();
                        var schemaFromIdentifier = databaseCandidate.Children.Find<ISchemaCandidate>(identifier.Schema);
                        if (schemaFromIdentifier != null)
                            schemas.Add(schemaFromIdentifier);
                        else
                            return new ICandidate[0];
                    }
                }

                // These object kinds go through the merged per-schema search. For "Orders" with
                // fullExpansion off, schemas is just [dbo], so only dbo's matches come back.
                switch (type)
                {
                    case SqlPromptObjectType.Table:
                    case SqlPromptObjectType.View:
                    case SqlPromptObjectType.TableFunction:
                    case SqlPromptObjectType.StoredProcedure:
                    case SqlPromptObjectType.ScalarFunction:
                    case SqlPromptObjectType.AggregateFunction:
                    case SqlPromptObjectType.FunctionWithUnknownReturnType:
                    case SqlPromptObjectType.ExtendedStoredProcedure:
                        return Filter(schemas, identifier, type, caseSensitive);
                }

                // Synonym lookups search only the sys schema of the target database, by the object
                // part.
                if (type == SqlPromptObjectType.Synonym)
                    return databaseCandidate.Children.Find<ISchemaCandidate>("sys").Children.Filter<IDbObject>(
                        identifier.DbObject, SqlPromptObjectType.ScalarFunction);

                // DDL triggers are gathered from the database's own children and then from each
                // selected schema.
                if (type == SqlPromptObjectType.DdlTrigger)
                    return GetExtraTrigger(schemas, identifier.DbObject, type, caseSensitive);

                IDbObject parent = null;
                // If we're looking for (an index|statistics|column) then we're going to assume we mean the table
                if (!String.IsNullOrEmpty(identifier.DbObject))
                {
                    // break leaves only the inner loop. If dbo and sales both match, parent ends
                    // as the first match from the last schema in the list that has one.
                    foreach (var schemaCandidate in schemas)
                    {
                        foreach (var dbObject in schemaCandidate.Candidates.Filter(identifier.DbObject, type, caseSensitive))
                        {
                            parent = dbObject;
                            break;
                        }
                    }
                }
                
                if (type == SqlPromptObjectType.Column)
                {
                    // With no parent object, columns come either from the whole database or not at
                    // all, depending on fullColumnExpansion.
                    if (parent == null)
                    {
                        if (fullColumnExpansion)
                            return GetAllColumns(identifier.Column, caseSensitive);
                        return new List<IColumnCandidate>();
                    }

                    return parent.Children.Filter<IColumnCandidate>(identifier.Column, type, caseSensitive);
                }

                if (type == SqlPromptObjectType.Index)
                {
                    if (parent == null)
                    {
                        var result = new List<IIndexCandidate>();
                        // PrefixFind over m_Indexes yields groups of indexes, which are flattened
                        // into one list keyed by the Column part.
                        foreach (var lookupResult in m_Indexes.PrefixFind(identifier.Column, caseSensitive))
                        {
                            foreach (var index in lookupResult)
                                result.Add(index);
                        }
                        return result;
                    }

                    return parent.Children.Filter<IIndexCandidate>(identifier.Column, type, caseSensitive);
                }

                // Statistics are listed only under a resolved parent. There is no database-wide
                // fallback as there is for columns and indexes.
                if (type == SqlPromptObjectType.Statistics)
                {
                    if (parent == null)
                        return new List<IStatisticCandidate>();

                    return parent.Children.Filter<IStatisticCandidate>(identifier.Column, type, caseSensitive);
                }

                // Types not handled above, such as Schema-level kinds already returned, give an
                // empty result.
                return new ICandidate[0];
            }
        }

        /// <summary>
        /// As an iterator, nothing is searched until the caller enumerates the result. The
        /// per-schema sequences are then combined by LazyListUtils.Merge using DbObjectComparer.
        /// </summary>
        private IEnumerable<ICandidate> Filter(IEnumerable<ISchemaCandidate> schemas, QualifiedIdentifier identifier,
                                               SqlPromptObjectType type, bool caseSensitive)
        {
            var schemaChildren =
                LazyListUtils.Merge(GetSchemaChildren(schemas, identifier, type, caseSensitive),
                                    DbObjectComparer.Instance);

            foreach (var child in schemaChildren)
                yield return child;
        }

        /// <summary>
        /// Yields one schema's matches. A null schema yields nothing. Tables in sys are left out
        /// unless this database is master; for example, database "Sales" with schema sys and type
        /// Table yields an empty sequence.
        /// </summary>
        private IEnumerable<ICandidate> Find_Child(ISchemaCandidate schema, QualifiedIdentifier identifier,
                                                   SqlPromptObjectType type, bool caseSensitive)
        {
            if (((schema != null && schema.ToString() == "sys") && type == SqlPromptObjectType.Table &&
                 this.Name != "master"))
            {
                //do nothing
            }
            else
            {
                if (schema != null)
                {
                    foreach (var result in schema.Candidates.Filter(identifier.DbObject, type, caseSensitive))
                        yield return result;
                }
            }
        }

        /// <summary>
        /// Returns one deferred Find_Child sequence per schema. Each runs only when the merge
        /// reaches it.
        /// </summary>
        private IEnumerable<IEnumerable<ICandidate>> GetSchemaChildren(IEnumerable<ISchemaCandidate> schemas,
                                                                       QualifiedIdentifier identifier,
                                                                       SqlPromptObjectType type, bool caseSensitive)
        {
            foreach (var schema in schemas)
                yield return Find_Child(schema, identifier, type, caseSensitive);
        }

        /// <summary>
        /// Database-level triggers from this database's children come first, then candidates of the
        /// same id and type from each schema in order.
        /// </summary>
        private IEnumerable<object> GetExtraTrigger(IEnumerable<ISchemaCandidate> schemas, string id,
                                                    SqlPromptObjectType type, bool caseSensitive)
        {
            foreach (ITriggerCandidate child in Children.Filter<ITriggerCandidate>(id, type, caseSensitive))
                yield return child;
            
            foreach (var schema in schemas)
            {
                foreach (IDbObject synonym in schema.Candidates.Filter(id, type, caseSensitive))
                    yield return synonym;
            }
        }
      #endregion

        /// <summary>
        /// Reports trigger support to the base class; the load script matching it queries
        /// sys.triggers.
        /// </summary>
        protected override bool HaveTriggers
        {
            get { return true; }
        }

        /// <summary>
        /// Reports description support. Only the non-master script queries MS_Description extended
        /// properties.
        /// </summary>
        protected override bool HaveDescriptions
        {
            get { return true; }
        }
		
		/// <summary>
		/// Joins the statements into one semicolon-separated batch after m_UseLine, so the
		/// statement order fixes the order of the result sets. Both variants begin with sys.schemas
		/// and skip sysobjects rows of type 'K' and 'TR'.
		/// </summary>
		protected override string GetLoadCommand()
        {
            string sqlScript = m_UseLine + "SELECT name , schema_id AS id FROM sys.schemas;";
            if (Name != "master")
            {
                // Non-master databases also exclude objects whose uid is 4.
                sqlScript +=
                    "SELECT uid as owner, name as name, type as type, id, \r\n" +
                    "                       parent_obj as TableOwner FROM sysobjects where type!='K' and type!='TR' and uid!=4" +
                    ";SELECT object_id AS id, parent_id as owner, name from sys.triggers" +
                    ";select xusertype as id, name, uid as owner, xtype from dbo.systypes" +
                    ";SELECT  name,id AS owner, xusertype, colid,colstat,length FROM syscolumns" +
                    // indexes
                    "; select name, id as owner, status from sysindexes where indid!=0" +
                    // foreign keys
                    "; select constid,fkeyid,rkeyid,fkey,rkey from sysforeignkeys " +
                    //find all indexed view
                    "; select i.id as owner, ik.colid from sysindexes i INNER JOIN sysindexkeys ik ON i.id=ik.id " +
                    " and i.indid=ik.indid \r\n" +
                    "                        where (i.status&2048)=2048; " ;

                // Roles (SQL roles or application roles) are read before users, then
                // MS_Description values keyed by class, major_id and minor_id.
                sqlScript += "SELECT uid,name FROM  dbo.sysusers WHERE issqlrole = 1 OR isapprole=1;";
                sqlScript += "SELECT uid,name FROM  dbo.sysusers WHERE issqluser=1;";
                sqlScript += "SELECT class,major_id,minor_id,value FROM sys.extended_properties " +
                    "where name = 'MS_Description';";
            }
            else
            {
                // For master, owner columns are qualified with sysobjects, no uid is excluded and
                // no descriptions are read.
                sqlScript += "SELECT sysobjects.uid as owner, sysobjects.name as name, sysobjects.type as type, sysobjects.id, \r\n" +
                                "                                parent_obj as TableOwner FROM sysobjects where type!='K' and type!='TR' " +
                                ";SELECT object_id AS id, parent_id as owner, name from sys.triggers" +
                                ";select xusertype as id, name, uid as owner, xtype from dbo.systypes" +
                                ";SELECT  name,id AS owner, xusertype, colid,colstat,length FROM syscolumns" +
                                "; select name, id as owner, status from sysindexes where indid!=0" +
                                "; select constid,fkeyid,rkeyid,fkey,rkey from sysforeignkeys" +
                                //find all indexed view
                                "; select i.id as owner, ik.colid from sysindexes i INNER JOIN sysindexkeys ik ON i.id=ik.id " +
                                " and i.indid=ik.indid \r\n" +
                                 "                        where (i.status&2048)=2048; ";
                sqlScript += "SELECT uid,name FROM  dbo.sysusers WHERE issqlrole = 1 OR isapprole=1;";
                sqlScript += "SELECT uid,name FROM  dbo.sysusers WHERE issqluser=1;";
            }

            return sqlScript;
        }

		/// <summary>
		/// Needs master, with its sys and dbo schemas, to be present in the server's candidates;
		/// only a missing local dbo schema is checked and ends the copy early.
		/// </summary>
		protected override void CopyMasterObjects()
		{
			IDatabaseCandidate masterDb = ServerOwner.Candidates.Find("master");
			var dboSchema = Children.Find<ISchemaCandidate>("dbo");
      var sysSchema = masterDb.Children.Find<ISchemaCandidate>("sys");
			var masterDbOSchema = masterDb.Children.Find<ISchemaCandidate>("dbo");

			if (dboSchema == null)
				return;

			// For these four kinds, each candidate in master's sys schema is added to local dbo by
			// name. Existing names win: a local dbo view named like a sys view stays and the
			// master one is skipped.
			foreach (SqlPromptObjectType type in new[] { SqlPromptObjectType.StoredProcedure, SqlPromptObjectType.TableFunction, SqlPromptObjectType.ScalarFunction, SqlPromptObjectType.View })
			{
				foreach (ICandidate candidate in sysSchema.Children.Filter<ICandidate>("", type))
				{
					if (dboSchema.Children.Find<ICandidate>(candidate.Name) == null)
					{
						dboSchema.Children.Add<ICandidate>(candidate.Name, candidate);
					}
				}
			}

            // Stored procedures matching "sp_" in master's dbo schema are added by the same rule,
            // after the sys objects, so those names are already taken if both exist.
            foreach (IStoredProcedureCandidate actual in masterDbOSchema.Children.Filter<IStoredProcedureCandidate>("sp_", SqlPromptObjectType.StoredProcedure))
            {
                if (dboSchema.Children.Find<ICandidate>(actual.Name) == null)
                {
                    dboSchema.Children.Add<IStoredProcedureCandidate>(actual.Name, actual);
                }
            }

		}
	}
}
