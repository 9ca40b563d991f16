/*
 * Runs user-written IronPython code as a column value generator. GetEnumerator builds a new Python
 * runtime, wraps the code through PythonBoilerplate, then starts a PythonInvocation on a worker
 * thread under a timeout based on row count, and returns a PythonGeneratorEnumerator that pulls
 * results from that invocation. The compile outcome is reported through CompileCompleted: by the
 * base class for blank code or failures, and by the enumerator on its first MoveNext. The
 * enumerator treats a result either as one value per call or as an iterable it then walks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using IronPython.Hosting;
using IronPython.Runtime;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    public abstract class PythonGeneratorBase : IGenerator, ISeedableGenerator, IGeneratorUI, IGeneratorUIStyle, IErrorsAndWarnings, IDoNotRestartGenerator
    {
        private static readonly ILog s_Log = LogManager.GetLogger("PythonGeneratorBase");
        /// <summary>
        /// Milliseconds of allowed start-up time per row, used for the timeout computed in
        /// GetEnumerator.
        /// </summary>
        private const int c_TimeoutMultiplier = 5;
        private string m_Code;
        private string m_CodeToExecute;

        protected PythonGeneratorBase(GeneratorParameters parameters)
        {
            Parameters = parameters;
        }

        protected abstract string DefaultCode { get; }
        protected abstract bool PreserveWhitespace { get; }

        public virtual bool DisplayFullEditor
        {
            get { return true; }
        }

        public bool Randomize { get; set; }
        protected PythonInvocation PythonInstance { get; private set; }

        public string Code
        {
            // An unset (null) Code falls back to the subclass's DefaultCode.
            get { return m_Code ?? DefaultCode; }
            set { m_Code = value; }
        }

        public bool Unique { get; set; }

        public string ScriptPath { get; set; }

        public long RowCount { get; set; }
        public int ColumnSize { get; set; }
        public string ColumnName { get; set; }
        public string ColumnType { get; set; }

        private static string GeneratorPath
        {
            get { return ApplicationOptions.Options.Value(NamedApplicationOptions.PathToGenerators) as string; }
        }

        internal MemoryStream StdOutStream { get; set; }
        internal TextWriter StdOut { get; set; }
        internal GeneratorParameters Parameters { get; }

        #region IGenerator Members

        public IEnumerable<GeneratorMessage> GetMessages()
        {
            yield break;
        }

        public virtual IEnumerator GetEnumerator(GenerationSession session)
        {
            if (GenerationStart != null)
                GenerationStart(null, null);

            var setup = IronPython.Hosting.Python.CreateRuntimeSetup(null);
            setup.HostType = typeof(ResourceAwareScriptHost);
            var runtime = new ScriptRuntime(setup);

            var pythonEngine = runtime.GetEngineByTypeName(typeof(PythonContext).AssemblyQualifiedName);

            var codeExecuter = new PythonBoilerplate(pythonEngine);
            // Computed before the blank-code check, so CodeToExecute() reflects the latest call
            // even when no Python will run.
            m_CodeToExecute = codeExecuter.CodeToExecute(Parameters, Code);

            SetSearchPaths(pythonEngine);

            // Code made only of blank lines and # comments, including empty code, reports success
            // as Iterable and yields DBNull for every row without starting Python.
            if (IsWhitespaceOrComments(Code))
            {
                FireCompileCompleted(OutputStyle.Iterable, null);
                return AllTheNulls();
            }

            PythonInvocation pythonInstanceTmp = null;
            Exception pythonInstantiationException = null;

            // Timeout is RowCount x 5 ms with a 5000 ms floor: 2000 rows give 10000 ms, while 500
            // rows give 2500, which is raised to 5000.
            var timeToExecuteMS = Math.Max((int) RowCount * c_TimeoutMultiplier, 5000);
            // The exception is caught inside the worker and stored, because an exception thrown on
            // that thread would not surface in this caller.
            var timedOutCreatingPythonInstance = RunWithTimeout(() =>
            {
                try
                {
                    pythonInstanceTmp = CreatePythonInstance(pythonEngine, Code, session);
                }
                catch (Exception error)
                {
                    pythonInstantiationException = error;
                }
            }, timeToExecuteMS);

            // An abort caused by the timeout is excluded here so the timeout branch below reports
            // it instead. FailCompile throws, so any failure ends GetEnumerator at this point.
            if (pythonInstantiationException != null && !(pythonInstantiationException is ThreadAbortException))
                FailCompile(pythonInstantiationException);
            // RunWithTimeout returns true when the worker finished in time; only then is the new
            // instance kept.
            if (!timedOutCreatingPythonInstance)
                FailCompile(new PythonException(true, "Python script timed-out."));
            else
                PythonInstance = pythonInstanceTmp;

            var pythonGeneratorEnumerator = new PythonGeneratorEnumerator(session, PythonInstance, Seed, Unique);
            // Only handlers subscribed at this moment are copied to the enumerator; later
            // subscriptions to this event will not reach it.
            if (CompileCompleted != null)
                pythonGeneratorEnumerator.CompileCompleted += CompileCompleted;

            return pythonGeneratorEnumerator;
        }

        #endregion

        #region IGeneratorUI Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            get { return UserControl as IGeneratorSimpleUI; }
            set { UserControl = value as UserControl; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.BIG | UIGeneratorStyle.FILTER; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract UserControl UserControl { get; set; }

        #endregion

        #region ISeedableGenerator Members

        public int Seed { get; set; }

        #endregion

        public event EventHandler<EventArgs> GenerationStart;
        public event EventHandler<CompileCompletedEventArgs> CompileCompleted;

        /// <summary>
        /// Runs the action on a new thread and waits up to timeout ms; returns true if it
        /// completed, otherwise aborts the thread and returns false.
        /// </summary>
        public static bool RunWithTimeout(ThreadStart action, int timeout)
        {
            var workingThread = new Thread(action);
            workingThread.Start();

            var finishedInMilliseconds = workingThread.Join(timeout);
            if (!finishedInMilliseconds)
            {
                // Obviously Python executions will occasionally go over the timeout and will have to be aborted
                workingThread.Abort();
            }
            return finishedInMilliseconds;
        }

        public string CodeToExecute()
        {
            return m_CodeToExecute;
        }

        private static void SetSearchPaths(ScriptEngine pythonEngine)
        {
            // Search paths are changed only when the PythonLibraryPaths option has non-blank text;
            // otherwise the engine keeps its defaults, which are just logged.
            var pythonPathsSetting = ApplicationOptions.Options.Value(NamedApplicationOptions.PythonLibraryPaths) as string;

            if (!string.IsNullOrEmpty(pythonPathsSetting?.Trim()))
            {
                // N.B. Paths must be seperated by ';'
                var paths = pythonPathsSetting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // 'libA;;libB' becomes libA and libB, and '.' is then appended so the working
                // directory is searched; an entry that is exactly '.' is not duplicated.
                if (!paths.Contains("."))
                    paths = paths.Concat(new[] { "." }).ToArray();

                // Entries containing characters invalid in a path are dropped rather than passed
                // to the engine.
                paths = paths.Where(path => path.IndexOfAny(Path.GetInvalidPathChars()) < 0).ToArray();

                pythonEngine.SetSearchPaths(paths);
            }

            s_Log.Info("Current python search paths:");
            foreach (var path in pythonEngine.GetSearchPaths())
                s_Log.Info(" " + path);
        }

        private static IEnumerator AllTheNulls()
        {
            while (true) yield return DBNull.Value;
        }

        private static bool IsWhitespaceOrComments(string code)
        {
            // Each line must be blank or hold only whitespace before a '#'. Empty lines are
            // removed by the split, and All over no lines gives true.
            var regex = new Regex(@"^\s*(#.*)?$");
            return code.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).All(regex.IsMatch);
        }

        private void FailCompile(Exception ex)
        {
            FailCompile(new PythonException(true, ex));
        }

        private void FailCompile(PythonException ex)
        {
            // Note that we don't know if the output is iterable or not
            FireCompileCompleted(OutputStyle.SingleValue, ex);
            // Throwing after the event lets listeners show the error before the caller sees the
            // exception.
            throw ex;
        }

        private void FireCompileCompleted(OutputStyle outputStyle, PythonException pythonException)
        {
            if (CompileCompleted != null)
                CompileCompleted(this, new CompileCompletedEventArgs(pythonException, outputStyle));
        }


        private PythonInvocation CreatePythonInstance(ScriptEngine pythonEngine, string code,
            GenerationSession session)
        {
            // Passes column metadata, seed, uniqueness and this generator's StdOutStream and
            // StdOut into the invocation. It runs on the RunWithTimeout worker thread.
            var pythonInstance = new PythonInvocation(pythonEngine, code, ColumnName, ColumnType, ColumnSize, RowCount, Seed,
                Unique, GeneratorPath, StdOutStream, StdOut, Parameters, PreserveWhitespace);
            pythonInstance.StartPython(session, Unique, Seed);
            return pythonInstance;
        }
    }



    /// <summary>
    /// Carries the compile error, which is null when none was given, and the output style detected
    /// for the script.
    /// </summary>
    public class CompileCompletedEventArgs : EventArgs
    {
        public CompileCompletedEventArgs(PythonException exception, OutputStyle outputStyle)
        {
            Exception = exception;
            OutputStyle = outputStyle;
        }

        public PythonException Exception { get; }

        public OutputStyle OutputStyle { get; }
    }

    /// <summary>
    /// Adapts a started PythonInvocation to IEnumerator. Until the script returns an iterable, each
    /// MoveNext asks Python for a new result; once an iterable arrives, all further calls are
    /// delegated to its enumerator.
    /// </summary>
    public class PythonGeneratorEnumerator : IEnumerator
    {
        private readonly bool m_IsUnique;
        private readonly PythonInvocation m_PythonInvocation;
        private readonly int m_Seed;
        private readonly GenerationSession m_Session;

        private IEnumerator m_Enumerator;
        private bool m_EvaluatedFirstTime;

        internal OutputStyle OutputStyle { get; private set; } = (OutputStyle)(-1);

        public PythonGeneratorEnumerator(GenerationSession session, PythonInvocation pythonInvocation, int seed, bool isUnique)
        {
            m_Session = session;
            m_PythonInvocation = pythonInvocation;
            m_Seed = seed;
            m_IsUnique = isUnique;

            m_EvaluatedFirstTime = true;
        }

        #region IEnumerator Members

        public object Current
        {
            get
            {
                // Once an iterable is being walked, Current comes from it. Otherwise the last
                // single result is checked: a stored Python error is rethrown and a null output is
                // rejected.
                if (m_Enumerator != null)
                    return m_Enumerator.Current;

                if (m_PythonInvocation.PythonException != null)
                    throw m_PythonInvocation.PythonException;
                if (m_PythonInvocation.PythonOutput == null)
                    throw new ArgumentTypeException("'main' must not return None.");
                return m_PythonInvocation.PythonOutput;
            }
        }

        public bool MoveNext()
        {
            if (m_Enumerator != null)
                return m_Enumerator.MoveNext();

            m_PythonInvocation.GetNextResult();
            var output = m_PythonInvocation.PythonOutput;
            var outputStyle = m_PythonInvocation.PythonOutputStyle;
            OutputStyle = outputStyle;

            // The first fetch after construction or Reset raises CompileCompleted, since the
            // output style is known only at this point.
            if (m_EvaluatedFirstTime)
            {
                m_EvaluatedFirstTime = false;
                if (CompileCompleted != null)
                    CompileCompleted(this, new CompileCompletedEventArgs(m_PythonInvocation.PythonException, outputStyle));
            }

            if (outputStyle == OutputStyle.Iterable)
            {
                // Iterable output switches this enumerator into delegating mode; an iterable with
                // no items is an error rather than an empty column.
                m_Enumerator = ((IEnumerable) output).GetEnumerator();
                var hasFirst = m_Enumerator.MoveNext();
                if (!hasFirst)
                    throw new PythonException(false, "Python script returned empty list of results");
                return hasFirst;
            }
            // Single-value scripts never end the sequence; the caller stops after the rows it
            // needs.
            return true;
        }

        public void Reset()
        {
            m_EvaluatedFirstTime = true;
            OutputStyle = (OutputStyle) (-1);

            // Without an inner enumerator, Python is started again with the same seed and
            // uniqueness; with one, only the iterable is rewound.
            if (m_Enumerator == null)
            {
                m_PythonInvocation.StartPython(m_Session, m_IsUnique, m_Seed);
                return;
            }
            m_Enumerator.Reset();
        }

        #endregion

        public event EventHandler<CompileCompletedEventArgs> CompileCompleted;

        public void Dispose()
        {
        }
    }
}
