using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Functions
{
    /// <summary>
    /// Holds the source text of a database's PL/SQL objects (or its view queries) apart from the
    /// objects, which keep only the number AddText gave them. Texts are added from several
    /// population threads at once.
    /// </summary>
    public sealed class TextStore
    {
        private readonly List<string> m_Texts = new List<string>();

        public int AddText(string text)
        {
            lock (m_Texts)
            {
                m_Texts.Add(text);
                return m_Texts.Count - 1;
            }
        }

        public string GetText(int textId)
        {
            lock (m_Texts)
            {
                return m_Texts[textId];
            }
        }
    }
}
