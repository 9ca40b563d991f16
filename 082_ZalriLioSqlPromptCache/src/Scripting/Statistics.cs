/*
 * Builds the text of a statistics definition on a table or view, without the leading CREATE
 * keyword, reusing the Index base class for the name, the parent and the field list.
 */
using System.Text;
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal class Statistics : Index
    {
        public string Filter { get; set; }

        internal Statistics(ViewTable parent, string name)
          : base(parent, name)
        {
        }


        internal override string GetSQL()
        {
            var sql = new StringBuilder();
            sql.Append("STATISTICS [");
            sql.Append(Name.Replace("]", "]]"));
            sql.Append("] ON ");
            sql.Append(Parent.FullyQualifiedName);
            SqlAddFields(sql);
            // The WHERE filter is written only for Sql2008 or later servers, and only when Filter
            // has text.
            if (Parent.ServerVersion >= ZalriLio.SqlPrompt.Metadata.ServerVersion.Sql2008 && !string.IsNullOrEmpty(Filter))
            {
                sql.Append(" WHERE ");
                sql.Append(Filter);
            }
            var options = new StringBuilder();
            if (NoRecompute) options.Append("NORECOMPUTE, ");
 
            if (options.Length > 0)
            {
                sql.Append(" WITH ");
                // Drops the trailing ", " left by the last option.
                options.Length = options.Length - 2;
                sql.Append(options.ToString());
            }

            return sql.ToString();
        }
    }
}
