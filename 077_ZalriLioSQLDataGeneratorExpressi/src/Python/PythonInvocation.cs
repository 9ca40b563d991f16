/*
 * Runs one user script through an IronPython ScriptEngine to produce values for a single column,
 * one call per row. StartPython resets the shared config and builds a fresh scope holding a
 * session object and boilerplate. When the script defines main, StartPython also executes the
 * script once so main exists. GetNextResult then runs the per-row step under a timeout: it
 * refreshes column variables, calls main with a config dictionary or re-executes the whole script,
 * unwraps lazy wrapper values and records whether the result is a single value or an iterable.
 * Exceptions raised while running Python are caught and stored as a PythonException by
 * SetPythonException.
 */
namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.Text;
    using System.Threading;

    using log4net;

    using Microsoft.Scripting;
    using Microsoft.Scripting.Hosting;
    using Microsoft.Scripting.Hosting.Providers;
    using Microsoft.Scripting.Runtime;

    using global::IronPython.Runtime;
    using global::IronPython.Runtime.Exceptions;

    using ZalriLio.SQLDataGenerator.Engine;
    using ZalriLio.SQLDataGenerator.Engine.Generators;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

    // An invocation of the python engine. This class offers a higher level interface around the IronPython libraries.
    public class PythonInvocation
    {
        private static readonly ILog s_Log = LogManager.GetLogger("PythonInvocation");

        /// <summary>
        /// SetPythonException checks for this name: an unbound-name error for it becomes a
        /// non-error hint to replace it with a column.
        /// </summary>
        internal static readonly string s_ColumnPlaceholderName = "InsertColumnName";

        private readonly string m_Code;

        /// <summary>
        /// Decides, for each row, between calling main(config) and executing the entire script
        /// again.
        /// </summary>
        private readonly bool m_CodeContainsMain;

        private readonly string m_ColumnName;

        private readonly int m_ColumnSize;

        private readonly string m_ColumnType;

        /// <summary>
        /// Guards m_Config, which StartPython resets and GetResultInner builds or updates.
        /// </summary>
        private readonly object m_ConfigLock = new object();

        private readonly IList<SqlFieldToPythonVariable> m_FieldNames;

        private readonly string m_GeneratorPath;

        private readonly GeneratorParameters m_Parameters;

        private readonly ScriptEngine m_PythonEngine;

        private readonly long m_RowCount;

        private readonly int m_Seed;

        private readonly TextWriter m_StdOut;

        private readonly MemoryStream m_StdOutStream;

        private readonly bool m_Unique;

        private Dictionary<string, object> m_Config;

        private PythonGeneratorSession m_PythonGeneratorSession;

        private ScriptScope m_PythonScriptScope;

        public PythonInvocation(
            ScriptEngine pythonEngine,
            string code,
            string columnName,
            string columnType,
            int columnSize,
            long rowCount,
            int seed,
            bool unique,
            string generatorPath,
            MemoryStream stdOutStream,
            TextWriter stdOut,
            GeneratorParameters parameters,
            bool preserveWhitespace)
        {
            if (!preserveWhitespace)
            {
                // Drops every line break and trims, so the script becomes one line; for example "1
                // +\n2\n" becomes "1 +2".
                code = ProcessCodeRemoveNewlinesAndTrim(code);
            }

            this.m_PythonEngine = pythonEngine;
            this.m_Code = code;
            this.m_ColumnName = columnName;
            this.m_ColumnType = columnType;
            this.m_ColumnSize = columnSize;
            this.m_RowCount = rowCount;
            this.m_Seed = seed;
            this.m_Unique = unique;
            this.m_GeneratorPath = generatorPath;
            this.m_StdOutStream = stdOutStream;
            this.m_StdOut = stdOut;
            this.m_Parameters = parameters;

            // The main check runs on the already processed code, in a scratch scope separate from
            // the one used for generation.
            this.m_CodeContainsMain =
                PythonBoilerplate.ScopeContainsMain(
                    PythonBoilerplate.CreateTemporaryScriptScope(pythonEngine, code));

            this.m_FieldNames = PythonBoilerplate.GetPythonVariables(this.m_Parameters.SdgField);
        }

        public PythonException PythonException { get; private set; }

        public object PythonOutput { get; private set; }

        public OutputStyle PythonOutputStyle { get; private set; }

        public bool RandomizeVariable { get; private set; }

        // Starts the Python interpreter.
        // session: the engine generation session for this script execution
        // isUnique: whether only unique values will be generated 
        // seed: a seed for any random number generators the script uses
        public void StartPython(GenerationSession session, bool isUnique, int seed)
        {
            lock (this.m_ConfigLock)
            {
                // Clearing the config makes the next row rebuild it with row_count back at 0.
                this.m_Config = null;
            }

            this.m_PythonScriptScope = this.SetupSession(session, isUnique, seed);

            // When setup fails, RandomizeVariable is not touched and keeps its earlier value, and
            // PythonException holds the reason.
            if (this.m_PythonScriptScope != null)
            {
                this.GetRandomizeValue(this.m_PythonScriptScope);
            }
        }

        // To be called once per row
        public void GetNextResult()
        {
            var output = this.GetResult(this.m_PythonScriptScope);

            // Wrapped values are unwrapped before the style check so that the check sees the real
            // value.
            if (output != null && IsProbablyLazyWrapper(output))
            {
                output = this.ExtractValueFromLazyWrapper(output);
            }

            this.PythonOutput = output;

            // Strings are IEnumerable but count as one value; null and every non-enumerable output
            // are Value.
            this.PythonOutputStyle = output is IEnumerable && !(output is string)
                                         ? OutputStyle.Iterable
                                         : OutputStyle.Value;
        }

        private static string ProcessCodeRemoveNewlinesAndTrim(string input)
        {
            return input.Replace("\r\n", "").Replace("\n", "").Trim();
        }

        private static bool IsProbablyLazyWrapper(object output)
        {
            // Detection looks only at the namespace of the runtime type.
            return output.GetType().Namespace == "IronPython.NewTypes.System";
        }

        private static bool IsWhitespace(string failingCode)
        {
            // Returns true for a non-empty string made only of spaces and tabs: " \t" gives true,
            // "" and " x" give false, and a trailing newline also gives false.
            return failingCode.Length > 0 && string.IsNullOrEmpty(failingCode.Trim(' ', '\t'));
        }

        private static string GetFailingCode(SyntaxErrorException exception)
        {
            // Span lines and columns are 1-based, so they are shifted by one before indexing lines
            // and strings.
            var span = exception.RawSpan;
            // Splitting on '\n' alone leaves any '\r' at the end of each line.
            var sourceLines = exception.SourceCode.Split('\n');
            var failingCode = new StringBuilder();

            for (int i = span.Start.Line; i <= span.End.Line; i++)
            {
                var line = sourceLines[i - 1];

                if (span.Start.Line == i && span.End.Line == i)
                {
                    // For a single-line span, start column 5 and end column 8 take 3 characters
                    // beginning at index 4.
                    failingCode.Append(line.Substring(span.Start.Column - 1, span.End.Column - span.Start.Column));
                }
                else if (span.Start.Line == i)
                {
                    failingCode.AppendLine(line.Substring(span.Start.Column - 1));
                }
                else if (span.End.Line == i)
                {
                    // The last line of a multi-line span stops before the end column.
                    failingCode.AppendLine(line.Substring(0, span.End.Column - 1));
                }
                else
                {
                    failingCode.AppendLine(line);
                }
            }

            return failingCode.ToString();
        }

        // If extract fails then just return the input as a string.
        private object ExtractValueFromLazyWrapper(object output)
        {
            try
            {
                // A fresh scope keeps the helper variable out of the script's own scope.
                var sysScope = this.m_PythonEngine.CreateScope();
                sysScope.SetVariable("output", output);
                // The snippet calls _checkset and then reads _value, and the value Execute returns
                // is taken as the unwrapped result.
                output =
                    this.m_PythonEngine.CreateScriptSourceFromString("output._checkset()\r\noutput._value").Execute(
                        sysScope);

                if (output == null)
                {
                    // A Python None comes back as null and is stored as DBNull.Value.
                    output = DBNull.Value;
                }
            }
            catch (Exception e)
            {
                s_Log.Info("Exception while trying to extract value from LazyWrapper.", e);
                // output still holds the wrapper here because the assignment above never
                // completed, so the wrapper's ToString text is returned.
                output = output.ToString();
            }

            return output;
        }

        private void SetPythonException(Exception e)
        {
            var service = this.m_PythonEngine.GetService<ExceptionOperations>();
            var frame = service.GetStackFrames(e).FirstOrDefault();

            s_Log.Info("Python exception: " + service.FormatException(e), e);

            string message;
            string arguments;
            service.GetExceptionMessage(e, out message, out arguments);

            var syntaxError = e as SyntaxErrorException;
            var unboundNameEx = e as UnboundNameException;
            var importEx = e as ImportException;
            var pythonVersion = ApplicationOptions.Options.Value(NamedApplicationOptions.DetectedPythonVersion) as string;

            // Branch order matters: a placeholder NameError is checked first, then import errors,
            // then anything with a stack frame, then syntax errors without a frame, then
            // everything else.
            if (unboundNameEx != null &&
                unboundNameEx.Message.Contains("name '" + s_ColumnPlaceholderName + "' is not defined"))
            {
                // This branch passes false as the first argument, while every other branch passes
                // true.
                this.PythonException = new PythonException(false, "Replace '" + s_ColumnPlaceholderName + "' with a column to reference");
            }
            else if (importEx != null)
            {
                // The hint depends on the detected version: an empty or missing value gives the
                // not-detected text, any other non-2.7 value gives the not-2.7 text, and 2.7 gets
                // only the options hint.
                if (pythonVersion != "2.7")
                {
                    if (String.IsNullOrEmpty(pythonVersion))
                    {
                        message += " - No installed python version was automatically detected; consider installing python 2.7 or adjusting the application options.";
                    }
                    else
                    {
                        message += " - Python 2.7 was not automatically detected; consider installing or adjusting the application options.";
                    }
                }
                else
                {
                    message += " - consider adjusting the application options.";
                }
                this.PythonException = new PythonException(true, message);
            }
            else if (frame != null)
            {
                var line = frame.GetFileLineNumber();
                // This is false only when the message contains both "NameError:" and the
                // placeholder name.
                var showErrorWindow = !message.Contains("NameError:") || !message.Contains("InsertColumnName");

                this.PythonException = new PythonException(
                    showErrorWindow,
                    new ArgumentTypeException(string.Format("Python error at line: {0}: {1}", line, message)))
                                           {
                                               LineNumber = line,
                                               PythonMessage = message
                                           };
            }
            else if (syntaxError != null)
            {
                var line = syntaxError.Line;
                var column = syntaxError.Column;
                var description = syntaxError.Message;

                // A span made only of spaces or tabs is reported as invalid whitespace instead of
                // with the parser's message.
                if (IsWhitespace(GetFailingCode(syntaxError)))
                {
                    description = "invalid whitespace";
                    message = "SyntaxError: " + description;
                }

                this.PythonException = new PythonException(
                    true,
                    string.Format("Syntax error at line {0}, column {1}: {2}", line, column, description))
                                           {
                                               LineNumber = line,
                                               PythonMessage = message
                                           };
            }
            else
            {
                this.PythonException = new PythonException(
                    true,
                    new ArgumentTypeException(string.Format("Error running expression: {0}", e.Message)));
            }
        }

        private void GetRandomizeValue(ScriptScope scope)
        {
            try
            {
                // The script may set __randomize__; a missing variable and a non-bool value both
                // leave RandomizeVariable false.
                this.RandomizeVariable = (bool)scope.GetVariableHandle("__randomize__").Unwrap();
            }
            catch (MissingMemberException)
            {
                this.RandomizeVariable = false;
            }
            catch (InvalidCastException)
            {
                this.RandomizeVariable = false;
            }
        }

        // Create the Python session.
        // Returns the scope of the Python session on success or null on failure. 
        private ScriptScope SetupSession(GenerationSession session, bool isUnique, int seed)
        {
            this.PythonOutput = null;
            this.PythonException = null;
            var sourceCode = this.m_PythonEngine.CreateScriptSourceFromString(this.m_Code);

            // Output is redirected only when both the stream and the writer are supplied.
            if (this.m_StdOutStream != null && this.m_StdOut != null)
            {
                this.m_PythonEngine.Runtime.IO.SetOutput(this.m_StdOutStream, this.m_StdOut);
            }

            var pythonScriptScope = this.m_PythonEngine.CreateScope();

            this.m_PythonGeneratorSession = new PythonGeneratorSession(session, isUnique, seed);
            // Exposes the generator session to the script under the name 'session'.
            pythonScriptScope.SetVariable("session", this.m_PythonGeneratorSession);

            try
            {
                var boilerplate = PythonBoilerplate.BoilerplateBase(this.m_FieldNames);

                // Execute the boilerplate
                this.m_PythonEngine.CreateScriptSourceFromString(boilerplate.ToString()).Execute(pythonScriptScope);

                // Execute the user code
                if (this.m_CodeContainsMain)
                {
                    // Scripts with main are executed once here to define it; scripts without main
                    // are executed once per row in GetResultInner instead.
                    sourceCode.Execute(pythonScriptScope);
                }
            }
            catch (Exception e)
            {
                this.SetPythonException(e);
                return null;
            }

            return pythonScriptScope;
        }

        // Invokes the python engine to get a row of data.
        // scope: the scope of the current Python session
        private object GetResult(ScriptScope scope)
        {
            object result = null;
            // The inner call runs through RunWithTimeout with a limit of 1000. If it returns
            // false, result keeps whatever value the worker had assigned by then, starting from
            // null.
            if (!PythonGeneratorBase.RunWithTimeout(() => { result = GetResultInner(scope); }, 1000))
            {
                // The timeout is passed to SetPythonException as an exception object, and its
                // branches classify it like any other failure.
                SetPythonException(new PythonException(true, "Python script timed-out for row"));
            }

            return result;
        }

        private object GetResultInner(ScriptScope scope)
        {
            if (scope == null)
            {
                // This is thrown before the try, so it is not converted into a PythonException
                // here; a failed SetupSession leaves the scope null.
                throw new ArgumentNullException("scope");
            }

            object result;

            try
            {
                // dictionary of config parameters to python
                Dictionary<string, object> config;
                lock (this.m_ConfigLock)
                {
                    // We just want to change the row count, not every time!
                    if (this.m_Config == null)
                    {
                        // Built once per StartPython: row_count starts at 0 and the other entries
                        // stay fixed for the run. config_path resolves to a Config folder beside
                        // the generator folder, so X\Python gives X\Config.
                        this.m_Config = new Dictionary<string, dynamic>
                                            {
                                                { "row_count", 0 },
                                                { "column_name", this.m_ColumnName },
                                                { "column_type", this.m_ColumnType },
                                                { "column_size", this.m_ColumnSize },
                                                { "n_rows", this.m_RowCount },
                                                { "seed", this.m_Seed },
                                                { "is_unique", this.m_Unique },
                                                { "connection_string", this.m_PythonGeneratorSession.ConnectionString },
                                                { "generator_path", this.m_GeneratorPath },
                                                { 
                                                    "config_path", Path.GetFullPath(Path.Combine(this.m_GeneratorPath, @"..\Config")) 
                                                },
                                                { 
                                                    "user_config_path", 
                                                    ApplicationOptions.Options.Value(
                                                        NamedApplicationOptions.SharedFolderConfig) as string
                                                }
                                            };
                    }
                    else if (this.m_Config.ContainsKey("row_count"))
                    {
                        try
                        {
                            // Each later row adds one, so the first three rows see 0, 1 and 2. If
                            // the cast fails, the failure is logged and the count stays where it
                            // was.
                            this.m_Config["row_count"] = (int)this.m_Config["row_count"] + 1;
                        }
                        catch (System.Exception exception)
                        {
                            s_Log.Info("increment row_count has failed", exception);
                        }
                    }

                    config = this.m_Config;
                }

                // The column variables script is regenerated and executed before every row.
                var columnVariables =
                    PythonBoilerplate.GetFieldVariablesScript(this.m_FieldNames, "");

                this.m_PythonEngine.CreateScriptSourceFromString(columnVariables).Execute(scope);

                if (this.m_CodeContainsMain)
                {
                    var mainVariable = scope.GetVariableHandle("main");
                    // main receives the shared config dictionary wrapped in an ObjectHandle, and
                    // its unwrapped return value is the row's result.
                    result = this.m_PythonEngine.Operations.Invoke(mainVariable, new ObjectHandle(config)).Unwrap();
                }
                else
                {
                    // Without main, the whole script runs again and the value it returns is the
                    // result.
                    result = this.m_PythonEngine.CreateScriptSourceFromString(this.m_Code).Execute(scope);
                }
            }
            catch (ThreadAbortException)
            {
                // An aborted thread yields null without recording a PythonException; the runtime
                // raises the abort again after this block.
                result = null;
            }
            catch (Exception e)
            {
                this.SetPythonException(e);
                result = null;
            }

            return result;
        }
    }
}
