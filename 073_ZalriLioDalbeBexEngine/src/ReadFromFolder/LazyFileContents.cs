/*
 * Holds a file's text and reads it on first use through Lazy<string>, which by default runs the
 * read once and shares the result across threads. Every accessor goes through the same Value, so
 * the first call to Length, the indexer, Substring, ToString or CreateTextReader pays for the
 * read. A .dll file is never read as text; it becomes a CREATE ASSEMBLY statement instead.
 */
using System;
using System.IO;
using ZalriLio.DalbeBex.Engine.Utilities;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    public class LazyFileContents
    {
        private readonly Lazy<string> m_FileContents;

        public LazyFileContents(FileInfo file, System.Text.Encoding encoding)
        {
            m_FileContents = new Lazy<string>(() => ReadAllText(file, encoding));
        }

        public LazyFileContents(string contents)
        {
            m_FileContents = new Lazy<string>(() => contents);
        }

        public int Length
        {
            get { return m_FileContents.Value.Length; }
        }

        public string GetLineContaining(int line, int offset)
        {
            return m_FileContents.Value.GetLineContaining(line, offset);
        }

        public string Substring(int start, int length)
        {
            return m_FileContents.Value.Substring(start, length);
        }

        public char this[int characterIndex]
        {
            get
            {
                return m_FileContents.Value[characterIndex];
            }
        }

        private static bool IsBinary(FileInfo file)
        {
            // Case is ignored, so both .dll and .DLL count as binary.
            return file.Extension.Equals(".dll", StringComparison.OrdinalIgnoreCase);
        }

        private static string ReadAllText(FileInfo file, System.Text.Encoding encoding)
        {
            if(IsBinary(file))
            {
                // This is a binary, we can't read it as text, instead let's make a CREATE ASSEMBLY ... statement
                var assemblyName = System.IO.Path.GetFileNameWithoutExtension(file.Name).Replace("]", "]]");
                // Brackets and quotes are doubled for T-SQL, so a file a]b.dll gives the name
                // [a]]b], and a path containing O'x is written as O''x.
                var fileContents = $"CREATE ASSEMBLY [{assemblyName}] FROM '{file.ToString().Replace("'", "''")}' {DatabaseProject.AssemblyMetadata.GetAssemblyOptionsString(file)}";
                return fileContents;
            }

            return File.ReadAllText(file.FullName, encoding);
        }

        public LazyFileContents EagerlyLoaded()
        {
            // Touch the .Value so it is evaluated eagerly up-front, instead of likely on another thread later
            if (!m_FileContents.IsValueCreated)
            {
                // Any read error now surfaces on the calling thread, and Lazy caches it for later
                // accesses.
                var _ = m_FileContents.Value;
            }
            return this;
        }

        public override string ToString()
        {
            return m_FileContents.Value;
        }

        public TextReader CreateTextReader()
        {
            return new StringReader(m_FileContents.Value);
        }
    }
}
