/*
 * A statement node that wraps a comment. Its IL offset is always -1 and the setter discards any
 * value, so StartIlOffset always reports -1. Equality, the hash and ToString all defer to the
 * wrapped comment.
 */
using System;

namespace Reflector.CodeModel.Memory
{
    public class CommentStatement : ICommentStatement
    {
        private IComment comment;
        public IComment Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            ICommentStatement commentStatement = obj as ICommentStatement;
            if (commentStatement != null)
            {
                if (!this.Comment.Equals(commentStatement.Comment))
                    return false;
                return true;
            }
            return false;
        }

        public int IlOffset
        {
            get { return -1; }
            set { }
        }

        public int StartIlOffset
        {
            get { return IlOffset; }
        }

        public override int GetHashCode()
        {
            return this.Comment.GetHashCode();
        }
        public override string ToString()
        {
            return this.Comment.ToString();
        }
    }
}
