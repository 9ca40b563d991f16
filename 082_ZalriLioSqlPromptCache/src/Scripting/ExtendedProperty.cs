using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    /// <summary>
    /// An extended property on an object or one of its parts (column, index, constraint,
    /// parameter); a null level type ends the level list.
    /// </summary>
    internal sealed class ExtendedProperty
    {
        public ExtendedProperty(string name, string value, string level0Type, string level0Name,
                                string level1Type, string level1Name, string level2Type, string level2Name)
        {
            Name = name;
            Value = value;
            Level0Type = level0Type;
            Level0Name = level0Name;
            Level1Type = level1Type;
            Level1Name = level1Name;
            Level2Type = level2Type;
            Level2Name = level2Name;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
        public string Level0Type { get; private set; }
        public string Level0Name { get; private set; }
        public string Level1Type { get; private set; }
        public string Level1Name { get; private set; }
        public string Level2Type { get; private set; }
        public string Level2Name { get; private set; }

        internal string GetSQL()
        {
            var sb = new StringBuilder();
            sb.Append("EXEC sp_addextendedproperty N");
            sb.Append(Literal(Name));
            sb.Append(", ");
            sb.Append(Value == null ? "NULL" : "N" + Literal(Value));
            AppendLevel(sb, Level0Type, Level0Name);
            AppendLevel(sb, Level1Type, Level1Name);
            AppendLevel(sb, Level2Type, Level2Name);
            return sb.ToString();
        }

        private static void AppendLevel(StringBuilder sb, string type, string name)
        {
            if (type == null) return;
            sb.Append(", ");
            sb.Append(Literal(type));
            sb.Append(", N");
            sb.Append(Literal(name));
        }

        private static string Literal(string s)
        {
            return "'" + s.Replace("'", "''") + "'";
        }
    }
}
