/*
 * A node in a tree of securable class names offered for completion. Each child it creates is
 * another SecurableClassCandidate whose parent is this node, and each node reports the
 * SecurableClass object type.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class SecurableClassCandidate : AbstractTreeNodeCandidate
    {
        public SecurableClassCandidate(string candidateString, SecurableClassCandidate parent)
            : base(candidateString, parent)
        {
        }

        protected override AbstractTreeNodeCandidate CreateChild(string candidateString)
        {
            return new SecurableClassCandidate(candidateString, this);
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.SecurableClass; }
        }
    }
}
