using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>An exception thrown when errors occurred during parsing of a file</summary>
    public class ErrorsOccurredDuringScriptFileParsingException : DalbeBexException
    {
        /// <summary>
        /// The message lists every error, but only the first one is stored in Data. GetString runs
        /// in the base call before the null check, so a null errors argument fails inside GetString
        /// first, not at the ArgumentNullException. An empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal ErrorsOccurredDuringScriptFileParsingException(string fileName, IEnumerable<ParserError> errors)
            : base(
                string.Concat("Errors occurred whilst parsing file ", fileName, Environment.NewLine, GetString(errors))
                )
        {
            if (errors == null)
                throw new ArgumentNullException("errors");

            var firstError = errors.FirstOrDefault();
            if (firstError == null)
                throw new ArgumentOutOfRangeException("errors");

            // Values are kept in Data rather than in fields, so the properties below read them
            // back from there, and they travel with the exception through the base serialization.
            Data[c_FileName] = fileName;
            Data[c_ErrorColumn] = firstError.Column;
            Data[c_ErrorLine] = firstError.Line;
            Data[c_ErrorText] = firstError.Text;
        }

        private static string GetString(IEnumerable<ParserError> errors)
        {
            var builder = new StringBuilder();
            foreach (var error in errors)
            {
                builder.AppendLine(string.Format("'{0}' at line {1}, column {2}", error.Text, error.Line, error.Column));
            }
            return builder.ToString();
        }

        /// <summary>For serialization and shouldn't be used</summary>
        protected ErrorsOccurredDuringScriptFileParsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}

        const string c_FileName = "FileName";
        const string c_ErrorColumn = "ErrorColumn";
        const string c_ErrorLine = "ErrorLine";
        const string c_ErrorText = "ErrorText";

        /// <summary>The name of the file</summary>
        public string FileName
        {
            get { return (string)Data[c_FileName]; }
        }

        /// <summary>Whether this exception has detailed error information to access: <see cref="ErrorColumn"/>, <see cref="ErrorLine"/> and <see cref="ErrorText"/></summary>
        public bool HaveDetailedErrorInfo
        {
            get
            {
                return
                    Data.Contains(c_ErrorColumn)
                    && Data.Contains(c_ErrorLine)
                    && Data.Contains(c_ErrorText);
            }
        }

        /// <summary>The column of the first parser error</summary>
        public int ErrorColumn
        {
            get { return (int)Data[c_ErrorColumn]; }
        }

        /// <summary>The line of the first parser error</summary>
        public int ErrorLine
        {
            get { return (int)Data[c_ErrorLine]; }
        }

        /// <summary>The text of the first parser error</summary>
        public string ErrorText
        {
            get { return (string)Data[c_ErrorText]; }
        }
    }
}
