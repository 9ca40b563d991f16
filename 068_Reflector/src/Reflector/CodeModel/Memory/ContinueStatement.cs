/*
 * A statement node for a continue, with no data of its own. Every IContinueStatement is equal to
 * it, the hash is the constant 0 to match, and ToString prints continue followed by a newline.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
    public class ContinueStatement : Statement, IContinueStatement
    {
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IContinueStatement other = obj as IContinueStatement;
            if (other != null)
                return true;
            return false;
        }
        public override int GetHashCode()
        {
            return 0;
        }
        public override string ToString()
        {
            string result;
            using (StringWriter writer = new StringWriter())
            {
                writer.Write("continue");
                writer.WriteLine();
                result = writer.ToString();
            }
            return result;
        }
    }
}
