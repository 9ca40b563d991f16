/*
 * Identifies a variable by name. Names compare exactly only when both sides are case-sensitive and
 * ignore case otherwise, so "@Id" and "@ID" match unless both are case-sensitive. The hash always
 * ignores case, which keeps it consistent with either comparison.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public sealed class VariableProperty : Property
    {
        private readonly string m_VariableName;

        private readonly bool m_CaseSensitive;

        public VariableProperty(string name, bool caseSensitive)
        {
            m_VariableName = name;
            m_CaseSensitive = caseSensitive;
        }

        public override bool Equals(object obj)
        {
            var prop = obj as VariableProperty;
            return prop != null && Equals(prop);
        }


        private bool Equals(VariableProperty prop)
        {
            return (m_CaseSensitive && prop.m_CaseSensitive)
                       ? m_VariableName.Equals(prop.m_VariableName)
                       : m_VariableName.Equals(prop.m_VariableName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(m_VariableName);
        }
    }
}
