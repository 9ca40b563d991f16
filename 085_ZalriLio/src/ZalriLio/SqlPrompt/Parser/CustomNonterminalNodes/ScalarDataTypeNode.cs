using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    /// <summary>
    /// This class will encapsulate a data type
    /// The objects from the type will be reachable through an id candidate
    /// </summary>
    public class ScalarDataTypeNode : NonTerminalNode
    {
        public ScalarDataTypeNode(
            int nt,
            ITreeNode parent,
            int parentState,
            SqlGrammar grammar)
            : base(nt, parent, parentState, grammar)
        { }

        /// <summary>
        /// Returns the declared type and sets length to its parameter, or -1 when the type is
        /// unknown, not parametrizable or the parameter can't be read as a short.
        /// </summary>
        public IDataType GetDataType(out short length)
        {
            var lastchild = LastChild;
            IDataType type = null;
            // first step - extract the candidate
            var name = ChildByName("datatypelimitedname");
            if (name != null)
            {
                var idterm = name.LastChild as IdentifierTerminalNode;
                if (idterm != null)
                    type = idterm.Candidate as IDataType;
            }

            length = -1;
            // second step - parametrize the type
            if (type != null && type.IsScalar && (type as IScalarDataType).Parametrizable &&
                lastchild.NodeType == (int)Tokens.NTNumber)
            {
                // A max argument under an xml_schema_collection sibling maps to short.MaxValue, so
                // 32767 stands for max.
                if (lastchild.Sibling.IsNamed("xml_schema_collection") && lastchild.Sibling.LastChild.ToString().Equals("max", System.StringComparison.InvariantCultureIgnoreCase))
                    length = short.MaxValue;
                else if (!short.TryParse(lastchild.Sibling.ToString(), out length))
                    length = -1;
            }
            return type;
        }
    }

}
