/*
 * Models an edge constraint node whose children hold an optional CONSTRAINT keyword followed by
 * the name, and a parenthesised list of table-name pairs. Connections reads the pairs between
 * LPAREN and RPAREN two at a time. CheckStructure confirms that the CONNECTION keyword and a
 * non-empty parenthesised list exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
    /// <summary>
    /// Edge Constraint
    /// </summary>
    [Serializable]
    public class EdgeConstraint : Element
	{
        public string ConstraintName
		{
			get
			{
                // Takes the first child of the node after the CONSTRAINT keyword. With no
                // CONSTRAINT child, the null-conditional chain yields null before unquoting.
                return Name.RemoveQuotesFromIdentifier(this.GetChildren().FirstOrDefault(x => x.Type == StructureParserTokenTypes.CONSTRAINT)?.NextSibling.FirstChild.getText());
			}
		}

        public bool IsSystemNamed
        {
            get
            {
                return this.ConstraintName == null;
            }
        }

        public ICollection<EdgeConstraintConnection> Connections
        {
            get
            {
                var connections = new List<EdgeConstraintConnection>();

                // Walks from the node after LPAREN, taking each node and its next sibling as a
                // from/to pair and advancing two nodes until RPAREN. For A, B, C, D between the
                // parentheses, this gives (A, B) and (C, D).
                var curr = this.GetChildren().First(x => x.Type == StructureParserTokenTypes.LPAREN).getNextSibling();
                while (curr.Type != StructureParserTokenTypes.RPAREN)
                {
                    var fromTable = (Name)curr;
                    var toTable = (Name)curr.NextSibling;
                    
                    connections.Add(new EdgeConstraintConnection(fromTable, toTable));
                    curr = curr.NextSibling.NextSibling;
                }

                return connections;
            }
        }
        
        #region CheckStructure
		public override antlr.collections.AST CheckStructure()
		{
            var baseResult = base.CheckStructure();
			if (baseResult == null)
			{
                // CONNECTION, LPAREN and RPAREN must each be present; Connections needs RPAREN to
                // end its walk.
                if (GetChildren().FirstOrDefault(x => x.Type == StructureParserTokenTypes.CONNECTION) == null)
                {
                    return this;
                }

                var connectionElement = GetChildren().FirstOrDefault(x => x.Type == StructureParserTokenTypes.LPAREN);
                if (connectionElement == null)
                {
                    return this;
                }

                var closeParenElement = GetChildren().FirstOrDefault(x => x.Type == StructureParserTokenTypes.RPAREN);

                if (closeParenElement == null)
                {
                    return this;
                }

                if (connectionElement.NextSibling == closeParenElement)
                {
                    return this; // (at least one connection required)
                }
			}
				
			return baseResult;
		}
        
		#endregion
	}

    /// <summary>
    /// One from-table and to-table pair of an edge constraint, as built by Connections.
    /// </summary>
    public struct EdgeConstraintConnection
    {
        public EdgeConstraintConnection(Name fromTable, Name toTable)
        {
            FromTable = fromTable;
            ToTable = toTable;
        }

        public Name FromTable { get; }

        public Name ToTable { get; }
    }
}
