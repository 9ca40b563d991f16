/*
 * Alternation whose alternatives are the lines of a text file, each kept as a literal. The
 * constructor reads the file at once: the name, minus one surrounding pair of double quotes, is
 * combined with the CustomDatafilesFolder option and read as UTF-8. A missing file or an invalid
 * path raises ParseError, and an empty file yields one empty-string alternative. Clones reuse the
 * node list instead of rereading.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which matches one case per line in a file
    internal class REDollar : REAlt
    {
        private readonly string m_Name;

        public REDollar (string name) : base (new RENode[0])
        {
            m_Name = name;
            m_Nodes = ReadLines();
        }

        private REDollar(string name, RENode[] nodes) : base (new RENode[0])
        {
            m_Name = name;
            m_Nodes = nodes;
        }

        public override RETree CloneTree(RENode[] nodes)
        {
            return new REDollar(m_Name, nodes);
        }

        public override string ToString()
        {
            return "$" + m_Name;
        }

        private RENode[] ReadLines()
        {
            string[] lines = ReadAllLines();
            List<RENode> nodes = new List<RENode>();
            foreach (string s in lines) nodes.Add(new RELiteral(s));
            if (nodes.Count == 0) nodes.Add(new RELiteral(""));
            return nodes.ToArray();
        }

        private string[] ReadAllLines()
        {
            string appFolder = (string)ApplicationOptions.Options.Value(NamedApplicationOptions.CustomDatafilesFolder);
            string path = m_Name;
            if (path.StartsWith("\"") && path.EndsWith("\"")) {
              path = path.Substring(1, path.Length - 2);
            }

            string filePath = path;
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    // Path.Combine returns path itself when it is rooted, so absolute names ignore
                    // the folder.
                    filePath = Path.Combine(appFolder, path);
                }
                catch (ArgumentException e)
                {
                    throw new ParseError(e.Message);
                }
            }

            if (File.Exists(filePath))
                return File.ReadAllLines(filePath, Encoding.UTF8);
            else
                throw new ParseError(string.Format("File '{0}' not found", filePath));
        }
    }
}
