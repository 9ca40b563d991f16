/*
 * Turns a query's source text into a C# class named GeneratedQuery and compiles it to the DLL at
 * the query's DllPath, which QueryActivator later loads by that class name. GenerateCode places
 * the source, one line at a time with #line directives, into a fixed class template, adding an
 * IQuery interface and a typed ActiveItem when the query type maps to a type name. Compile builds
 * the reference list and runs the CodeDom C# compiler. OnCompileComplete then reports through the
 * IOutputFormatter: on success it hides the output and registers a newly named query with
 * QueryManager; on failure it lists every compiler error in the output window.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Microsoft.CSharp;

using Reflector.PowerCommands.Commands.Menus;

namespace Reflector.PowerCommands.Configuration.Query
{
    internal class QueryCompiler
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryCompiler"/> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="formatter">The formatter.</param>
        public QueryCompiler(ReflectorQuery query, IOutputFormatter formatter)
        {
            this.query = query;
            this.formatter = formatter;
        }

        #endregion Constructor

        #region Fields

        /// <summary>
        /// {0} is the query body, used twice as the right side of var results =, so the source must
        /// be a single expression whose result is enumerable. {1} is the escaped source for
        /// LinqText, {2} the active-item members, {3} the extra interface. Braces are doubled
        /// because the template passes through string.Format.
        /// </summary>
        private const string ClassFormat = @"
[Serializable]
public class GeneratedQuery : IAssemblyManagerQuery{3}
{{
    public IAssemblyManager AssemblyManager {{ get; set; }}
    public string LinqText
    {{
        get {{ return @""{1}""; }}
    }}

    public IEnumerable<Reflector.Review.Data.CodeIdentifier> ExecuteQueryForListView()
    {{          
        var results = {0};
        
        foreach (var item in results)
        {{
            yield return new Reflector.Review.Data.CodeIdentifier(item);
        }}
    }}    

    public IEnumerable<string> ExecuteQueryForConsole()
    {{
        var results = {0};
        
        foreach (var item in results)
        {{
            yield return item.ToString();
        }}
    }}
    {2}       
}}";

        /// <summary>
        /// ActiveItem casts the stored object with as, so the mapped type name must be a reference
        /// type or the generated code fails to compile.
        /// </summary>
        private const string ActiveItemFormat = @"
    private object activeItem;
    public void SetActiveItem(object activeItem) {{ this.activeItem=activeItem; }}

    public {0} ActiveItem {{ get {{ return activeItem as {0}; }} }}
";

        /// <summary>
        /// Starts with a comma so it extends the base list after IAssemblyManagerQuery.
        /// </summary>
        private const string InterfaceFormat = @", IQuery<{0}>";
        private const string UsingFormat = "using {0};\r\n";

        /// <summary>
        /// Maps each query line to its own number, so error.Line in OnCompileComplete points into
        /// the user's query text rather than into the generated class.
        /// </summary>
        private const string LinePragmaFormat = "#line {0}\r\n";
        private const string LineFormat = "        {0}\r\n";

        private static string[] imports = new string[]
        {
            "System",
            "System.Linq",
            "System.Collections.Generic",
            "Reflector.CodeModel",
            "Reflector.Review.Data",
            "Reflector.Review.Data.CodeModel"
        };

        /// <summary>
        /// Entries that contain a dot and do not start with System are resolved from the
        /// application's directory in Compile.
        /// </summary>
        private static string[] references = new string[]
        {
            "System",
            "System.Core.dll",
            "System.Xml.dll",
            "Reflector.exe"
        };

        private ReflectorQuery query;
        private IOutputFormatter formatter;
        #endregion

        #region Methods

        private string GenerateCode(bool includeQueryLineNumbers)
        {
            StringBuilder header = new StringBuilder();

            foreach (string import in imports)
                header.AppendFormat(UsingFormat, import);

            StringBuilder body = new StringBuilder();
            StringReader reader = new StringReader(query.SourceCode);

            string line;

            int lineCount = 1;

            while ((line = reader.ReadLine()) != null)
            {
                if (includeQueryLineNumbers)
                {
                    // The directive must begin its own line, and the first query line would
                    // otherwise follow var results = directly.
                    body.Append(Environment.NewLine);
                    body.AppendFormat(LinePragmaFormat, lineCount);
                }

                body.AppendFormat(LineFormat, line);

                lineCount++;
            }

            // The source is doubled-quote escaped for the verbatim string in LinqText, so say "x"
            // becomes say ""x"".
            return header.ToString() +
                string.Format(ClassFormat,
                    body.ToString(),
                    query.SourceCode.Replace("\"", "\"\""),
                    GetActiveItem(),
                    AdditionalInterface());
        }

        public string AdditionalInterface()
        {
            // When the lookup gives null, both this method and GetActiveItem return empty strings,
            // so the class gets neither the interface nor the ActiveItem members.
            var queryInterface = QueryTypeNames.QueryTypeNameLookup[query.QueryType];

            if (queryInterface != null)
            {
                return string.Format(InterfaceFormat, queryInterface);
            }

            return string.Empty;
        }

        public string GetActiveItem()
        {
            var queryInterface = QueryTypeNames.QueryTypeNameLookup[query.QueryType];

            if (queryInterface != null)
            {
                return string.Format(ActiveItemFormat, queryInterface);
            }

            return string.Empty;
        }

        private void OnBeforeCompile()
        {
            this.formatter.StatusText = "Compiling: Please Wait...";
        }

        /// <summary>
        /// Compiles this instance.
        /// </summary>
        public void Compile()
        {
            OnBeforeCompile();

            CompilerResults results = null;

            try
            {
                Dictionary<string, string> providerOptions = new Dictionary<string, string>();
                // Selects the C# 3.5 compiler, which the template needs for var, auto-properties
                // and LINQ.
                providerOptions.Add("CompilerVersion", "v3.5");

                string executablePath = Application.ExecutablePath;
                string executableDir = Path.GetDirectoryName(executablePath);

                CodeDomProvider provider = new CSharpCodeProvider(providerOptions);
                CompilerParameters parameters = new CompilerParameters();

                parameters.WarningLevel = 4;
                parameters.TreatWarningsAsErrors = false;
                parameters.GenerateExecutable = false;
                // The assembly is written to DllPath on disk, and QueryActivator reads it back
                // from that file.
                parameters.GenerateInMemory = false;
                parameters.OutputAssembly = this.query.DllPath;
                parameters.IncludeDebugInformation = false;

                foreach (var reference in references)
                {
                    string dll = ".dll";

                    // Adds .dll only when no extension is given: System becomes System.dll, while
                    // System.Core.dll and Reflector.exe stay as written.
                    if (reference.EndsWith(dll) || reference.EndsWith(".exe"))
                    {
                        dll = "";
                    }

                    string prependPath = "";
                    String refName = reference;

                    // Reflector.exe becomes the executable's directory plus \Reflector.exe; System
                    // names stay bare and are left to the compiler to locate.
                    if (!(reference.StartsWith("System")) && reference.IndexOf(".")>-1)
                    {
                        prependPath = executableDir + @"\";
                        refName = System.IO.Path.GetFileName(reference);
                    }

                    parameters.ReferencedAssemblies.Add(prependPath + refName + dll);
                }

                // Syntax and type errors do not throw; they come back in results.Errors. Only an
                // InvalidOperationException is wrapped as QueryException.
                try
                {
                    results = provider.CompileAssemblyFromSource(parameters, GenerateCode(true));
                }
                catch (InvalidOperationException operationException)
                {
                    throw new QueryException(String.Format("Query Is Incorrect. Message:{0}",operationException.Message), operationException);
                }
            }
            finally
            {
                // Runs even when an exception propagates, so the status bar and output window are
                // always updated; results is still null in that case.
                OnCompileComplete(results);
            }
        }

        private void OnCompileComplete(CompilerResults results)
        {
            if (results != null && !results.Errors.HasErrors)
            {
                this.formatter.Hide();

				// Only names not already in KnownQueryNames are added, so recompiling an existing
				// query just overwrites its DLL.
				if (!ReflectorQuery.KnownQueryNames.Contains(this.query.Name))
				{
					QueryManager.AddQuery(this.query);
					this.formatter.StatusText = "Query Created.";
				}

                this.formatter.StatusText = "Compilation completed.";
            }
            else
            {
                this.formatter.StatusText = "Error on compilation.";
                this.formatter.Clear();

                // Null when compilation threw, so only the status text and a cleared output window
                // are shown.
                if (results != null)
                {
                    foreach (CompilerError error in results.Errors)
                    {
                        this.formatter.Write("    Error: Line: ");
                        this.formatter.Write(error.Line.ToString());
                        this.formatter.Write(" ");
                        this.formatter.Write(error.ErrorText);
                        this.formatter.Write(Environment.NewLine);
                    }
                }
                this.formatter.Show();
            }
        }
        #endregion
    }
}
