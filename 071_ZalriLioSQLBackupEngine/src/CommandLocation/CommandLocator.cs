/*
 * Finds backup and restore commands inside a T-SQL script. The script is parsed into a syntax
 * tree, and a CommandLocatorASTVisitor walks that tree collecting LocatedCommand entries. A script
 * the parser rejects yields an empty list, not an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using antlr;
using antlr.collections;

namespace ZalriLio.SQLBackup.Engine.CommandLocation
{
    class CommandLocator
    {
        internal static IList<LocatedCommand> LocateCommands(String script, Version versionOfSqlBackupServerComponents)
        {
            IStructureParser parser =
                StandardFactory.CreateParseStream(script, LexerOptions.Defaults);

            try
            {
                parser.expr();
            }
            catch (ANTLRException)
            {
                // An exception here means the T-SQL cannot be parsed correctly.
                // Suppress and abort locate process.
                return new List<LocatedCommand>();
            }

            AST ast = parser.getAST();
            // The visitor needs the original script because it cuts each command's text out by the
            // node offsets.
            var visitor = new CommandLocatorASTVisitor(script, versionOfSqlBackupServerComponents);
            visitor.visit(ast);
            return visitor.LocatedCommands;
        }
    }
}
