/*
 * Abstract base for one step of a sync script: each subclass reports the difference it answers to
 * and its action type, and builds its SQL statements from the script information it is given at
 * construction.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    public abstract class Action
    {
        public abstract ISchemaObjectDifference TopLevelDifference { get; }
        public abstract ActionType ActionType { get; }

        internal abstract string ActionIdentifier { get; }

        /// <summary>
        /// Returns the statements for this step in run order; subclasses may return an empty list
        /// when there is nothing to script.
        /// </summary>
        internal abstract IList<string> GetSql();

        internal SyncScriptInformation ScriptInfo { get; private set; }

        internal Action(SyncScriptInformation scriptInfo)
        {
            ScriptInfo = scriptInfo;
        }

        /// <summary>
        /// Defaults to false and empty string below; subclasses override these only where they need
        /// different output.
        /// </summary>
        internal virtual bool EndSpecificationWithSlash
        {
            get { return false; }
        }

        internal virtual string AdvancedQueuing
        {
            get { return string.Empty; }
        }
    }
}
