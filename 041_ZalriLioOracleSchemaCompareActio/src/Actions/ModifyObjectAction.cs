/*
 * Generic modify action that hands scripting to a supplied function. The constructor stores the
 * difference, the scripter, the action type and a PL/SQL flag. GetSql calls the scripter and
 * flattens the statements of every region it returns, in order, into one read-only list. The same
 * class serves any schema object type, with ActionType and the slash terminator taken from the
 * constructor arguments rather than fixed per class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyObjectAction<TObj, TDiff> : ModifyAction<TObj, TDiff>
                                                                   where TObj : class, ISchemaObject
                                                                   where TDiff : SchemaObjectDifference<TObj>
    {
        private readonly TDiff m_Difference;
        private readonly Func<TDiff, ScriptInformation, RegionCollection> m_Scripter;
        private readonly ActionType m_ActionType;
        private readonly bool m_PLSQLCreate;

        public ModifyObjectAction(TDiff difference, SyncScriptInformation scriptinfo, 
                                  Func<TDiff, ScriptInformation, RegionCollection> scripter, 
                                  ActionType actionType,
                                  bool plsqlCreate = false)
            : base(difference, scriptinfo)
        {
            // A null difference only trips a debug assertion; the constructor still stores it.
            if (difference == null)
            {
                System.Diagnostics.Debug.Assert(false);
            }
            m_Difference = difference;
            m_Scripter = scripter;
            m_ActionType = actionType;
            m_PLSQLCreate = plsqlCreate;
        }

        /// <summary>
        /// Get the kind of action this is.
        /// </summary>
        public override ActionType ActionType
        {
            get { return m_ActionType; }
        }

        internal override bool EndSpecificationWithSlash
        {
            get { return m_PLSQLCreate; }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "This argument is not a parameter to the method.")]
        internal override IList<string> GetSql()
        {
            var result = new List<string>();
            // The scripter expects a ScriptInformation, so the base class's script info is cast
            // before the call.
            var scriptInfo = (ScriptInformation)ScriptInfo;
            foreach (var r in m_Scripter(m_Difference, scriptInfo))
            {
                result.AddRange(r.Statements);
            }
            // Returned read-only, so callers cannot add statements to it.
            return result.AsReadOnly();
        }

    }
}
