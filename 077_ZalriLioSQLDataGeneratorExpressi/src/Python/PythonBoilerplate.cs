/*
 * Builds the Python source that runs a field's expression. That source is a fixed preamble of
 * imports, null aliases, RNG seeding and a lazy decorator, then one accessor function per field
 * variable, then lines binding each variable to its accessor, then the caller's code. It can also
 * run source in a fresh scope and check that scope for a main. The preamble reads session without
 * defining it, so the executing scope must supply it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Text;
using IronPython.Runtime;
using Microsoft.Scripting.Hosting;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
	/// <summary>
	/// Provides access to boilerplate python
	/// </summary>
	public class PythonBoilerplate
	{
		public PythonBoilerplate(ScriptEngine pythonEngine)
		{
			m_PythonEngine = pythonEngine;
		}

		//Combines the boilerplate with the outer codeInput and return the corresponding python text
		public static string CodeToExecute(SDGField field, string codeInput)
		{
			var variables = GetPythonVariables(field);
			var code = BoilerplateBase(variables);

			// Order matters here: the variable assignments call the accessor functions, so they
			// must follow BoilerplateBase's definitions, and the caller's code comes last so it
			// can use the variables.
			code.AppendLine();
			code.AppendLine(GetFieldVariablesScript(variables, ""));
			code.AppendLine();
			code.AppendLine(codeInput);

			return code.ToString();
		}

		internal static ScriptScope CreateTemporaryScriptScope(ScriptEngine pythonEngine, string codeInput)
		{
			try
			{
				var script = pythonEngine.CreateScriptSourceFromString(codeInput);
				var scope = pythonEngine.CreateScope();
				script.Execute(scope);

				return scope;
			} 

			catch //the python code isn't exactly right - no source eg.
			{
				return null;
			}
		}

		//method to check that the scope contains a main - to stop
		//ut re-firing the field python engine elsewhere
		internal static bool ScopeContainsMain(ScriptScope scope)
		{
			if (scope == null)
			{
				return false;
			}

			ObjectHandle mainFunction;
			// Only checks that a name main is bound in the scope, not that it is callable.
			return scope.TryGetVariableHandle("main", out mainFunction);			
		}

		internal static void GetFieldVariablesScript(IEnumerable<SqlFieldToPythonVariable> variables, StringBuilder code, string indent)
		{
			foreach (var variable in variables)
			{
				// For name x and indent "  " this emits "  x = xF()". Because xF is decorated with
				// lazy, the call returns a LazyWrapper around the function rather than calling
				// Field right away.
				code.AppendFormat("{1}{0} = {0}F()", variable.PythonVariableName, indent);
				code.AppendLine();
			}
		}

		internal static string GetFieldVariablesScript(IEnumerable<SqlFieldToPythonVariable> variables, string indent)
		{
			var code = new StringBuilder();

			GetFieldVariablesScript(variables, code, indent);

			return code.ToString();
		}

		internal static IList<SqlFieldToPythonVariable> GetPythonVariables(SDGField field)
		{
			return SqlFieldToPythonVariable.SqlTableToPythonVariables(field);
		}

		internal static StringBuilder BoilerplateBase(IList<SqlFieldToPythonVariable> variables)
		{
			var code = new StringBuilder();

			// DBNull, Null, null and NULL all share one LazyWrapper around DBNull.Value. Seeding
			// from session.Seed and importing math fail silently.
			code.AppendLine(
@"import LazyWrapper
import clr
clr.AddReference(""ZalriLio.SQLDataGenerator.ExpressionGenerators"")
from ZalriLio.SQLDataGenerator.ExpressionGenerators.Python import PythonGeneratorSession
from System import DateTime, TimeSpan, DBNull as _dbnull

DBNull = Null = null = NULL = LazyWrapper.LazyWrapper(lambda: _dbnull.Value, [], {})

# try seeding the python RNG
try: import random; random.seed(session.Seed)
except: pass 

try: import math
except: pass

def Field(fieldName):
	return session.Field(fieldName)

def lazy(f):
	
	def newf(*args, **kwargs):
		return LazyWrapper.LazyWrapper(f, args, kwargs)

	return newf
");
		
			foreach (var variable in variables)
			{
				// The function body is indented eight spaces, and SqlFieldId is written into the
				// call as formatted, without quoting.
				code.AppendFormat(
@"@lazy
def {0}F():
        return Field({1})", variable.PythonVariableName, variable.SqlFieldId);
				code.AppendLine();
			}

			return code;
		}

		internal string CodeToExecute(GeneratorParameters parameters, string code)
		{
			return CodeToExecute(parameters.SdgField, code);
		}

		private readonly ScriptEngine m_PythonEngine;
	}
}
