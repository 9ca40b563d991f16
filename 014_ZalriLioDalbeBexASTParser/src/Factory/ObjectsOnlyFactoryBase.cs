/*
 * Turns the ANTLR tree factory into one that builds nothing: every create, make and dup overload
 * returns null, and the two tree-linking methods do nothing. A parser given this factory still
 * runs its grammar but produces no syntax tree. ObjectsOnlyFactory pairs it with a receiver that
 * collects objects during the parse. Code that receives nodes from this factory gets null.
 */
using System;
using antlr;
using antlr.collections;
using antlr.collections.impl;
using ASTArray = antlr.collections.impl.ASTArray;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
    public class ObjectsOnlyFactoryBase : FactoryBase
    {
        /// <summary>
        /// Internal, so only types in this assembly can derive from it.
        /// </summary>
        internal ObjectsOnlyFactoryBase(Type nodeType)
            : base(nodeType)
        {
        }

        // Don't enhance the tree building abilities
        public override AST create(IToken tok)
        {
            return null;
        }

        public override AST create()
        {
            return null;
        }

        public override AST create(int type)
        {
            return null;
        }

        public override AST create(int type, string txt)
        {
            return null;
        }

        public override AST create(AST aNode)
        {
            return null;
        }

        // Don't build tree structure
        public override void addASTChild(ref ASTPair currentAST, AST child)
        {
            // NOOP
        }

        public override void makeASTRoot(ref ASTPair currentAST, AST root)
        {
            // NOOP
        }

        // Delete Copy and Duplicate operations - not needed
        public override AST make(ASTArray nodes)
        {
            return null;
        }

        public override AST dup(AST t)
        {
            return null;
        }

        public override AST dupList(AST t)
        {
            return null;
        }

        public override AST dupTree(AST t)
        {
            return null;
        }

        public override AST make(params AST[] nodes)
        {
            return null;
        }
    }
}
