/*
 * Parses a connection-style string into an ordered list of key/value parameters. ConnectionString
 * moves one shared position index through the text. Parameter reads a key and, after '=', its
 * values. A ';' must separate one parameter from the next. Key stops at whitespace or punctuation.
 * Value handles quoted text, with backslash escapes and ';'-separated lists, or a bare token.
 */
using System.Collections.Generic;
using ZalriLio.BackupReader.Parser;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;
using System;
using System.Text;
namespace ZalriLio.BackupReader.ConnectionString
{
    public sealed class ConnectionString
    {
        [DoNotCapture]
        private List<Parameter> m_Parameters;
        [DoNotCaptureVariables]
        public ConnectionString(string value)
        {
            int pos = 0;
            m_Parameters = new List<Parameter>();


            WhiteSpace.Consume(value, ref pos);


            // The do-while adds a Parameter before testing anything, so one is parsed even when
            // only whitespace remains. Parsing continues only while text remains and Word.Consume
            // accepts a ';' at pos.
            do
            {
                m_Parameters.Add(new Parameter(value, ref pos));
                WhiteSpace.Consume(value, ref pos);
            } while ((pos < value.Length) && Word.Consume(value, ref pos, ";"));
        }

        public List<Parameter> Parameters {
            [DoNotCaptureVariables]
            get { return m_Parameters; }
        }
    }

    internal static class Key
    {
        /// <summary>
        /// Returns the text from pos up to the first space, newline, tab, carriage return, comma,
        /// period, semicolon or '=', or up to the end. For "Server=abc" it yields "Server" and
        /// leaves pos on '='.
        /// </summary>
        public static string Consume(string value, ref int pos)
        {
            WhiteSpace.Consume(value, ref pos);
            int end = value.IndexOfAny(new char[]{' ', '\n', '\t', '\r', ',', '.', ';', '=' }, pos);
            if (end < 0)
                end = value.Length;
            string r = value.Substring(pos, end - pos);
            pos = end;
            return r;
        }

    }
    
    [DoNotCaptureFields]
    public sealed class Parameter
    {
        private string m_Key;
        [DoNotCapture]
        private string[] m_Values;
        [DoNotCaptureVariables]
        internal Parameter(string value, ref int pos)
        {
            WhiteSpace.Consume(value, ref pos);

            m_Key = global::ZalriLio.BackupReader.ConnectionString.Key.Consume(value, ref pos);

            // Without an '=' after the key, m_Values stays null, so both Value and Values return
            // null.
            if (Word.Consume(value, ref pos, "="))
            {
                
                // to allow file paths with semicolons, we escape other parameters, but AttachFileName is escaped not at all
                m_Values = global::ZalriLio.BackupReader.ConnectionString.Value.Consume(value, ref pos, !m_Key.Equals("AttachFilename", StringComparison.InvariantCultureIgnoreCase));
            }
        
        }

        public string Key {
            get { return m_Key; }
        }
       
        /// <summary>
        /// Returns only the first parsed value, or null when there are none.
        /// </summary>
        public string Value {
            [DoNotCaptureVariables]
            get { 
                if ((m_Values == null) || (m_Values.Length == 0))
                    return null;
                else
                    return m_Values[0]; 
            }
        }

        public string[] Values {
            [DoNotCaptureVariables]
            get { return m_Values; }
        }

        public override string ToString()
        {
            return string.Format("{0} = {1}", Key, Value);
        }
    }
   
    internal static class Value 
    {

        /// <summary>
        /// value[pos] is read directly after the whitespace, so a character must remain there. A
        /// leading '"' selects quoted parsing and anything else selects a bare token.
        /// </summary>
        public static string[] Consume(string value, ref int pos, bool escape)
        {
            WhiteSpace.Consume(value, ref pos);

            if (value[pos] == '\"')
            {
                bool found = false;
                int end = pos;

                while (!found) 
                {
                    end = value.IndexOf('\"', end + 1);
                    if (end < 0)
                        throw new ParseException("Expected matching '\"' at position {0}", pos);

                    if (value[end - 1] != '\\')
                        found = true;
                }

                // r is the text between the quotes, and pos moves past the closing quote. That
                // quote is never preceded by a backslash, so r cannot end in one, and the
                // character taken after a backslash is always inside r.
                string r = value.Substring(pos + 1, end - pos - 1);
                pos = end + 1;


                if (escape)
                {
                    // walk the values and unescape
                    int s = 0;
                    List<string> l = new List<string>();

                    StringBuilder v = new StringBuilder();

                    // Each ';' closes the current value and each backslash appends the next
                    // character literally. For r = a\;b;c the result is "a;b" and "c".
                    while (s < r.Length)
                    {
                        int pos3 = r.IndexOfAny(new char[] { '\\', ';' }, s);

                        if (pos3 < 0)
                        {
                           break;
                        }
                        else
                        {
                            if (pos3 > 0)
                                v.Append(r.Substring(s, pos3 - s));

                            char c = r[pos3];
                            if (c == ';')
                            {
                                l.Add(v.ToString());
                                v = new StringBuilder();
                            }
                            else if (c == '\\')
                            {
                                pos3++;
                                v.Append(r[pos3]);
                            }
                        }
                        s = pos3 + 1;
                    }

                    // The text after the last ';' always forms a final value, so an empty r yields
                    // one empty string.
                    v.Append(r.Substring(s));
                    l.Add(v.ToString());

                    return l.ToArray();
                }
                else
                {
                    // Unescaped values keep their backslashes and are split at every ';'.
                    return r.Split(new char[] { ';' });
                }

            }
            else
            {
                // A bare token stops at whitespace, a comma or a semicolon but not at a period, so
                // "my.host" stays whole.
                int tokenStart = pos;
                int tokenEnd = value.IndexOfAny(new char[] { ' ', '\n', '\t', '\r', ',', ';' }, tokenStart);
                if (tokenEnd < 0) 
                    tokenEnd = value.Length;

                string r = value.Substring(tokenStart, tokenEnd - tokenStart);
                pos = tokenEnd;
                return new string[] {r};
            }
        }
    }
}
