/*
 * Validates and reads a parsed aggregate definition node whose four children are, in order, a
 * create part holding the new Name, a ProcedureParameterList, a Returns node holding a DataType,
 * and an External node holding a Name. CheckStructure returns null when that shape holds;
 * otherwise it returns the node itself, or the failing element from the base check. The typed
 * accessors walk the same fixed child positions with casts, so they are only reliable on a node
 * that has passed the check.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class Aggregate : CreateOrAlterStatement
    {
        /// <summary>
        /// Token type that the first child must carry; it is compared directly with that child's
        /// Type.
        /// </summary>
        private const int CreatePartType = 480;

        public override antlr.collections.AST CheckStructure()
        {
            // The local names are shifted by one from the content they check: "newObject" holds
            // the parameters, "parameters" the RETURNS part, "returnType" the EXTERNAL part, and
            // "externalName" is the fifth child, which must be absent.
            antlr.collections.AST failingElement = base.CheckStructure();
            if (failingElement != null)
                return failingElement;

            antlr.collections.AST create;
            antlr.collections.AST newObject;
            antlr.collections.AST parameters;
            antlr.collections.AST returnType;
            antlr.collections.AST externalName;

            create = getFirstChild();
            if (create == null)
                return this;
            newObject = create.getNextSibling();
            if (newObject == null)
                return this;
            parameters = newObject.getNextSibling();
            if (parameters == null)
                return this;
            returnType = parameters.getNextSibling();
            if (returnType == null)
                return this;
            externalName = returnType.getNextSibling();
            // A fifth child rejects the node, so a valid definition has exactly four children.
            if (externalName != null)
                return this;

            // All four children are known to exist by this point, so the type and class checks
            // below can read each one without further null tests.
            if (create.Type != CreatePartType)
                return this;

            if (!(create.getFirstChild() is Name))
                return this;

            if (!(newObject is ProcedureParameterList))
                return this;

            if (parameters.Type != ASTParserConstants.Returns)
                return this;

            if (!(parameters.getFirstChild() is DataType.DataType))
                return this;

            if (returnType.Type != ASTParserConstants.External)
                return this;

            if (!(returnType.getFirstChild() is Name))
                return this;

            return null;
        }

        public override Name NewObjectNode
        {
            get
            {
                return (Name)getFirstChild().getFirstChild();
            }
        }

        public override SqlObjectType NewObjectType
        {
            get
            {
                return SqlObjectType.Aggregate;
            }
        }

        public override Boolean IsAlter
        {
            get
            {
                // Any node type other than CreateAggregate counts as an alter, including
                // unexpected types.
                return (!(Type == ASTParserConstants.CreateAggregate));
            }
        }

        public ProcedureParameterList Parameters
        {
            get { return (ProcedureParameterList)(getFirstChild().getNextSibling()); }
        }

        public DataType.DataType ReturnType
        {
            // The third child is the Returns node, and the DataType is its first child.
            get { return (DataType.DataType)(getFirstChild().getNextSibling().getNextSibling().getFirstChild()); }
        }

        public Name ExternalName
        {
            get { return (Name)(getFirstChild().getNextSibling().getNextSibling().getNextSibling().getFirstChild()); }
        }
    }
}
