/*
 * Holds one command found in a script. It keeps the command text, the Command parsed from it, any
 * parse errors, whether it was native T-SQL, and where it stood in the script. All fields are set
 * once in the internal constructor, so instances are read-only to callers.
 */
using System;
using ZalriLio.SQLBackup.Engine.Commands;
using ZalriLio.SQLBackup.Engine.Commands.TSQL;
using ZalriLio.SQLBackup.Engine.Functional;

namespace ZalriLio.SQLBackup.Engine.CommandLocation
{
    public class LocatedCommand
    {
        private readonly Command m_Command;
        /// <summary>
        /// For a sqlbackup parameter this is the unescaped text, so it may differ from the script
        /// text at OriginalPosition.
        /// </summary>
        private readonly String m_CommandString;
        private readonly Boolean m_IsNative;
        /// <summary>
        /// Length of the text as written in the script, before unescaping; together with
        /// OriginalPosition it gives the span that Substring took from the script.
        /// </summary>
        private readonly Int32 m_OriginalEscapedLength;
        private readonly Int32 m_OriginalPosition;
        private readonly FList<ParseError> m_ParseErrors;

        internal LocatedCommand(String commandString, Command command, FList<ParseError> parseErrors, Boolean isNative,
                                Int32 originalPosition,
                                Int32 originalEscapedLength)
        {
            m_CommandString = commandString;
            m_Command = command;
            m_ParseErrors = parseErrors;
            m_IsNative = isNative;
            m_OriginalPosition = originalPosition;
            m_OriginalEscapedLength = originalEscapedLength;
        }

        public String CommandString
        {
            get { return m_CommandString; }
        }

        public Command Command
        {
            get { return m_Command; }
        }

        public FList<ParseError> ParseErrors
        {
            get { return m_ParseErrors; }
        }

        public Boolean IsNative
        {
            get { return m_IsNative; }
        }

        public Int32 OriginalPosition
        {
            get { return m_OriginalPosition; }
        }

        public Int32 OriginalEscapedLength
        {
            get { return m_OriginalEscapedLength; }
        }
    }
}
