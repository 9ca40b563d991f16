/*
 * Policy attached to one table, holding the action, scope, compression level, tiering target and
 * the condition that triggers it. Unlike the other objects here, FullyQualifiedName is a stored
 * value with an internal setter rather than one derived from Name. Parent is fixed by the
 * constructor.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public class IlmPolicy : IIlmPolicy
    {
        public IlmPolicy(ITable parent)
        {
            Parent = parent;
        }

        public ISchemaCompareDatabase Database { get; internal set; }

        public string Name { get; internal set; }

        public string FullyQualifiedName { get; internal set; }

        public ITable Parent { get; private set; }

        public bool Enabled { get; set; }

        public IlmPolicyActionType ActionType { get; internal set; }

        public IlmPolicyScope Scope { get; internal set; }

        public CompressionLevel CompressionLevel { get; internal set; }

        public string TierTableSpace { get; internal set; }

        public bool TierReadOnly { get; internal set; }

        public IlmPolicyConditionType ConditionType { get; internal set; }

        public int ConditionDays { get; internal set; }

        public string CustomFunction { get; internal set; }
    }
}
