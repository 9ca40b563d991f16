/*
 * Exception carrying a parse error. Nothing is passed to the base Exception, so its default
 * message applies and the error's detail is only in ParseError.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    using System;

    internal class ParseException : Exception
    {
        private readonly ParseError m_ParseError;

        public ParseException(ParseError commandParseError)
        {
            m_ParseError = commandParseError;
        }

        public ParseError ParseError
        {
            get { return m_ParseError; }
        }
    }
}
