/*
 * Flattens script sources depth-first. Each source is yielded first; then its
 * SetQuotedIdentifiers, SetAnsiNulls and permission sources are pushed and walked in turn, and
 * null entries are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
	internal static class ScriptSourceExtensions
	{
		internal static IEnumerable<ScriptSource> GetAllSubScriptSources(this IEnumerable<ScriptSource> scriptSources)
		{
			return scriptSources.SelectMany(ProcessSingleScriptSource);
		}

		private static IEnumerable<ScriptSource> ProcessSingleScriptSource(ScriptSource scriptSource)
		{
			var todo = new Stack<ScriptSource>();
			todo.Push(scriptSource);
			return ProcessStack(todo);
		}

		/// <summary>
		/// Runs lazily as the caller enumerates. Because entries pushed last are popped first,
		/// permission sources come out in reverse order, each with its own subtree, then
		/// SetAnsiNulls, then SetQuotedIdentifiers.
		/// </summary>
		private static IEnumerable<ScriptSource> ProcessStack(Stack<ScriptSource> todo)
		{
			while (todo.Count > 0)
			{
				var currentScriptSource = todo.Pop();
				if (currentScriptSource == null)
					continue;

				yield return currentScriptSource;
				todo.Push(currentScriptSource.SetQuotedIdentifiers);
				todo.Push(currentScriptSource.SetAnsiNulls);
				foreach (var permissionSource in currentScriptSource.PermissionsSources)
					todo.Push(permissionSource);
			}
		}
	}
}
