/*
 * Converts a deployment plan from the shared comparison interfaces into the engine's SqlSections.
 * Each statement sequence is cast to the engine's own statement type, and the messages pass
 * through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal static class ISqlSectionsExtensions
	{
		public static SqlSections ToImpl(this IDeploymentPlan s)
		{
			// Typing the within-transaction markers as the shared-interface sequence makes the
			// call resolve to the ToImpl overload below.
			IEnumerable<ZalriLio.Shared.ComparisonInterfaces.Deployment.IDeploymentScriptStatement> upcast = s.WithinTransactionStatementMarkers;
			return new SqlSections(s.PreTransactionStatementMarkers.ToImpl(), upcast.ToImpl(), s.PostTransactionStatementMarkers.ToImpl(), s.AllMessages);
		}

		public static IEnumerable<IDeploymentScriptStatement> ToImpl(this IEnumerable<ZalriLio.Shared.ComparisonInterfaces.Deployment.IDeploymentScriptStatement> withinTransactionStatementMarkers)
		{
			// Cast is deferred, so an element of another type throws InvalidCastException only
			// when the sequence is enumerated.
			return withinTransactionStatementMarkers.Cast<IDeploymentScriptStatement>();
		}
	}
}
