/*
 * Report entries for scripts run during generation, all sharing one title built from the script's
 * name and order. The successful result lists the script's messages indented. The aborted result
 * shows a single error or canceled line. The error result shows the script number and name, then
 * the exception message, and logs the exception each time its lines are read.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    #region Script generation specific
    /// <summary>
    /// Name and order are fixed at construction and exposed read-only to the derived results.
    /// </summary>
    public abstract class ScriptGenerationResult : GenerationResult
    {
        protected string m_ScriptName;
        protected int m_ScriptOrder;

        protected ScriptGenerationResult(string scriptName, int scriptOrder)
        {
            m_ScriptName = scriptName;
            m_ScriptOrder = scriptOrder;
        }

        public string ScriptName
        {
            get { return m_ScriptName; }
        }

        public int ScriptOrder
        {
            get { return m_ScriptOrder; }
        }

        public override string TitleMessage
        {
            get
            {
                // An order of 3 with name "setup" gives "Script number 3 called 'setup'". An order
                // of zero or less leaves the number out: "Script called 'setup'".
                string scriptOrderString =
                    ScriptOrder > 0 ? " number " + ScriptOrder : "";
                return "Script" + scriptOrderString + " called '" + ScriptName + "'";
            }
        }
    }

    /// <summary>
    /// Reports the information about the successful running of a script
    /// </summary>
    public class ScriptGenerationSuccessfulResult : ScriptGenerationResult
    {
        public ScriptGenerationSuccessfulResult(string scriptName, int scriptOrder, string[] messages)
            : base(scriptName, scriptOrder)
        {
            Messages = messages;
            GenerationResultLevel = GenerationResultLevel.Information;
        }

        public string[] Messages { get; private set; }
        #region implemented abstract members of GenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.ScriptGenerationSuccessfulResult; }
        }

        public override IList<string> Descriptions
        {
            // Each message becomes one description line indented by two spaces. A null Messages
            // array would make this getter throw.
            get { return Messages.Select(message => "  " + message).ToList(); }
        }

        #endregion
    }


    internal class ScriptGenerationAborted : ScriptGenerationResult
    {
        public bool Error { get; private set; }
        /// <summary>
        /// Like TableGenerationAborted, Error picks the error wording and the level stays
        /// Information.
        /// </summary>
        public ScriptGenerationAborted(string scriptName, int scriptOrder, bool error) : base(scriptName, scriptOrder)
        {
            Error = error;
            GenerationResultLevel = GenerationResultLevel.Information;
        }

        #region Overrides of GenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.ScriptGenerationSuccessfulResult; }
        }

        public override IList<string> Descriptions
        {
            get { return new List<string> { Error ? Text.GenerationReportMessages.ScriptGenerationAbortedError : Text.GenerationReportMessages.ScriptGenerationAbortedCanceled }; }
        }

        #endregion
    }

    /// <summary>
    /// Reports the information about the failure of a script
    /// </summary>
    public class ScriptGenerationErrorResult : ScriptGenerationResult
    {
        private readonly bool m_LogAllInfo;

        public ScriptGenerationErrorResult(string scriptName, int scriptOrder, System.Exception exception, bool logAllInfo)
            : base(scriptName, scriptOrder)
        {
            GenerationResultLevel = GenerationResultLevel.Error;
            m_LogAllInfo = logAllInfo;
            Exception = exception;
        }

        /// <summary>
        /// This overload passes true for logAllInfo.
        /// </summary>
        public ScriptGenerationErrorResult(string scriptName, int scriptOrder, System.Exception exception)
            : this(scriptName, scriptOrder, exception, true)
        {
        }

        public System.Exception Exception { get; private set; }
        #region implemented abstract members of GenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.ScriptGenerationErrorResult; }
        }

        public override IList<string> Descriptions
        {
            get
            {
                var ret = new List<string>();
                // The first line shows the stored order and name through a format string, even
                // when the order is zero.
                ret.Add(string.Format(Text.GenerationReportMessages.ScriptGenerationErrorResultErrorRunningScript, m_ScriptOrder, m_ScriptName));
                ret.Add(Exception.Message);

                // The exception is logged on every read of Descriptions, not when the result is
                // created.
                Log.Error(Exception);

                return ret;
            }
        }
        #endregion
    }
    #endregion
}
