/*
 * Parses and shortens .NET type names held as text, such as "Ns.Outer+Inner<System.String>[]",
 * without loading any types. The splitters read one character at a time and count angle-bracket
 * depth, so a '.', '+' or ',' inside generic arguments does not split. They stop at the end of
 * input or at the first '(' and intern every string they return. ShortenTypeName chains them: it
 * takes the last '+' part, then that part's last '.' part, and rebuilds the generic arguments by
 * recursing on each one, so namespaces are dropped at every level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZalriLio.Profiler.Util
{
    public static class TypeHelper
    {
        /// <summary>
        /// Yields the '.'-separated parts found outside generic brackets;
        /// "System.Collections.Generic.List&lt;System.String&gt;" gives "System", "Collections",
        /// "Generic" and "List&lt;System.String&gt;". Empty input still yields one empty string,
        /// and everything from a '(' on is dropped.
        /// </summary>
        public static IEnumerable<String> DecomposeTypeName(TextReader typeName)
        {
            StringBuilder after = new StringBuilder();
            int inGeneric = 0;
            int prev = 0;
            while (true)
            {
                prev = typeName.Read();
                if ((inGeneric == 0 && prev == '.') || prev == -1 || prev == '(')
                {
                    yield return String.Intern(after.ToString());
                    if (prev == -1 || prev == '(') break;
                    after = new StringBuilder();
                }
                else
                {
                    after.Append((char)prev);
                    if (prev == '<') inGeneric++;
                    // A '>' with no matching '<' leaves the depth at zero instead of taking it
                    // negative.
                    if (prev == '>') if (inGeneric > 0) inGeneric--;
                }
            }
        }

        public static IEnumerable<String> DecomposeTypeName(String typeName)
        {
            using (StringReader reader = new StringReader(typeName))
                foreach (var name in DecomposeTypeName(reader))
                    yield return name;
        }

        /// <summary>
        /// Joins every part except the last, so "A.B.C" gives "A.B" and a one-part name gives an
        /// empty string. before trails one part behind, which keeps the last part from being
        /// appended.
        /// </summary>
        public static String NamespaceForType(TextReader typeName)
        {
            StringBuilder result = new StringBuilder();
            String before = null;

            bool first = true;

            foreach (var attribute in TypeHelper.DecomposeTypeName(typeName))
            {
                if (before != null)
                {
                    if (first == false) result.Append('.');
                    result.Append(before);
                    first = false;
                }
                before = attribute;
            }

            return String.Intern(result.ToString());
        }

        public static String NamespaceForType(String typeName)
        {
            using (StringReader reader = new StringReader(typeName))
                return NamespaceForType(reader);
        }

        /// <summary>
        /// Uses the same scan as DecomposeTypeName but splits on '+', the nesting separator:
        /// "Ns.Outer+Inner&lt;A+B&gt;" yields "Ns.Outer" and "Inner&lt;A+B&gt;".
        /// </summary>
        public static IEnumerable<String> NestedTypeNames(TextReader typeName)
        {
            StringBuilder after = new StringBuilder();
            int inGeneric = 0;
            int prev = 0;
            while (true)
            {
                prev = typeName.Read();
                if ((inGeneric == 0 && prev == '+') || prev == -1 || prev == '(')
                {
                    yield return String.Intern(after.ToString());
                    if (prev == -1 || prev == '(') break;
                    after = new StringBuilder();
                }
                else
                {
                    after.Append((char)prev);
                    if (prev == '<') inGeneric++;
                    if (prev == '>') if (inGeneric > 0) inGeneric--;
                }
            }
        }

        public static IEnumerable<String> NestedTypeNames(String typeName)
        {
            using (StringReader reader = new StringReader(typeName))
                foreach (var name in NestedTypeNames(reader))
                    yield return name;
        }

        /// <summary>
        /// Yields the top-level generic arguments, trimmed, and stops at the '&gt;' that closes the
        /// first list. In "Dictionary&lt;System.String, List&lt;int&gt;&gt;" the inner '&lt;'
        /// raises the depth to 2, so its '&gt;' is kept, giving "System.String" and
        /// "List&lt;int&gt;". A name without '&lt;' is read to the end and yields one empty string.
        /// </summary>
        public static IEnumerable<String> GenericParameters(TextReader typeName)
        {
            StringBuilder current = new StringBuilder();
            int inGeneric = 0;
            int index = 0;
            int prev = 0;
            while (true)
            {
                prev = typeName.Read();
                if ((inGeneric == 1 && (prev == ',' || prev == '>')) || prev == -1 || prev == '(')
                {
                    yield return String.Intern(current.ToString().Trim());
                    if (prev == -1 || prev == '(' || (inGeneric == 1 && prev == '>')) break;
                    current = new StringBuilder();
                }
                else
                {
                    if (inGeneric > 0) current.Append((char)prev);
                    // Because of index > 0, a '<' in the first position does not open a list,
                    // which matches IndexOf('<', 1) in ShortenTypeName. The opening '<' is not
                    // appended because the depth is still zero when it is read.
                    if (prev == '<' && index > 0) inGeneric++;
                    if (prev == '>' && inGeneric > 0) inGeneric--;
                }
                index++;
            }
        }

        public static IEnumerable<String> GenericParameters(String typeName)
        {
            using (StringReader reader = new StringReader(typeName))
                foreach (var generic in TypeHelper.GenericParameters(reader))
                    yield return generic;
        }

        /// <summary>
        /// Returns the array suffix found outside generic brackets, from each top-level '[' through
        /// its ']'. "List&lt;int[]&gt;[][,]" gives "[][,]", because the first '[' is read at depth
        /// 1.
        /// </summary>
        public static String ArrayParameters(String typeName)
        {
            StringBuilder after = new StringBuilder();
            int genericDepth = 0, arrayDepth = 0;
            foreach (char ch in typeName)
            {
                if (ch == '<') genericDepth++;
                else if (ch == '>') genericDepth--;
                else if (ch == '[' && genericDepth == 0) arrayDepth++;
                if (arrayDepth > 0) after.Append(ch);
                if (ch == ']' && genericDepth == 0) arrayDepth--;
            }
            return after.ToString();
        }

        /// <summary>
        /// Only an exact fully qualified primitive name is mapped to its keyword; "System.Int32[]"
        /// and "Int32" come back unchanged.
        /// </summary>
        public static String CSharpTypeName(String typeName)
        {
            switch (typeName)
            {
                case "System.String": return "string";
                case "System.Single": return "float";
                case "System.Double": return "double";
                case "System.SByte": return "sbyte";
                case "System.Int16": return "short";
                case "System.Int32": return "int";
                case "System.Int64": return "long";
                case "System.Byte": return "byte";
                case "System.UInt16": return "ushort";
                case "System.UInt32": return "uint";
                case "System.UInt64": return "ulong";
                case "System.Char": return "char";
                case "System.Boolean": return "bool";
                case "System.Decimal": return "decimal";
                default: return typeName;
            }
        }

        /// <summary>
        /// With UseCSharpTypeNames, "System.Collections.Generic.List&lt;System.String&gt;[]" has
        /// one nested part, and its last '.' part is "List&lt;System.String&gt;[]". The prefix
        /// "List" is kept, the argument recurses to "string" and the array suffix is appended,
        /// giving "List&lt;string&gt;[]".
        /// </summary>
        public static String ShortenTypeName(String typeName, ShortenTypeOptions options)
        {
            if (String.IsNullOrEmpty(typeName))
                return "";

            if ((options & ShortenTypeOptions.UseCSharpTypeNames) != 0)
                typeName = TypeHelper.CSharpTypeName(typeName);

            // Both splitters yield at least one element, so Count - 1 is a valid index.
            List<String> nestedTypeNames = new List<string>(TypeHelper.NestedTypeNames(typeName));
            typeName = nestedTypeNames[nestedTypeNames.Count - 1];

            List<String> namespacedTypeNames = new List<string>(TypeHelper.DecomposeTypeName(typeName));
            typeName = namespacedTypeNames[namespacedTypeNames.Count - 1];

            StringBuilder result = new StringBuilder();

            // Unless StripNesting is set, each outer type is shortened on its own and joined with
            // '+', so "Ns.Outer+Inner" becomes "Outer+Inner".
            if ((options & ShortenTypeOptions.StripNesting) == 0 && nestedTypeNames.Count > 1)
                for (int i = 0; i < nestedTypeNames.Count - 1; i++)
                    result.Append(TypeHelper.ShortenTypeName(nestedTypeNames[i], options) + "+");

            int firstGenericIndex = typeName.IndexOf('<', 1);
            if (firstGenericIndex >= 0)
            {
                result.Append(typeName.Substring(0, firstGenericIndex));

                bool first = true;

                result.Append('<');
                foreach (String generic in TypeHelper.GenericParameters(typeName))
                {
                    if (!first) result.Append(", ");
                    result.Append(TypeHelper.ShortenTypeName(generic, options));
                    first = false;
                }
                result.Append('>');

                // ArrayParameters returns its own output unchanged, so this appends the top-level
                // array suffix.
                result.Append(TypeHelper.ArrayParameters(TypeHelper.ArrayParameters(typeName)));
            }
            else
            {
                // Without generic arguments the last part is kept whole, array suffix included.
                result.Append(String.Intern(typeName));
            }

            return String.Intern(result.ToString());
        }
    }
}
