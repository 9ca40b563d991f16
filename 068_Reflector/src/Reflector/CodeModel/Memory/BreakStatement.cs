/*
 * A statement node for a break, with no data of its own. Any IBreakStatement counts as equal, so
 * the hash is the constant 0 to match, and ToString prints break followed by a newline.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
    public class BreakStatement : Statement, IBreakStatement
    {
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IBreakStatement other = obj as IBreakStatement;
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
                writer.Write("break");
                writer.WriteLine();
                result = writer.ToString();
            }
            return result;
        }
    }
}
