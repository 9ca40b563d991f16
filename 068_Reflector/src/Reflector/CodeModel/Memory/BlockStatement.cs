/*
 * An in-memory node for a braced sequence of statements, with the list created on first access.
 * Equality compares the statements one by one in order. ToString prints each statement's text
 * between braces, indented by one tab on every line. StartIlOffset scans the statements for an
 * offset to report in place of the block's own.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
    public class BlockStatement : Statement, IBlockStatement
    {
        private IStatementCollection statements;

        public IStatementCollection Statements
        {
            get
            {
                if (this.statements == null)
                    this.statements = new StatementCollection();
                return this.statements;
            }
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IBlockStatement block = obj as IBlockStatement;
            if (block != null)
            {
                if (this.Statements.Count != block.Statements.Count)
                    return false;
                for (int i = 0; i < this.Statements.Count; ++i)
                    if (!this.Statements[i].Equals(block.Statements[i]))
                        return false;
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Delegates to the collection object's own hash, not to the hashes of the statements
            // it holds.
            return this.Statements.GetHashCode();
        }
        public override string ToString()
        {
            string result;
            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                writer.WriteLine("{");
                // Null entries are tolerated here and print as a placeholder line.
                foreach (IStatement stmt in this.Statements)
                {
                    if (stmt == null)
                    {
                        writer.Write("<statement>");
                        writer.WriteLine();
                    }
                    else
                    {
                        // Splitting the child's text into lines gives every line the extra tab,
                        // not just the first. The Peek check stops before a trailing newline would
                        // add an empty indented line. Example: a child that prints break followed
                        // by a newline becomes one line, a tab and then break.
                        using (StringReader str = new StringReader(stmt.ToString()))
                        {
                            while (str.Peek() != -1)
                            {
                                writer.WriteLine("\t" + str.ReadLine());
                            }
                        }
                    }
                }
                writer.Write("}");
                writer.WriteLine();
                result = writer.ToString();
            }
            return result;
        }
        public override int StartIlOffset
        {
            get
            {
                int result = base.StartIlOffset;
                // Reads the field rather than the property, so an untouched block does not
                // allocate an empty list.
                if (null != statements && statements.Count > 0)
                {
                    // Stops at the first non-null statement whose non-negative offset beats the
                    // current result, so later statements are not examined. Example: own offset -1
                    // and statement offsets -1, 8 and 3 give 8.
                    foreach (IStatement stmt in Statements)
                    {
                        if (null != stmt)
                        {
                            int ofs = stmt.StartIlOffset;
                            if (ofs >= 0 && (result < 0 || ofs < result))
                            {
                                result = ofs;
                                break;
                            }
                        }
                    }
                }
                return result;
            }
        }
    }
}
