/*
 * Rewrites a '/'-separated member identifier into a documentation URL. Segment 3 is treated as a
 * namespace-qualified type and segment 4 as a member, and every other segment passes through
 * unchanged. GetDocUrl sends the type through TranslateTypeName, which swaps generic parameter
 * names for numbered placeholders and returns the name-to-placeholder map. That map and the bare
 * class name feed TranslateMember, which uses TranslateMethodName, TranslateConstructorName,
 * TranslateParameterType and MapTypeName. The useAlternateSyntax flag picks the bracket strings
 * searched for in the input and turns on extra fixed renames.
 */
using System;
using System.Collections.Generic;
using App.Resources;
using LoggingSupport;
using log4net;

namespace AssemblyCaching
{
    internal class DocUrlBuilder
    {
        /// <summary>
        /// Logger named by a fixed table string; only the catch block in GetDocUrl writes to it.
        /// </summary>
        private static readonly ILog Log = LogService2.GetLogger((string)StringTable2.ReadFragment59132Len90());
        /// <summary>
        /// Fixed at construction: it selects the bracket pair that GetOpenBracket and
        /// GetCloseBracket return and turns on the extra renames in TranslateTypeName and
        /// TranslateConstructorName.
        /// </summary>
        private readonly bool useAlternateSyntax;

        public DocUrlBuilder(bool useAlternateSyntax)
        {
            this.useAlternateSyntax = useAlternateSyntax;
        }

        /// <summary>
        /// Returns the opening bracket searched for in the input under the current syntax. The
        /// default variant is also the string that every rebuilt generic list is joined with,
        /// whatever the flag.
        /// </summary>
        private string GetOpenBracket()
        {
            if (!useAlternateSyntax)
                return (string)StringTable2.TextAt2666Len2();
            return (string)StringTable2.ReadFragment65262Len8();
        }

        private string GetCloseBracket()
        {
            if (!useAlternateSyntax)
                return (string)StringTable2.TextAt2680Len2();
            return (string)StringTable2.ReadFragment204Len2();
        }

        /// <summary>
        /// Translates the type only when there are at least four segments and segment 3 is
        /// non-empty, and translates the member only when segment 4 also exists and is non-empty.
        /// Any exception during translation is logged, and the segments are still joined and
        /// encoded, even if only some were rewritten. A null identifier throws at Split, before the
        /// try.
        /// </summary>
        public string GetDocUrl(string identifier)
        {
            string[] strArray = identifier.Split('/');
            try
            {
                if (strArray.Length > 3 && !string.IsNullOrEmpty(strArray[3]))
                {
                    // Split before translation so that the class name comes from the original text
                    // and not from the placeholder form.
                    string[] strArray2 = strArray[3].Split('.');
                    IDictionary<string, string> typeParameterIndices;
                    strArray[3] = TranslateTypeName(strArray[3], out typeParameterIndices);
                    if (strArray.Length > 4 && !string.IsNullOrEmpty(strArray[4]))
                    {
                        // The last dot-separated part is the class name, so for a segment "N.S.C"
                        // it is "C". Cutting at an opening bracket past position 0 drops its
                        // generic part, which lets TranslateConstructorName compare it with a
                        // method name.
                        string className = strArray2[strArray2.Length - 1];
                        int index = className.IndexOf(GetOpenBracket());
                        if (index > 0)
                            className = className.Substring(0, index);
                        strArray[4] = TranslateMember(strArray[4], className, typeParameterIndices);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(StringTable2.ReadFragment65188Len60(), ex);
            }
            // Segments are rejoined with a fixed separator before encoding, so untouched segments
            // keep their order and content.
            return Reflector.CodeIdentifier.UrlEncode(string.Join((string)StringTable2.ReadFragment1188Len2(), strArray));
        }

        /// <summary>
        /// Starts with an empty map. In alternate syntax, seven whole-name matches return fixed
        /// replacements at once and leave the map empty, so their members get no class
        /// type-parameter substitution.
        /// </summary>
        private string TranslateTypeName(string namespaceClass, out IDictionary<string, string> typeParameterIndices)
        {
            typeParameterIndices = new Dictionary<string, string>();
            if (useAlternateSyntax)
            {
                if (namespaceClass == (string)StringTable2.ReadFragment64264Len24())
                    return (string)StringTable2.ReadFragment244636Len24();
                if (namespaceClass == (string)StringTable2.ReadFragment63776Len28())
                    return (string)StringTable2.ReadFragment186390Len24();
                if (namespaceClass == (string)StringTable2.ReadFragment63000Len22())
                    return (string)StringTable2.ReadFragment243066Len24();
                if (namespaceClass == (string)StringTable2.ReadFragment62116Len26())
                    return (string)StringTable2.ReadFragment244378Len26();
                if (namespaceClass == (string)StringTable2.ReadFragment61944Len30())
                    return (string)StringTable2.ReadFragment186012Len26();
                if (namespaceClass == (string)StringTable2.ReadFragment61330Len24())
                    return (string)StringTable2.ReadFragment242890Len26();
                if (namespaceClass == (string)StringTable2.ReadFragment60760Len22())
                    return (string)StringTable2.ReadFragment60760Len30();
            }
            // num1 numbers parameters across all bracketed pieces in order of appearance: two
            // names in the first piece become indices 0 and 1, and one name in the next piece
            // becomes 2.
            int num1 = 0;
            // Piece 0 is the text before the first bracket and stays as it is. Each later piece
            // starts with a parameter list that ends at its first closing bracket. A piece without
            // one makes Substring(0, -1) throw, and GetDocUrl catches that.
            string[] strArray = namespaceClass.Split(new string[1] { GetOpenBracket() }, StringSplitOptions.RemoveEmptyEntries);
            for (int index1 = 1; index1 < strArray.Length; ++index1)
            {
                string str1 = strArray[index1];
                int num2 = str1.IndexOf(GetCloseBracket());
                string str2 = str1.Substring(0, num2);
                string[] strArray2 = str2.Split(new string[1] { (string)StringTable2.ReadFragment932Len2() }, StringSplitOptions.RemoveEmptyEntries);
                for (int index2 = 0; index2 < strArray2.Length; ++index2)
                {
                    // Each trimmed name maps to a fixed prefix, the running index and the default
                    // closing bracket. A repeated name keeps its later index because the indexer
                    // overwrites.
                    typeParameterIndices[strArray2[index2].Trim()] = (string)StringTable2.ReadFragment156098Len4() + num1 + (string)StringTable2.TextAt2680Len2();
                    ++num1;
                    // Names are blanked so the rebuilt list holds only separators: three names
                    // become two separators, which keeps the arity and drops the names.
                    strArray2[index2] = "";
                }
                strArray[index1] = string.Concat(new string[3] { string.Join((string)StringTable2.ReadFragment932Len2(), strArray2), (string)StringTable2.TextAt2680Len2(), str1.Substring(num2 + 1, str1.Length - num2 - 1) });
            }
            // Rejoins the pieces with the default opening bracket regardless of the syntax flag.
            return string.Join((string)StringTable2.TextAt2666Len2(), strArray);
        }

        /// <summary>
        /// Truncates the member at a fixed marker when it appears past position 0 and renames the
        /// method part. It then either treats the result as having no parameter list or rewrites
        /// each parameter type. Method type parameters are passed along with the class ones so that
        /// MapTypeName can prefer them.
        /// </summary>
        private string TranslateMember(string member, string className, IDictionary<string, string> typeParameterIndices)
        {
            int num1 = member.IndexOf((string)StringTable2.ReadFragment105976Len8());
            if (num1 > 0)
                member = member.Substring(0, num1);
            IDictionary<string, string> methodTypeParameterIndices;
            string str1 = TranslateMethodName(member, className, out methodTypeParameterIndices);
            int index = str1.IndexOf((string)StringTable2.ReadFragment86Len2());
            // When the parameter-list marker is missing or at position 0, the result gets one of
            // three treatments chosen by its prefix.
            if (index <= 0)
            {
                if (!str1.StartsWith((string)StringTable2.ReadFragment60454Len10()))
                {
                    if (str1.StartsWith((string)StringTable2.ReadFragment204116Len12()))
                        return str1;
                    return (string)StringTable2.ReadFragment190892Len18() + str1;
                }
                // Drops the first five characters and the last one, translates the inner text as
                // one type with no method parameters in scope, and wraps it in a fixed prefix and
                // closer.
                string str2 = str1.Substring(5, str1.Length - 6);
                return (string)StringTable2.ReadFragment190892Len28() + TranslateParameterType(str2, typeParameterIndices, new Dictionary<string, string>()) + (string)StringTable2.ReadFragment204Len2();
            }
            // Parameters lie between the marker and the last ')'. They are split on one separator
            // with empty entries removed and rejoined with a different one, and each is translated
            // on its own, so three parameters come back as three translated types in the same
            // order.
            int num2 = str1.LastIndexOf(')');
            string[] strArray = str1.Substring(index + 1, num2 - index - 1).Split(new string[1] { (string)StringTable2.ReadFragment932Len4() }, StringSplitOptions.RemoveEmptyEntries);
            for (int index1 = 0; index1 < strArray.Length; ++index1)
                strArray[index1] = TranslateParameterType(strArray[index1], typeParameterIndices, methodTypeParameterIndices);
            return str1.Substring(0, index) + (string)StringTable2.ReadFragment86Len2() + string.Join((string)StringTable2.ReadFragment932Len2(), strArray) + (string)StringTable2.ReadFragment204Len2();
        }

        /// <summary>
        /// The method's own opening bracket must lie past position 0 and within the first index
        /// plus bracket-length characters, that is, before the marker. Otherwise only the name
        /// before the marker goes through TranslateConstructorName and the rest is appended
        /// unchanged; with no marker at all, the whole string is the name.
        /// </summary>
        private string TranslateMethodName(string method, string containingClassName, out IDictionary<string, string> methodTypeParameterIndices)
        {
            methodTypeParameterIndices = new Dictionary<string, string>();
            int index = method.IndexOf((string)StringTable2.ReadFragment86Len2());
            if (index > 0 && index + GetOpenBracket().Length < method.Length)
            {
                int num = method.IndexOf(GetOpenBracket(), 0, index + GetOpenBracket().Length);
                if (num > 0)
                {
                    // Uses the first closing bracket anywhere in the method string.
                    int closingBracket = method.IndexOf(GetCloseBracket());
                    string[] strArray = method.Substring(num + GetOpenBracket().Length, closingBracket - num - GetOpenBracket().Length).Split(new string[1] { (string)StringTable2.ReadFragment932Len4() }, StringSplitOptions.RemoveEmptyEntries);
                    // Method type parameters are numbered from 0, independently of the class
                    // counter, and MapTypeName checks this map before the class map.
                    int num1 = 0;
                    for (int i = 0; i < strArray.Length; ++i)
                    {
                        methodTypeParameterIndices[strArray[i]] = (string)StringTable2.ReadFragment156098Len6() + num1 + (string)StringTable2.TextAt2680Len2();
                        ++num1;
                        strArray[i] = "";
                    }
                    string methodName = TranslateConstructorName(method.Substring(0, num), containingClassName);
                    return methodName + (string)StringTable2.TextAt2666Len2() + string.Join((string)StringTable2.ReadFragment932Len2(), strArray) + (string)StringTable2.TextAt2680Len2() + method.Substring(closingBracket + 1, method.Length - closingBracket - 1);
                }
            }
            if (index < 0)
                index = method.Length;
            return TranslateConstructorName(method.Substring(0, index), containingClassName) + method.Substring(index, method.Length - index);
        }

        /// <summary>
        /// A method named exactly like the class becomes a fixed constructor name. In alternate
        /// syntax, one more fixed name is mapped to the same string.
        /// </summary>
        private string TranslateConstructorName(string methodName, string className)
        {
            if (methodName == className)
                methodName = (string)StringTable2.ReadFragment74750Len10();
            if (useAlternateSyntax && methodName == (string)StringTable2.ReadFragment5280Len6())
                methodName = (string)StringTable2.ReadFragment74750Len10();
            return methodName;
        }

        /// <summary>
        /// Strips fixed prefixes and normalizes two substrings to one replacement. It then
        /// recursively translates the arguments inside the first generic bracket pair and finally
        /// substitutes the base name through MapTypeName.
        /// </summary>
        private string TranslateParameterType(string parameterType, IDictionary<string, string> typeParameterIndices, IDictionary<string, string> methodTypeParameterIndices)
        {
            string str = "";
            // Either of these two prefixes loses its first four characters and is remembered as a
            // fixed suffix that goes on the end of the final result.
            if (parameterType.StartsWith((string)StringTable2.ReadFragment7332Len8()) || parameterType.StartsWith((string)StringTable2.ReadFragment59770Len8()))
            {
                parameterType = parameterType.Substring(4, parameterType.Length - 4);
                str = (string)StringTable2.ReadFragment14344Len2();
            }
            // This prefix loses five characters and adds nothing.
            if (parameterType.StartsWith((string)StringTable2.ReadFragment11202Len10()))
                parameterType = parameterType.Substring(5, parameterType.Length - 5);
            parameterType = parameterType.Replace((string)StringTable2.ReadFragment59424Len6(), (string)StringTable2.ReadFragment97220Len4());
            parameterType = parameterType.Replace((string)StringTable2.ReadFragment89618Len4(), (string)StringTable2.ReadFragment97220Len4());
            // The base name is the text before the first '[' when that is past position 0,
            // otherwise the whole string. It is taken before the generic arguments are rewritten.
            int length1 = parameterType.IndexOf('[');
            string str1 = length1 > 0 ? parameterType.Substring(0, length1) : parameterType;
            int currentBracket = parameterType.IndexOf(GetOpenBracket());
            if (currentBracket > 0)
            {
                int num = parameterType.IndexOf(GetCloseBracket());
                // Generic arguments run from just after the opening bracket to the first closing
                // bracket. They are split on ',' rather than on the table separators used
                // elsewhere, and each is translated recursively with the same maps.
                string[] strArray = parameterType.Substring(currentBracket + GetOpenBracket().Length, num - currentBracket - GetOpenBracket().Length).Split(',');
                for (int index = 0; index < strArray.Length; ++index)
                    strArray[index] = TranslateParameterType(strArray[index], typeParameterIndices, methodTypeParameterIndices);
                parameterType = parameterType.Substring(0, currentBracket) + (string)StringTable2.TextAt2666Len2() + string.Join((string)StringTable2.ReadFragment932Len2(), strArray) + (string)StringTable2.TextAt2680Len2() + parameterType.Substring(num + 1, parameterType.Length - num - 1);
            }
            // Replace swaps every occurrence of the base name, and the remembered suffix goes at
            // the very end.
            return parameterType.Replace(str1, MapTypeName(str1, typeParameterIndices, methodTypeParameterIndices)) + str;
        }

        /// <summary>
        /// Nineteen fixed names are checked first, several of them mapping onto a shared target.
        /// After that, a method type parameter wins over a class one with the same name, and any
        /// other name comes back unchanged.
        /// </summary>
        private string MapTypeName(string typeName, IDictionary<string, string> typeParameterIndices, IDictionary<string, string> methodTypeParameterIndices)
        {
            if (typeName == (string)StringTable2.ReadFragment67166Len8())
                return (string)StringTable2.ReadFragment115686Len14();
            if (typeName == (string)StringTable2.ReadFragment117150Len8())
                return (string)StringTable2.ReadFragment93486Len8();
            if (typeName == (string)StringTable2.ReadFragment166992Len10())
                return (string)StringTable2.ReadFragment196868Len10();
            if (typeName == (string)StringTable2.ReadFragment38762Len8())
                return (string)StringTable2.ReadFragment60404Len8();
            if (typeName == (string)StringTable2.ReadFragment46688Len14())
                return (string)StringTable2.ReadFragment46316Len14();
            if (typeName == (string)StringTable2.ReadFragment163680Len12())
                return (string)StringTable2.ReadFragment92012Len12();
            if (typeName == (string)StringTable2.ReadFragment118254Len10())
                return (string)StringTable2.ReadFragment63132Len12();
            if (typeName == (string)StringTable2.ReadFragment106Len6())
                return (string)StringTable2.ReadFragment90410Len10();
            if (typeName == (string)StringTable2.ReadFragment119110Len8())
                return (string)StringTable2.ReadFragment176982Len12();
            if (typeName == (string)StringTable2.ReadFragment150666Len8())
                return (string)StringTable2.ReadFragment30592Len10();
            if (typeName == (string)StringTable2.ReadFragment166640Len10())
                return (string)StringTable2.ReadFragment176354Len12();
            if (typeName == (string)StringTable2.ReadFragment2210Len12())
                return (string)StringTable2.ReadFragment30712Len12();
            if (typeName == (string)StringTable2.ReadFragment159912Len10())
                return (string)StringTable2.ReadFragment69712Len10();
            if (typeName == (string)StringTable2.ReadFragment164970Len12())
                return (string)StringTable2.ReadFragment126238Len12();
            if (typeName == (string)StringTable2.ReadFragment72452Len12())
                return (string)StringTable2.ReadFragment22370Len12();
            if (typeName == (string)StringTable2.ReadFragment26588Len8())
                return (string)StringTable2.ReadFragment26588Len16();
            if (typeName == (string)StringTable2.ReadFragment61960Len14())
                return (string)StringTable2.ReadFragment90410Len10();
            if (typeName == (string)StringTable2.ReadFragment61346Len8())
                return (string)StringTable2.ReadFragment30592Len10();
            if (typeName == (string)StringTable2.ReadFragment62132Len10())
                return (string)StringTable2.ReadFragment69712Len10();
            if (methodTypeParameterIndices.ContainsKey(typeName))
                return methodTypeParameterIndices[typeName];
            if (typeParameterIndices.ContainsKey(typeName))
                return typeParameterIndices[typeName];
            return typeName;
        }
    }
}
