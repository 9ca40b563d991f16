/*
 * Shared base for data-type candidates. Built-in types, recognised through the Datatype table, get
 * no owner and canonical casing, while other types keep their schema owner; completion is handed
 * to the completer's CompleteDataType.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SQLPrompt.Utilities;
using System.Drawing;

namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    using ZalriLio.SqlPrompt.Metadata.ResourceCache;

    public abstract class DataTypeCandidateBase : DbObjectBase, IDataType
    {
        private readonly ISchemaCandidate m_Owner;

        public string TypeName { get; }

        public override IDbObject Owner => m_Owner;
        public override ICandidate OwnerCandidate => m_Owner;

        public bool IsBuiltInDataType => Datatype.IsBuiltInDataType(Name);

        public override string CompletionName
        {
            get
            {
                // Example: a type named "bigint" completes as "BigInt"; names that are not built
                // in are returned as given.
                if (IsBuiltInDataType)
                    return Datatype.GetCamelCase(Name);
                return Name;
            }
        }

        protected DataTypeCandidateBase(string name, ISchemaCandidate owner) : base(name)
        {
            TypeName = name;
            // Dropping the owner for built-ins leaves HasOwner false, so built-in types compare
            // and hash by type and name alone.
            if (!IsBuiltInDataType)
                m_Owner = owner;
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("BuiltInDataTypeNormal");
        }

        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            return completer.CompleteDataType(this, context);
        }
    }
}
