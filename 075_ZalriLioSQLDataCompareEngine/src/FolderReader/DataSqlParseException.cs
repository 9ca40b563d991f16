/*
 * Carries the parse errors of one or more data SQL files as a single exception whose message joins
 * each error's cause message, one per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Errors;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    internal class DataSqlParseException : Exception
    {
        public IEnumerable<Error> Errors { get; private set; }

        public DataSqlParseException(IEnumerable<Error> errors)
        {
            Errors = errors;
        }

        public override string Message
        {
            get
            {
                // The errors are enumerated anew each time Message is read.
                return "One or more data SQL files could not be parsed. " + String.Join(Environment.NewLine, Errors.Select(e => e.ErrorCause.Message).ToArray());
            }
        }
    }
}
