/*
 * Models a full-text stoplist: an owner, a case-sensitivity flag and per-language stopword sets.
 * It can be built from flags, copied from another stoplist or read from a binary snapshot; a
 * snapshot-read instance gets its Stopwords only once PatchUpAfterDeserialization receives the
 * system stoplist. Comparison yields a lazy sequence of differences that Equals checks for
 * emptiness. Scripting emits a CREATE statement, then one ALTER per stopword: only the differences
 * from the system stoplist when based on it, otherwise every word.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using ZalriLio.DalbeBex.Engine.Deployment;
    using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
    using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
    using ZalriLio.DalbeBex.Engine.Model;
    using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
    using ZalriLio.DalbeBex.Engine.Registration;
    using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;

    public sealed class FullTextStoplist : DatabaseObjectWithAuthorization, ISqlComparable
    {
        private readonly List<ScriptSource> m_AlterStoplistScriptSources = new List<ScriptSource>();
        private FullTextStopwords.StopwordDataFromDeserialization m_StopwordDataFromDeserialization;

        /// <summary>
        /// Starts either from the system stoplist or empty, depending on fromSystemStoplist.
        /// </summary>
        internal FullTextStoplist(string name, bool caseSensitive, bool fromSystemStoplist, FullTextStopwords systemStoplist)
        {
            this.Name = name;
            this.CaseSensitive = caseSensitive;
            this.Stopwords = new FullTextStopwords(fromSystemStoplist, systemStoplist);
        }

        /// <summary>
        /// With a source stoplist, its words and its system-stoplist basis are copied; with null,
        /// the stopwords start empty and not based on the system stoplist.
        /// </summary>
        internal FullTextStoplist(string name, bool caseSensitive, FullTextStoplist fromStoplist, FullTextStopwords systemStoplist)
        {
            this.Name = name;
            this.CaseSensitive = caseSensitive;
            if (fromStoplist != null)
            {
                this.Stopwords = new FullTextStopwords(fromStoplist.Stopwords, fromStoplist.Stopwords.BasedOnSystemStoplist, systemStoplist);
            }
            else
            {
                this.Stopwords = new FullTextStopwords(false, systemStoplist);
            }
        }

        /// <summary>
        /// Field order must match Serialize. Stopwords stays unset here: the raw data is buffered
        /// until PatchUpAfterDeserialization supplies the system stoplist. Snapshots whose leading
        /// version value is below 11.45 carry no script sources, and those are left unread.
        /// </summary>
        internal FullTextStoplist(NullableBinaryReader reader)
        {
            float version = reader.ReadSingle();
            this.Name = reader.ReadString();
            this.Owner = reader.ReadString();
            this.CaseSensitive = reader.ReadCaseSensitivityBoolean();
            this.m_StopwordDataFromDeserialization = new FullTextStopwords.StopwordDataFromDeserialization(reader);
            if (version >= 11.45f)
            {
                this.DeserializeScriptSources(reader);
            }
        }

        /// <summary>
        /// Each word gets its own batch followed by error handling, and the return value counts
        /// those statements. Words are sorted ordinally so the script is stable regardless of set
        /// order. Example: key 1033 with {"b","a"} and add true gives two ADD statements, "a"
        /// first, for LANGUAGE 1033, and returns 2.
        /// </summary>
        internal int AddAlterStoplistStopwords(ISqlSectionBuilder sqlBuilder, IEnumerable<KeyValuePair<int, HashSet<string>>> alterations, Options options, bool add)
        {
            int statementCount = 0;
            foreach (KeyValuePair<int, HashSet<string>> pair in alterations)
            {
                foreach (string str in pair.Value.OrderBy<string, string>(s => s, StringComparer.Ordinal))
                {
                    string arbitrary = string.Format("ALTER FULLTEXT STOPLIST {0} {1} {2} LANGUAGE {3};", new object[] { Utils.EncloseInSquareBrackets(this.FullyQualifiedName), add ? "ADD" : "DROP", SqlScriptsHelper.SQLString(str), pair.Key });
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(arbitrary, BatchType.DataDefinition, this.ObjectType, null));
                    sqlBuilder.AddErrorHandling(options);
                    statementCount++;
                }
            }
            return statementCount;
        }

        /// <summary>
        /// Iterator: differences are produced only as the caller enumerates, so a caller can stop
        /// at the first one. Name and owner are compared under the options' string rules.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<EqualityDifference> CompareWith(FullTextStoplist targetStoplist, ComparisonContext context)
        {
            if (!Utils.IdenticalStrings(this.Name, targetStoplist.Name, context.Options))
            {
                yield return this.Difference(stoplist => stoplist.Name, targetStoplist);
            }
            if (!Utils.IdenticalStrings(this.Owner, targetStoplist.Owner, context.Options))
            {
                yield return this.Difference(stoplist => stoplist.Owner, targetStoplist);
            }
            foreach (KeyValuePair<int, HashSet<string>> langKVP in this.Stopwords.InternalEnumerable)
            {
                HashSet<string> targetWords = targetStoplist.Stopwords.GetWordsInternal(langKVP.Key);
                // A language missing from the target is one difference; otherwise counts are
                // compared before the costlier intersection.
                if (targetWords == null)
                {
                    yield return this.Difference("Words for language", langKVP.Key, null, targetStoplist);
                }
                else if (langKVP.Value.Count != targetWords.Count)
                {
                    yield return this.Difference("Word count different for language", langKVP.Value.Count, targetWords.Count, targetStoplist);
                }
                else
                {
                    // Equal counts with fewer shared words than the count means at least one word
                    // differs.
                    int sharedWordCount = langKVP.Value.Intersect<string>(targetWords).Count<string>();
                    if (langKVP.Value.Count != sharedWordCount)
                    {
                        yield return this.Difference("Words for language " + langKVP.Key, sharedWordCount, 0, targetStoplist);
                    }
                }
            }
            // Languages present only in the target, which the loop above never visits.
            foreach (int targetLang in from targetLang in targetStoplist.Stopwords.Languages
                where !this.Stopwords.Languages.Contains(targetLang)
                select targetLang)
            {
                yield return this.Difference("Words for language", null, targetLang, targetStoplist);
            }
        }

        private void DeserializeScriptSources(NullableBinaryReader reader)
        {
            this.ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            this.ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        private EqualityDifference Difference(string name, object valueIn1, object valueIn2, FullTextStoplist other) => 
            EqualityDifferenceFactory.AddContext<FullTextStoplist>(new EqualityDifference(name, valueIn1, valueIn2), this, other);

        private EqualityDifference Difference<T>(Expression<Func<FullTextStoplist, T>> propertyAccessorExpression, FullTextStoplist other) => 
            EqualityDifferenceFactory.AddContext<FullTextStoplist>(EqualityDifferenceFactory.Difference<FullTextStoplist, T>(propertyAccessorExpression, this, other), this, other);

        /// <summary>
        /// Any stops at the first yielded difference, so the full comparison runs only when the
        /// stoplists match. A target of another type is never equal.
        /// </summary>
        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            FullTextStoplist objB = target as FullTextStoplist;
            return ((objB != null) && !Enumerable.Any<EqualityDifference>(this.CompareWith(objB, context)));
        }

        /// <summary>
        /// Returns the number of ALTER statements written, which ScriptObject uses to decide
        /// whether to emit a Stopwords region. With a system-stoplist basis, only the additions and
        /// removals relative to systemStoplist are scripted; otherwise every word is added.
        /// </summary>
        internal int GetAlterSQL(ISqlSectionBuilder block, Options options, FullTextStopwords systemStoplist)
        {
            int statementCount = 0;
            if (this.Stopwords.BasedOnSystemStoplist)
            {
                statementCount += this.AddAlterStoplistStopwords(block, this.Stopwords.GetAdditions(systemStoplist), options, true);
                statementCount += this.AddAlterStoplistStopwords(block, this.Stopwords.GetRemovals(systemStoplist), options, false);
                return statementCount;
            }
            return (statementCount + this.AddAlterStoplistStopwords(block, this.Stopwords.InternalEnumerable, options, true));
        }

        /// <summary>
        /// Builds CREATE FULLTEXT STOPLIST with FROM SYSTEM STOPLIST when based on it and
        /// AUTHORIZATION only for a non-null owner, then lets ExistenceChecker wrap the text in a
        /// create test when the options call for one.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            StringBuilder sqlText = new StringBuilder();
            sqlText.Append("CREATE FULLTEXT STOPLIST ");
            sqlText.Append(Utils.EncloseInSquareBrackets(this.FullyQualifiedName));
            if (this.Stopwords.BasedOnSystemStoplist)
            {
                sqlText.Append("\r\nFROM SYSTEM STOPLIST");
            }
            if (this.Owner != null)
            {
                sqlText.Append("\r\nAUTHORIZATION ");
                sqlText.Append(Utils.EncloseInSquareBrackets(this.Owner));
            }
            sqlText.Append(";");
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.ExistenceChecker.AddCreateTestIfNeeded(this, sqlText.ToString(), options), BatchType.DataDefinition, this.ObjectType, null));
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// The cast throws when other is a different comparable type.
        /// </summary>
        System.Collections.Generic.IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable other, ComparisonContext context) => 
            this.CompareWith((FullTextStoplist) other, context);

        /// <summary>
        /// Must run after snapshot loading and before Stopwords is read. It builds the stopwords
        /// from the buffered data and clears the buffer, so a repeat call only resets Database.
        /// </summary>
        internal void PatchUpAfterDeserialization(Database db, FullTextStopwords systemStoplist)
        {
            base.Database = db;
            if (this.m_StopwordDataFromDeserialization != null)
            {
                this.Stopwords = new FullTextStopwords(this.m_StopwordDataFromDeserialization, systemStoplist);
                this.m_StopwordDataFromDeserialization = null;
            }
        }

        /// <summary>
        /// Database must already be set, since its server version selects the system stoplist the
        /// ALTER statements are diffed against.
        /// </summary>
        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            Regions regions = new Regions();
            StringWriter sqlWriter = new StringWriter(options, targetFeatures, sqlSetOptions);
            this.GetSql(sqlWriter, options);
            regions.Add(new Region("Full text stoplist", sqlWriter.ToString()));
            // Clears the writer so the Stopwords region does not repeat the CREATE text.
            sqlWriter.Length = 0;
            int statementCount = this.GetAlterSQL(sqlWriter, options, SystemStoplistProvider.GetSystemStoplist(base.Database.ServerVersionNumber));
            if (statementCount > 0)
            {
                regions.Add(new Region("Stopwords", sqlWriter.ToString()));
            }
            return regions;
        }

        /// <summary>
        /// The version written here is at least 11.45, so the reader constructor also reads back
        /// the two script sources written last.
        /// </summary>
        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(this.Name);
            writer.Write(this.Owner);
            writer.Write(this.CaseSensitive);
            this.Stopwords.Serialize(writer);
            this.SerializeScriptSources(writer);
        }

        /// <summary>
        /// The order, main source then authorization source, must match DeserializeScriptSources.
        /// </summary>
        private void SerializeScriptSources(NullableBinaryWriter writer)
        {
            ScriptSourceToSnapshot.SerializeScriptSource(writer, this.ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, this.ScriptSourceAuthorization);
        }

        internal List<ScriptSource> AlterStoplistScriptSources =>
            this.m_AlterStoplistScriptSources;

        public FullTextStopwords Stopwords { get; private set; }

        /// <summary>
        /// The plain name is used unqualified and wrapped in brackets where scripted.
        /// </summary>
        public override string FullyQualifiedName =>
            this.Name;

        public override ZalriLio.DalbeBex.Engine.ObjectType ObjectType =>
            ObjectType.FullTextStoplist;

        /// <summary>
        /// The class type that ALTER AUTHORIZATION statements use for this object.
        /// </summary>
        public override string AlterAuthorizationClassType =>
            "FULLTEXT STOPLIST";
    }
}
