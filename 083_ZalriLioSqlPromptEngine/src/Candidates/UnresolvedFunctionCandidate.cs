/*
 * Stands in for a function that semantic analysis could not resolve, built from its parsed
 * declared name and an optional alias. Name and owner come from the name parser unless an alias is
 * set. It reports an unknown function type, no parameters, no return columns and no Function
 * object.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents a function that couldn't be resolved by semantic analysis.
    /// </summary>
    public class UnresolvedFunctionCandidate : AbstractCandidate, IFunctionInfo, IParameterHolderInfo
    {
        private ObjectNameParser  _parser;
        private string _alias;

        internal UnresolvedFunctionCandidate(ObjectNameParser declaredName, string alias)
        {
            // A null declared name is rejected here, since Name and Owner read from the parser
            // whenever there is no alias.
            if (declaredName == null) throw new ArgumentNullException("declaredName");
            _parser = declaredName;
            _alias = alias;
        }

        public override string   Name { get { return (null != _alias) ? (_alias) : (_parser.TableName); } }
        /// <summary>
        /// With an alias, HasOwner is false and Owner is null even when the declared name has an
        /// owner part. Without an alias, HasOwner follows whether the parser found an owner.
        /// </summary>
        public override bool     HasOwner { get { return (null == _alias) && (null != _parser.OwnerName); } }
        public override string   Owner { get { return (null == _alias) ? (_parser.OwnerName) : (null); } }
        public override string   CompletionName { get { return Name; } }
        public override string   CompletionText { get { return Name; } }
        public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Function; } }
        public override bool     IsSystemObject { get { return false; } }
        public override bool     IsUnresolved { get { return true; } }
        public System.Collections.Generic.IList<ICandidate> Parameters { get { return s_Empty; } }
        public FunctionType  FunctionType { get { return FunctionType.Unknown; } }
        /// <summary>
        /// The return columns come from FunctionCandidate's shared empty list, not from the list
        /// that Parameters uses.
        /// </summary>
        public System.Collections.Generic.IList<ICandidate> ReturnColumns { get { return FunctionCandidate.s_Empty; } }

        public Function Function
        {
            get { return null; }
        }
    }
}
