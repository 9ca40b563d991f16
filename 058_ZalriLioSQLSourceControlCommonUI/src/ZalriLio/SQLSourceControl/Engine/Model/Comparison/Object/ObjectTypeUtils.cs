using System.Text;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object
{
    public static class ObjectTypeUtils
    {
        /// <summary>
        /// The type's name in words, for headings: StoredProcedure gives "Stored procedure";
        /// the abbreviations stay in capitals (ClrStoredProcedure gives "CLR stored procedure").
        /// </summary>
        public static string GetSingularNameFor(this PresentableObjectType objectType)
        {
            switch (objectType)
            {
                case PresentableObjectType.ClrStoredProcedure:
                    return "CLR stored procedure";
                case PresentableObjectType.DdlTrigger:
                    return "DDL trigger";
                case PresentableObjectType.Udt:
                    return "User-defined type";
                case PresentableObjectType.XmlSchemaCollection:
                    return "XML schema collection";
            }
            var name = objectType.ToString();
            var words = new StringBuilder(name.Substring(0, 1));
            foreach (var c in name.Substring(1))
                words.Append(char.IsUpper(c) ? " " + char.ToLowerInvariant(c) : c.ToString());
            return words.ToString();
        }
    }
}
