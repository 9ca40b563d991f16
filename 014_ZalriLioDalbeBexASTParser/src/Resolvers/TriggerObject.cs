/*
 * Represents a trigger's pseudo-table as an SQL object. It is a table named by the lower-cased
 * trigger table type, with empty schema, database and server names, and it always exists and
 * reports itself as case-insensitive. BaseObject resolves the trigger's target table on first read
 * and caches it. Two instances are equal only when they share the trigger type and the very same
 * Trigger instance.
 */
using System;
using System.Globalization;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    internal sealed class TriggerObject : ISqlObject, IEquatable<ISqlObject>
    {
        private readonly Trigger m_Trigger;
        private readonly TriggerTableType m_TriggerType;

        private ISqlObject m_ResolvedTriggerTable;

        internal TriggerObject(TriggerTableType triggerType, Trigger trigger)
        {
            m_TriggerType = triggerType;
            m_Trigger = trigger;
        }

        #region ISqlObject Members

        public ISqlObject BaseObject
        {
            get
            {
                // A null result is not cached, so resolution is retried on the next read.
                if (m_ResolvedTriggerTable == null && m_Trigger.TriggerTable != null)
                    m_ResolvedTriggerTable = m_Trigger.TriggerTable.Resolve();
                return m_ResolvedTriggerTable;
            }
        }

        public string AliasedTo => m_TriggerType.ToString().ToLowerInvariant();

        public Element DerivedFrom => m_Trigger;

        public string Object => AliasedTo;

        public string Schema => string.Empty;

        public string Database => string.Empty;

        public string Server => string.Empty;

        public SqlObjectType Type => SqlObjectType.Table;

        public bool CaseSensitive => false;

        public CultureInfo Culture => CultureInfo.InvariantCulture;

        public bool Exists => true;

        public override bool Equals(object obj)
        {
            return Equals(obj as ISqlObject);
        }

        public bool Equals(ISqlObject obj)
        {
            var triggerObject = obj as TriggerObject;
            if (triggerObject == null)
                return false;
            // Compares the triggers by reference, not by value.
            return triggerObject.m_TriggerType == m_TriggerType && ((object) triggerObject.m_Trigger == m_Trigger);
        }

        public override int GetHashCode()
        {
            // Uses only the trigger type, which equal instances always share.
            return m_TriggerType.GetHashCode();
        }

        #endregion
    }
}
