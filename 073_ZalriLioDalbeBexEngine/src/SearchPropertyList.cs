/*
 * Models a full-text search property list so that it can be compared, scripted and stored in
 * snapshots. Comparison checks the owner and the set of properties, and ComparePropertyLists
 * splits the differences into properties to add and properties to drop. Scripting creates the
 * empty list, adds each property, sets authorization and then appends permissions. The binary
 * writer and the reader constructor must keep the same field order. A deserialized object has no
 * Database until PatchUpAfterDeserialization runs, and that call also rebinds its permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;


namespace ZalriLio.DalbeBex.Engine
{   
    public class SearchPropertyList :
        DatabaseObjectWithAuthorization,
        IHasPermissions,
        ICanExistenceCheck,
        IPatchUpAfterDeserialization,
        ISqlComparable
    {
        public SearchPropertyList(string owner, string name, int id, bool caseSensitive, Database database)
        {
            Owner = owner;
            Name = name;
            ID = id;
            CaseSensitive = caseSensitive;
            Database = database;
            // Permissions is bound to this instance so that it can script grants against this list
            // later.
            Permissions = new Permissions(this);
            PropertyList = new List<SearchProperty>();
            ExtraScriptSources = new List<ScriptSource>();
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.SearchPropertyList; }
        }

        // An empty search property list is the same as another empty search property list, i.e. we don't care about the names
        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as SearchPropertyList;
            if (other == null) return false;

            // Any single difference from CompareWith, whether in the owner or in a property, makes
            // the two lists unequal.
            return !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable other, ComparisonContext context)
        {
            // The cast throws if the other object is not a SearchPropertyList, so callers must
            // only pair objects of the same type.
            return CompareWith((SearchPropertyList)other, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(SearchPropertyList other, ComparisonContext context)
        {
            // The owner comparison follows context.Options, which may relax how the two strings
            // must match.
            if (!Utils.IdenticalStrings(Owner, other.Owner, context.Options))
                yield return Difference(x => x.Owner, other);
            var list = PropertyList;
            var otherList = other.PropertyList;
            // Properties are matched by Name for reporting, and membership uses List.Contains,
            // which relies on SearchProperty equality. Each difference is tagged with both lists
            // as context.
            foreach (var difference in ListComparisonUtils.CompareLists(list,
                otherList, x => x.Name, (lst, prop) => lst.Contains(prop), "Search property"))
                yield return difference.AddContext(this, other);
        }

        EqualityDifference Difference<T>(
            System.Linq.Expressions.Expression<Func<SearchPropertyList, T>>
                propertyAccessorExpression, SearchPropertyList other)
        {
            return
                EqualityDifferenceFactory.Difference(
                    propertyAccessorExpression, this, other)
                    .AddContext(this, other);
        }

        /// <summary>
        /// This instance is the source and target is the list being changed. Given source {A,B} and
        /// target {B,C}, the result is add=[A] and remove=[C]. Both lookups use List.Contains, so
        /// each is a linear scan per property.
        /// </summary>
        internal void ComparePropertyLists(SearchPropertyList target,
            out List<SearchProperty> propertiesToAdd,
            out List<SearchProperty> propertiesToRemove)
        {
            propertiesToAdd =
                PropertyList
                .Where(prop => !target.PropertyList.Contains(prop)).ToList();

            propertiesToRemove =
                target.PropertyList
                .Where(prop => !PropertyList.Contains(prop)).ToList();
        }

        public List<SearchProperty> PropertyList { get; internal set; }
        public List<ScriptSource> ExtraScriptSources { get; internal set; }
        public Permissions Permissions { get; protected set; }

        /// <summary>
        /// Render out all the SQL used to describe a search property list.  
        /// </summary>
        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, Model.SqlServerVersioning.IFeatureChecker targetFeatures)
        {            
            Regions regions = new Regions();
            StringWriter sw = new StringWriter(options, targetFeatures, sqlSetOptions);
                        
            // Order matters: the list must exist before ALTER can add properties to it, and the
            // ownership change comes after the list is built.
            GetCreateEmptySQL(sw, options);
            GetAlterAddPropertiesSQL(sw, PropertyList);
            sw.AddErrorHandling(options);

            sw.AddBatch(new AlterAuthorizationStatement(this));
            sw.AddErrorHandling(options);


            // A region is added only when some SQL was written. Permissions go into their own
            // regions after this one.
            if (sw.Length != 0)
                regions.Add(new Region("Search Property List", sw.ToString()));
            this.Permissions.ScriptObjectPermissions(sw, regions, options, targetFeatures);

            return regions;
        }

        internal void GetCreateEmptySQL(ISqlSectionBuilder sw, Options options)
        {
            string sqlTxt = string.Format(@"CREATE SEARCH PROPERTY LIST {0};", QuoteName(Name));

            // The CREATE text goes through ExistenceChecker.AddCreateTestIfNeeded, which can wrap
            // it in a test depending on options.
            sw.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(this, sqlTxt, options), BatchType.DataDefinition, ((ITSqlObject)this).ObjectType));
        }

        internal void GetAlterAddPropertiesSQL(ISqlSectionBuilder sw, List<SearchProperty> propertyList)
        {
            // An empty list adds no batch at all rather than an empty one.
            if (!propertyList.Any()) return;

            StringBuilder txt = new StringBuilder();
            // Every property becomes one ALTER ... ADD statement, and all of them go into a single
            // batch. The name and description are escaped as literals, while the GUID and integer
            // ID are inserted as they are.
            foreach (var prop in propertyList)
            {
                txt.AppendFormat(@"ALTER SEARCH PROPERTY LIST {0} ADD '{1}'
   WITH ( PROPERTY_SET_GUID = '{2}', PROPERTY_INT_ID = {3}, PROPERTY_DESCRIPTION = '{4}' );
", QuoteName(Name), EscapeLiteral(prop.Name), prop.GuidOfSet, prop.IdInSet, EscapeLiteral(prop.Description));
            }
            sw.AddBatch(new ArbitrarySqlStatement(txt.ToString(), BatchType.DataDefinition, ((ITSqlObject)this).ObjectType));
        }

        internal void GetAlterRemovePropertiesSQL(ISqlSectionBuilder sw, List<SearchProperty> propertyList)
        {
            // As with adding, an empty list writes nothing. Otherwise one DROP statement per
            // property is written into a single batch.
            if (!propertyList.Any()) return;

            StringBuilder txt = new StringBuilder();
            foreach (var prop in propertyList)
            {
                txt.AppendFormat(@"ALTER SEARCH PROPERTY LIST {0} DROP '{1}';
", QuoteName(Name), EscapeLiteral(prop.Name));
            }
            sw.AddBatch(new ArbitrarySqlStatement(txt.ToString(), BatchType.DataDefinition, ((ITSqlObject)this).ObjectType));
        }

        static string QuoteName(string name)
        {
            // Closing brackets are doubled so that the name stays one identifier: "a]b" becomes
            // "[a]]b]", and null becomes "[]".
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        static string EscapeLiteral(string text)
        {
            // Single quotes are doubled, so "it's" becomes "it''s". A null value stays null, and
            // AppendFormat then writes nothing in its place.
            return text == null ? null : text.Replace("'", "''");
        }

        #region Snapshot Serializing
        public override string AlterAuthorizationClassType
        {
            get { return "SEARCH PROPERTY LIST"; }
        }

        /// <summary>
        /// Serializes a representation of the object to a stream
        /// </summary>
        /// <param name="writer">The BinaryWriter to write the object to</param>
        internal void Serialize(NullableBinaryWriter writer)
        {
            // The write order here must match the reader constructor exactly: permissions,
            // version, name, owner, property count and properties, extra count, and then the two
            // script sources.
            Permissions.Serialize(writer);

            const float version = 13.32f;
            writer.Write(version);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(PropertyList.Count);
            foreach (var prop in PropertyList)
            {
                prop.Serialize(writer);
            }
            writer.Write(ExtraScriptSources.Count);
            SerializeScriptSources(writer);
        }

        void SerializeScriptSources(NullableBinaryWriter writer)
        {
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
        }

        /// <summary>
        /// Unserializes a search property list from the stream. The end result is a 
        /// snapshot where the object is a perfect clone of the original serialized object.
        /// </summary>
        /// <param name="reader">The BinaryReader to read the object from</param>
        public SearchPropertyList(NullableBinaryReader reader)
        {
            Permissions = new Permissions(reader);
            var version = reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            // The property count written by Serialize decides how many SearchProperty records are
            // read next.
            var propertyCount = reader.ReadInt32();
            PropertyList = new List<SearchProperty>(propertyCount);
            for (var i = 0; i < propertyCount; i++)
            {
                PropertyList.Add(new SearchProperty(reader));
            }

            // This count only sets the list's capacity. No items are read into the list.
            var extraScriptSourceCount = reader.ReadInt32();
            ExtraScriptSources = new List<ScriptSource>(extraScriptSourceCount);

            // Snapshots written with a version below 11.45 carry no script sources, so reading
            // them is skipped for those snapshots.
            if (version >= 11.45f)
            {
                DeserializeScriptSources(reader);
            }
        }

        private void DeserializeScriptSources(NullableBinaryReader reader)
        {
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        #endregion

        /// <summary>
        /// This must run after the reader constructor, which does not set Database, and before
        /// anything uses the database or permissions.
        /// </summary>
        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
        }
    }
}
