/*
 * Represents a user name as a completion candidate with no owner, and its name, completion name
 * and completion text are all the same string it was built with.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    using System;
    using ZalriLio.DalbeBex.Engine;

    public class BuiltInUserCandidate : AbstractCandidate
    {
        private readonly string name;

        internal BuiltInUserCandidate(string name)
        {
            // A null name is rejected here because every name-based property returns this field
            // unchanged.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
        }

        public override string Name
        {
            get { return name; }
        }

        public override bool HasOwner
        {
            get { return false; }
        }

        /// <summary>
        /// Owner is null to match HasOwner being false.
        /// </summary>
        public override string Owner
        {
            get
            {
                return null;
            }
        }

        public override string CompletionName
        {
            get { return name; }
        }

        public override string CompletionText
        {
            get { return name; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.User; }
        }

        public override bool IsSystemObject
        {
            get { return false; }
        }
    }
}
