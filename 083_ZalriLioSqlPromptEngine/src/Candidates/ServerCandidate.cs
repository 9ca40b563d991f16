/*
 * A server instance name offered as a completion candidate. The name is fixed at construction and
 * must be non-null and non-empty. It serves as the candidate name, the listed text and the
 * inserted text; the candidate has no owner and is never a system object.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class ServerCandidate : AbstractCandidate
    {
        private string name;

        internal ServerCandidate(string name)
        {
            // Null and empty names are rejected with different exception types:
            // ArgumentNullException for null, ArgumentException for empty.
            if (name == null)
                throw new ArgumentNullException("name", "SQL Server instance name cannot be null.");
            if (name.Length == 0)
                throw new ArgumentException("Cannot use an empty string as a SQL Server instance name.", "name");

            this.name = name;
        }

        #region AbstractCandidate Overrides

        public override string Name
        {
            get { return name; }
        }


        public override bool HasOwner
        {
            get { return false; }
        }


        public override string Owner
        {
            get { return null; }
        }


        public override string CompletionName
        {
            get { return Name; }
        }


        public override string CompletionText
        {
            get { return Name; }
        }


        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Server; }
        }


        public override bool IsSystemObject
        {
            get { return false; }
        }

        #endregion
    }
}
