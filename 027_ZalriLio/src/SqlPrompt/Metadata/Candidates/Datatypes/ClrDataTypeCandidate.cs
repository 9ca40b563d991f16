/*
 * Describes a CLR data type offered as a completion. Scalar defaults and comparability come from
 * the shared name tables, it is never parametrizable, and it shows the user-defined type icon.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    using ZalriLio.SqlPrompt.Metadata.ResourceCache;

    public class ClrDataTypeCandidate : DataTypeCandidateBase, IScalarDataType
    {
        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.ClrDataType;

        public string ParameterDefault => DataTypeDefaults.GetDefault(Name);

        public string InsertDefault => DataTypeDefaults.GetInsertDefault(Name);

        public bool Parametrizable => false;

        public bool IsComparable => ComparableTypeUtils.IsTypeComparable(Name);

        public ClrDataTypeCandidate(string name, ISchemaCandidate owner) : base(name, owner)
        {
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("UserDefinedTypeNormal");
        }

        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            // Inside a "clrtypename" node, a built-in type name completes to its raw TypeName and
            // skips the completer's data-type handling; a missing node or parent counts as no
            // match.
            if (IsBuiltInDataType && context.Node?.Parent?.IsNamed("clrtypename") == true)
            {
                return new IndexedCompletionFragment(TypeName, context.StartIndex, context.EndIndex);
            }

            return base.GetCompletionFragment(completer, context);
        }
    }
}
