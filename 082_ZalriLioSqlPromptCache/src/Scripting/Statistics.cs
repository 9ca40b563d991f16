using System.Text;
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    /// <summary>
    /// Scripts a CREATE STATISTICS body; the caller prepends CREATE.
    /// </summary>
    internal class Statistics : Index
    {
        public string Filter { get; set; }

        internal Statistics(ViewTable parent, string name)
          : base(parent, name)
        {
        }


        internal override string GetSQL()
        {
            var stringBuilder1 = new StringBuilder();
            stringBuilder1.Append("STATISTICS [");
            // Closing brackets are doubled so the name stays one bracketed identifier.
            stringBuilder1.Append(Name.Replace("]", "]]"));
            stringBuilder1.Append("] ON ");
            stringBuilder1.Append(Parent.FullyQualifiedName);
            SqlAddFields(stringBuilder1);
            // Filtered statistics are only emitted for servers at Sql2008 or later; the filter
            // text is appended as it stands.
            if (Parent.ServerVersion >= ZalriLio.SqlPrompt.Metadata.ServerVersion.Sql2008 && !string.IsNullOrEmpty(Filter))
            {
                stringBuilder1.Append(" WHERE ");
                stringBuilder1.Append(Filter);
            }
            var stringBuilder2 = new StringBuilder();
            if (NoRecompute) stringBuilder2.Append("NORECOMPUTE, ");
 
            if (stringBuilder2.Length > 0)
            {
                stringBuilder1.Append(" WITH ");
                // Trims the trailing ", " left by the last option.
                stringBuilder2.Length = stringBuilder2.Length - 2;
                stringBuilder1.Append(stringBuilder2.ToString());
            }

            return stringBuilder1.ToString();
        }
    }
}
