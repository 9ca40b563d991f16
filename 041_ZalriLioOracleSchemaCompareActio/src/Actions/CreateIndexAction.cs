/*
 * Creates an index in the target from its source definition. The public constructor hands
 * IndexScripter.ScriptObject to the base as the scripter, with isPlsql false. GetSql overrides the
 * base's region-based output and calls IndexScripter.GetCreationSql directly instead.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System;
    using System.Collections.Generic;
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    /// <summary>
    /// Create an index in the target database.
    /// </summary>
    internal sealed class CreateIndexAction : CreateObjectAction<IIndex>
    {
        public override ActionType ActionType => ActionType.CreateObject;

        /// <summary>
        /// Construct CreateIndexAction to add indexes.
        /// </summary>
        /// <param name="d">difference corresponding to index.</param>
        /// <param name="syncScriptInformation">object name mapping</param>
        public CreateIndexAction(SchemaObjectDifference<IIndex> d, SyncScriptInformation syncScriptInformation)
            : this(d, IndexScripter.ScriptObject, syncScriptInformation)
        {
        }

        /// <summary>
        /// This constructor only forwards to the base; it exists so the public constructor can pass
        /// a fixed scripter.
        /// </summary>
        private CreateIndexAction(SchemaObjectDifference<IIndex> d, Func<IIndex, ScriptInformation, RegionCollection> scripter, SyncScriptInformation syncScriptInformation)
            : base(d, scripter, false, syncScriptInformation)
        {
        }

        internal override IList<string> GetSql()
        {
            // The source index is always scripted, and a single statement is returned.
            var sql = IndexScripter.GetCreationSql(Difference.ObjectInSource, false, true, ScriptInfo);
            return new[] { sql };
        }
    }
}
