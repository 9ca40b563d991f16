/*
 * Builds SQL WHERE-clause fragments that limit queries to a fixed, non-empty set of schemas plus
 * extra objects from other schemas. The constructor fixes the schema list. SetObjects runs once
 * and records the outside objects grouped by type, together with the union of all schema names
 * used by GetUsersClause. The clause methods combine owner comparisons with owner/name IN lists
 * built by AddObjectList. Every method that reads the extra objects or the users list depends on
 * SetObjects having completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed class ObjectSelector
    {
        /// <summary>
        /// Has a count of 1, so only the first Wait(0) succeeds and only that caller builds the
        /// lists.
        /// </summary>
        private readonly SemaphoreSlim m_SetDepsOnce = new SemaphoreSlim(1);
        /// <summary>
        /// Set in a finally block, so callers that lose the race wait until the first caller
        /// finishes, even if it throws.
        /// </summary>
        private readonly ManualResetEventSlim m_SetDepsCompleted = new ManualResetEventSlim(false);
        /// <summary>
        /// Maps each object type to (schema, name) pairs outside Schemas. Each list is already
        /// sorted by schema, then name.
        /// </summary>
        private readonly Dictionary<ObjectType, List<Tuple<string, string>>> m_ExtraDeps =
            new Dictionary<ObjectType, List<Tuple<string, string>>>();

        /// <summary>
        /// Null and empty collections both throw. The list copy fixes the order in which
        /// GetSchemaClause emits schemas.
        /// </summary>
        public ObjectSelector(ICollection<string> schemas)
        {
            if (schemas == null)
                throw new ArgumentNullException("schemas", ErrorMessages.SchemasNotSpecified);
            if (schemas.Count == 0)
                throw new ArgumentException(ErrorMessages.SchemasNotSpecified, "schemas");

            Schemas = schemas;
            m_SchemasList = new List<string>(schemas);

            ZalriLio.Shared.Utils.Utils.Log.Trace("Initializing object selector with schemas " + string.Join(", ", m_SchemasList.ToArray()));
        }

        internal ICollection<string> Schemas { get; private set; }

        /// <summary>
        /// Quotes each value, doubles embedded quotes and joins with commas: A and O'B become
        /// 'A','O''B'. The trim of the final comma needs at least one value, which the
        /// Schemas-seeded set in SetObjects guarantees.
        /// </summary>
        private static string GetList(IEnumerable<string> objs)
        {
            var b = new StringBuilder();
            foreach (var o in objs)
                b.Append("'" + EscapeLiteral(o) + "',");

            b.Length -= 1; // remove final ','

            return b.ToString();
        }

        private static string EscapeLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Objects in already selected schemas are dropped. The rest are sorted by type, schema and
        /// name, then split into one list per type: types T1, T1, T2 give two entries. Every new
        /// schema also joins the users set.
        /// </summary>
        public void SetObjects(IEnumerable<ObjectReference> objects)
        {
            // For safety, only allow this to be executed once. Also make sure
            // that we can block all clients until we've finished setting up.
            if (!m_SetDepsOnce.Wait(0))
            {
                m_SetDepsCompleted.Wait();
                return;
            }

            try
            {
                objects = objects.Where(r => !Schemas.Contains(r.Schema)).OrderBy(x => x.ObjectType).ThenBy(x => x.Schema).ThenBy(x => x.Name);
                var users = new Set<string>(Schemas);
                ObjectType lastType = ObjectType.Unknown;
                var list = new List<Tuple<string, string>>();

                foreach (var o in objects)
                {
                    if (lastType != o.ObjectType)
                    {
                        if (list.Count > 0)
                        {
                            m_ExtraDeps.Add(lastType, list);
                            list = new List<Tuple<string, string>>();
                        }
                        lastType = o.ObjectType;
                    }
                    users.AddIfNotExists(o.Schema);
                    list.Add(new Tuple<string, string>(o.Schema, o.Name));
                    ZalriLio.Shared.Utils.Utils.Log.Info("Found dependent " + o.ToString());
                }

                // The loop stores a group only when the type changes, so the final group is stored
                // here.
                if (lastType != 0)
                {
                    m_ExtraDeps.Add(lastType, list);
                }

                m_UsersList = GetList(users);
            }
            finally
            {
                m_SetDepsCompleted.Set();
            }
        }



        /// <summary>
        /// With users A and B and the column USERNAME, this gives (USERNAME IN ('A','B')). The list
        /// is filled only by SetObjects.
        /// </summary>
        public string GetUsersClause(string usersColumn)
        {
            // For future compatibility we do "User_Name IN ('foo', 'bar')" rather than "User_Name = 'foo' OR User_Name = 'bar'".
            return string.Format("({0} IN ({1}))", usersColumn, m_UsersList);
        }

        /// <summary>
        /// Each schema has double quotes removed and outer single quotes trimmed before
        /// StringUtils.SqlString renders it. By default, = comparisons are joined with OR to match
        /// any schema. With signOfDifference, &lt;&gt; comparisons are joined with AND to exclude
        /// every schema. Parentheses are added only for two or more schemas.
        /// </summary>
        public string GetSchemaClause(string ownerColumn, bool signOfDifference = false)
        {
            var sb = new StringBuilder();

            var equalityString = signOfDifference
                ? "<>"
                : "=";

            if (m_SchemasList.Count > 1)
                sb.Append('(');

            for (var i = 0; i < m_SchemasList.Count; i++)
            {
                if (i > 0)
                    sb.Append(signOfDifference
                        ? " AND "
                        : " OR ");

                sb.AppendFormat("{0} {2} {1}", ownerColumn,
                    StringUtils.SqlString(m_SchemasList[i].Replace("\"", string.Empty).Trim(new [] {'\''})), equalityString);
            }

                if (m_SchemasList.Count > 1)
                    sb.Append(')');

                sb.Append(' '); // For safety while this continues to return a clause without brackets to GetObjectClause
            

            return sb.ToString();
        }

        /// <summary>
        /// Wraps the schema clause and ORs in the extra objects of the given types. Lists merged
        /// from several types are re-sorted, because AddObjectList opens a new owner group each
        /// time the owner changes.
        /// </summary>
        public string GetObjectClause(string ownerColumn, string nameColumn, params ObjectType[] types)
        {
            var sb = new StringBuilder();
            sb.Append('(');
            sb.Append(GetSchemaClause(ownerColumn));

            var deps = new List<Tuple<string, string>>();

            foreach (var type in types)
            {
                List<Tuple<string, string>> typeObjs;
                if (m_ExtraDeps.TryGetValue(type, out typeObjs))
                    deps.AddRange(typeObjs);
            }

            if (deps.Count > 0)
            {
                deps.Sort(CompareObjects);
                sb.Append(" OR ");
                AddObjectList(sb, deps, ownerColumn, nameColumn);
            }

            sb.Append(')');
            return sb.ToString();
        }
        
        /// <summary>
        /// Gives only the extra objects, with no schema clause. It returns an empty string when
        /// none of the types has any.
        /// </summary>
        public string GetDependenciesClause(string ownerColumn, string nameColumn, params ObjectType[] types)
        {
            var sb = new StringBuilder();

            var deps = new List<Tuple<string, string>>();

            foreach (var type in types)
            {
                List<Tuple<string, string>> typeObjs;
                if (m_ExtraDeps.TryGetValue(type, out typeObjs))
                    deps.AddRange(typeObjs);
            }

            if (deps.Count > 0)
            {
                deps.Sort(CompareObjects);
                AddObjectList(sb, deps, ownerColumn, nameColumn);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Guards each type's objects with a comparison of the type column to the enum name. Each
        /// list is already sorted from SetObjects, so nothing is re-sorted here.
        /// </summary>
        public string GetObjectClause(string typeColumn, string ownerColumn, string nameColumn, params ObjectType[] types)
        {
            var sb = new StringBuilder();
            sb.Append('(');
            sb.Append(GetSchemaClause(ownerColumn));

            var deps = new Dictionary<ObjectType, List<Tuple<string, string>>>(types.Length);

            foreach (var type in types)
            {
                List<Tuple<string, string>> typeObjs;
                if (m_ExtraDeps.TryGetValue(type, out typeObjs))
                    deps.Add(type, typeObjs);
            }

            if (deps.Count > 0)
            {
                foreach (var kv in deps)
                {
                    sb.AppendFormat(" OR ({0} = '{1}' AND ", typeColumn, EnumUtils.GetEnumName(kv.Key));
                    AddObjectList(sb, kv.Value, ownerColumn, nameColumn);
                    sb.Append(')');
                }
            }

            sb.Append(')');
            return sb.ToString();
        }

        /// <summary>
        /// Works like the typed GetObjectClause but without the schema clause or outer parentheses.
        /// Groups are joined with OR, and the result is empty when no type has extra objects.
        /// </summary>
        public string GetExtraDependenciesClause(string typeColumn, string ownerColumn, string nameColumn, params ObjectType[] types)
        {
            var sb = new StringBuilder();

            var deps = new Dictionary<ObjectType, List<Tuple<string, string>>>(types.Length);

            foreach (var type in types)
            {
                List<Tuple<string, string>> typeObjs;
                if (m_ExtraDeps.TryGetValue(type, out typeObjs))
                    deps.Add(type, typeObjs);
            }

            if (deps.Count > 0)
            {
                foreach (var kv in deps)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" OR ");
                    }
                    sb.AppendFormat("({0} = '{1}' AND ", typeColumn, EnumUtils.GetEnumName(kv.Key));
                    AddObjectList(sb, kv.Value, ownerColumn, nameColumn);
                    sb.Append(')');
                }
            }

            return sb.ToString();
        }

        public bool HasExtraDependencies(ObjectType[] types)
        {
            foreach (var type in types)
            {
                List<Tuple<string, string>> typeObjs;
                if (m_ExtraDeps.TryGetValue(type, out typeObjs))
                    if (typeObjs.Count > 0)
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs (A,X), (A,Y), (B,Z) give (OWNER = 'A' AND NAME IN ('X', 'Y')) OR (OWNER = 'B' AND
        /// NAME IN ('Z')). After 1000 names, a new group opens for the same owner: 1500 names for A
        /// give groups of 1000 and 500. The final trim needs a non-empty list.
        /// </summary>
        private static void AddObjectList(StringBuilder sb, IEnumerable<Tuple<string, string>> list, string ownerColumn, string nameColumn)
        {
            string last = null;
            var i = 0;
            foreach (var o in list)
            {
                var s = o.Item1;
                if (last != s
                    || i >= c_MaxInclauseCount)
                {
                    if (last != null)
                    {
                        sb.Length -= 2; // remove last ', '
                        sb.Append(")) OR ");
                    }

                    sb.AppendFormat("({0} = '{1}' AND {2} IN (", ownerColumn, EscapeLiteral(s), nameColumn);
                    last = s;
                    i = 0;
                }

                sb.AppendFormat("'{0}', ", EscapeLiteral(o.Item2));
                i++;
            }

            sb.Length -= 2; // remove last ', '
            sb.Append("))");
        }

        /// <summary>
        /// Orders pairs by schema, then name, using string.CompareTo. This keeps each owner's names
        /// together for AddObjectList.
        /// </summary>
        private static int CompareObjects(Tuple<string, string> x, Tuple<string, string> y)
        {
            var ret = x.Item1.CompareTo(y.Item1);
            if (ret == 0)
                ret = x.Item2.CompareTo(y.Item2);
            return ret;
        }

        /// <summary>
        /// Returns the distinct schemas of the extra objects in first-seen order. Selected schemas
        /// never appear, because SetObjects filtered them out.
        /// </summary>
        public IList<string> GetExtraReferencedSchemas()
        {
            var result = new List<string>();

            foreach (var entry in m_ExtraDeps)
            {
                foreach (var tuple in entry.Value)
                {
                    if (!result.Contains(tuple.Item1))
                    {
                        result.Add(tuple.Item1);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Oracle rejects IN lists longer than 1000 expressions, so AddObjectList splits longer
        /// lists.
        /// </summary>
        private const int c_MaxInclauseCount = 1000;
        private readonly List<string> m_SchemasList;
        private string m_UsersList;
    }
}
