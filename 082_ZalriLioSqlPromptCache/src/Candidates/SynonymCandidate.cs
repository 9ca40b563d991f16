/*
 * Represents a synonym that forwards most of its behaviour to the object it names. The target is
 * resolved lazily by name through a LazyCandidate on the server owner. Parameters, columns, type
 * name and completion are read from that target when it loads and is not itself a synonym;
 * otherwise they fall back to empty values or base behaviour. During completion, a nested naming
 * strategy substitutes the synonym for the target.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class SynonymCandidate : QualifiableCandidateBase, ISynonymCandidate, ITableDataType
    {
        private readonly ISchemaCandidate _owner;
        /// <summary>
        /// Resolves BaseName against serverOwner on demand; the cacheReferencedDatabase flag is
        /// passed through unchanged.
        /// </summary>
        private readonly LazyCandidate _referencedCandidate;

        /// <summary>
        /// Returns the target's parameters when the target is an IParameterHolder. Otherwise it
        /// returns a fresh empty list.
        /// </summary>
        public IList<IParameterCandidate> Parameters
        {
            get
            {
                var parameterHolder = _referencedCandidate.GetCandidate() as IParameterHolder;
                if (parameterHolder != null)
                {
                    return parameterHolder.Parameters;
                }

                return new List<IParameterCandidate>(0);
            }
        }

        public SynonymCandidate(string name, string baseName, ISchemaCandidate owner,
            IDatabaseCandidate serverOwner, bool cacheReferencedDatabase)
            : base(name)
        {
            BaseName = baseName;
            _owner = owner;
            // The object type stays DanglingSynonym until a caller sets SynonymType, typically once
            // the target's kind is known.
            SynonymType = SqlPromptObjectType.DanglingSynonym;
            _referencedCandidate = new LazyCandidate(BaseName, serverOwner, cacheReferencedDatabase);
        }

        /// <summary>
        /// The CREATE SYNONYM text is always emitted. When the force-loaded target has its own
        /// create script and is not another synonym, that script is appended after a marker
        /// comment. Excluding synonyms stops a chain of synonyms from recursing through each link.
        /// </summary>
        public string GetCreateScript(ICreationScriptCache scriptCache)
        {
            var createSql = $"CREATE SYNONYM {IdentifierNameUtils.BuildFullyQualifiedName(OwnerCandidateName, Name)}\nFOR {BaseName};\n";

            var candidateWithCreateScript = _referencedCandidate.GetCandidate(true) as ICandidateWithCreateScript;
            if (candidateWithCreateScript != null && !(candidateWithCreateScript is SynonymCandidate))
            {
                var baseObjectCreateSql = candidateWithCreateScript.GetCreateScript(scriptCache);
                return $"{createSql}\n-- Base object creation script\n{baseObjectCreateSql}";
            }

            return createSql;
        }

        public SqlPromptObjectType SynonymType { get; set; }

        /// <summary>
        /// Returns the referenced target rather than Owner, and passes forceLoadCandidate to the
        /// lazy lookup.
        /// </summary>
        public ICandidate GetOwnerCandidate(bool forceLoadCandidate)
        {
            return _referencedCandidate.GetCandidate(forceLoadCandidate);
        }

        public string BaseName { get; private set; }

        public override IDbObject Owner
        {
            get { return _owner; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SynonymType; }
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("SynonymNormal");
        }

        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            var candidate = _referencedCandidate.GetCandidate();
            if (candidate == null || candidate is SynonymCandidate)
            {
                // Referenced candidate could not be loaded or is itself a synonym
                return base.GetCompletionFragment(completer, context);
            }

            // The completer's naming strategy is swapped for one that maps the target to this
            // synonym. The finally block restores the original strategy even if completion throws,
            // so later completions are unaffected.
            var currentStrategy = completer.NamingStrategy;
            try
            {
                completer.NamingStrategy = new SynonymNamingStrategy(this, candidate, currentStrategy);
                return _referencedCandidate.GetCachedCandidate().GetCompletionFragment(completer, context);
            }
            finally
            {
                completer.NamingStrategy = currentStrategy;
            }
        }

        /// <summary>
        /// Wraps the caller's strategy. Only requests about the referenced object, matched by
        /// reference equality, are redirected to the synonym; everything else passes straight
        /// through, including escaping checks.
        /// </summary>
        private class SynonymNamingStrategy : INamingStrategy
        {
            private readonly ICandidate _referencedObject;
            private readonly ISynonymCandidate _synonymCandidate;
            private readonly INamingStrategy _underlyingStrategy;

            public SynonymNamingStrategy(ISynonymCandidate synonymCandidate, ICandidate referencedObject, INamingStrategy underlyingStrategy)
            {
                _synonymCandidate = synonymCandidate;
                _referencedObject = referencedObject;
                _underlyingStrategy = underlyingStrategy;
            }

            public bool IdentifierRequiresEscaping(string identifier)
            {
                return _underlyingStrategy.IdentifierRequiresEscaping(identifier);
            }

            /// <summary>
            /// For example, completing a target table Orders through a synonym OrdersSyn escapes
            /// OrdersSyn instead of Orders.
            /// </summary>
            public string GetEscapedName(ICandidate candidate)
            {
                if (candidate == _referencedObject)
                {
                    return _underlyingStrategy.GetEscapedName(_synonymCandidate);
                }
                else
                {
                    return _underlyingStrategy.GetEscapedName(candidate);
                }
            }

            public ICandidate GetCandidateToQualifyWith(ICandidate candidate)
            {
                if (candidate == _referencedObject)
                {
                    return _underlyingStrategy.GetCandidateToQualifyWith(_synonymCandidate);
                }
                else
                {
                    return _underlyingStrategy.GetCandidateToQualifyWith(candidate);
                }
            }
        }

        /// <summary>
        /// Empty string when the target is missing, is not table-like, or is another synonym.
        /// </summary>
        public string TypeName => this.FromTableCandidate(x => x.TypeName) ?? string.Empty;

        /// <summary>
        /// Each target column is wrapped in a ScriptedColumnCandidate tied to this synonym, keeping
        /// its column index, and the results are copied into a new list. With no usable target, the
        /// result is an empty list.
        /// </summary>
        public IEnumerable<IColumnCandidate> Columns => this.FromTableCandidate(x => x.Columns)
            ?.Select(x => new ScriptedColumnCandidate(x, this, x.ColumnIndex)).Cast<IColumnCandidate>().ToList()
            ?? new List<IColumnCandidate>(0);

        public void AddColumn(IColumnCandidate columnCandidate)
        {
            // Columns are derived from the target, so adding one directly throws.
            throw new NotImplementedException("Attempting to add a column to a synonym");
        }

        /// <summary>
        /// Shared guard for the table-like members. It returns default(T) unless the loaded target
        /// is an ITableDataType that is not a SynonymCandidate.
        /// </summary>
        T FromTableCandidate<T>(Func<ITableDataType, T> func)
        {
            if (!(_referencedCandidate.GetCandidate() is ITableDataType tableDataType))
                return default(T);
            if (tableDataType is SynonymCandidate)
                return default(T);

            return func(tableDataType);
        }
    }
}
