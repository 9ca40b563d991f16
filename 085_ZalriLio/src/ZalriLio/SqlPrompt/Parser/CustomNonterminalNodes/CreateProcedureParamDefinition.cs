/*
 * Builds a parameter candidate from a procedure or function parameter definition by scanning its
 * direct children for the parameter name, the scalar data type and an OUTPUT or OUT keyword. A new
 * candidate is built on every read of ParameterCandidate, and null is returned when no name was
 * found.
 */
using System;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Utilities;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    public class CreateProcedureParamDefinition : NonTerminalNode
    {
        public CreateProcedureParamDefinition(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(nt, parent, parentState, grammar)
        {
        }

        public IParameterCandidate ParameterCandidate
        {
            get
            {
                var child = LastChild;
                string name = null;
                // Stays -1 when no scalardatatype child exists, and scalar then stays null.
                short typeIndex = -1;
                IScalarDataType scalar = null;
                bool isOutputParam = false;
                while (child != null)
                {
                    if (child.IsNamed("definedparameter"))
                    {
                        // The name is the text of the definedparameter node's last child.
                        name = child.LastChild.ToString();
                    }
                    if (child.IsNamed("scalardatatype"))
                        scalar = ((ScalarDataTypeNode)child).GetDataType(out typeIndex) as IScalarDataType;
                    // so can this parameter hold a value on exit?
                    if (child.NodeType == Grammar.Tokens.NamesToValues["OUTPUT"] || child.NodeType == Grammar.Tokens.NamesToValues["OUT"])
                        isOutputParam = true;
                    // Children run from LastChild in reverse source order, so if several
                    // definedparameter children exist, the earliest in source wins.
                    child = child.Sibling;
                }
                // With a name of "@a" and no type, this gives a candidate with a null scalar and
                // type index -1.
                if (!String.IsNullOrEmpty(name))
                    return new ParameterCandidate(name, scalar, null, isOutputParam, typeIndex, 0);
                return null;
            }
        }
    }
}
