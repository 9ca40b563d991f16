/*
 * Rewrites the within-transaction statements so that a security predicate that references a
 * function is dropped before that function is altered and added back afterwards. The add-back is
 * skipped when the alter removes schema binding. The statements are walked in order while the
 * target's predicates that still exist are tracked. The source database supplies the version of
 * each predicate that is re-added. Pre- and post-transaction statements and messages are kept as
 * they are.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal static class SqlSectionsTransformations
	{
		public static SqlSections FixSecurityPolicyDependencyWhenAlteringFunctions(SqlSections sqlSections, IDatabase sourceDatabase, IDatabase targetDatabase, Options options)
		{
			// A linked list lets statements be inserted around the current node while the list is
			// being walked.
			var linkedListWithinTransactionStatements = new LinkedList<IDeploymentScriptStatement>(sqlSections.WithinTransactionStatements);
			FixSecurityPolicyDependencyWhenAlteringFunctions(linkedListWithinTransactionStatements, sourceDatabase, targetDatabase, options);
			return new SqlSections(sqlSections.PreTransactionStatements, linkedListWithinTransactionStatements, sqlSections.PostTransactionStatements, sqlSections.AllMessages);
		}

		private static void FixSecurityPolicyDependencyWhenAlteringFunctions(LinkedList<IDeploymentScriptStatement> deploymentScriptStatements, IDatabase sourceDatabase, IDatabase targetDatabase, Options options)
		{
			// Maps a function name to the add-predicate statements still waiting to be placed
			// after that function's alter.
			var securityPolicyNamesByFunctionName = new DefaultDictionary<string, List<AlterSecurityPolicyAddSecurityPredicateStatement>>(() => new List<AlterSecurityPolicyAddSecurityPredicateStatement>());

			// This list starts as the target's predicates and shrinks as drops are passed, so no
			// predicate is dropped twice.
			var currentDeployment =
					targetDatabase.SecurityPolicies.SelectMany(x => x.SecurityPredicates.Select(fp => new SecurityPredicateWithParent(x.FullyQualifiedName, fp))).ToList();

			// Each source predicate is taken at most once when one is chosen for re-adding.
			var desiredDeployment =
				sourceDatabase.SecurityPolicies.SelectMany(x => x.SecurityPredicates.Select(fp => new SecurityPredicateWithParent(x.FullyQualifiedName, fp))).ToList();

			// Statements inserted after the current node are visited next, but add-predicate
			// statements match none of the cases below.
			for (var currentNode = deploymentScriptStatements.First; currentNode != null; currentNode = currentNode.Next)
			{
				var currentStatement = currentNode.Value;

				var dropSecurityPolicyStatement = currentStatement as DropSecurityPolicyStatement;
				if (dropSecurityPolicyStatement != null)
				{
					// Dropping a whole policy removes every predicate it held.
					currentDeployment.RemoveAll(x => x.SecurityPolicyName == dropSecurityPolicyStatement.SecurityPolicyName);
				}

				var dropSecurityPredicate = currentStatement as AlterSecurityPolicyDropSecurityPredicateStatement;
				if (dropSecurityPredicate != null)
				{
					currentDeployment.RemoveAll(x => x.SecurityPredicate == dropSecurityPredicate.SecurityPredicate);
				}

				var alterFunctionStatement = currentStatement as AlterFunctionStatement;
				if (alterFunctionStatement != null)
				{
					var functionName = alterFunctionStatement.Function.FullyQualifiedName;

					// ToList takes a snapshot because the loop body removes items from
					// currentDeployment.
					foreach (var securityPredicate in currentDeployment.Where(fp => fp.SecurityPredicate.FunctionName == functionName).ToList())
					{
						var securityPolicyName = securityPredicate.SecurityPolicyName;
						var dropSecurityPredicateStatement = new AlterSecurityPolicyDropSecurityPredicateStatement(securityPolicyName, securityPredicate.SecurityPredicate, options);
						// The drop goes before the alter, so the predicate no longer references
						// the function when the function changes.
						deploymentScriptStatements.AddBefore(currentNode, dropSecurityPredicateStatement);
						currentDeployment.Remove(securityPredicate);

						// Re-adds the source version of the matching predicate (same policy, table, function,
						// predicate type and blocked operation) when there is one; otherwise it restores the
						// target's predicate as it was.
						var keepSameSecurityPredicate = desiredDeployment.FirstOrDefault(fp => fp.SecurityPolicyName == securityPolicyName && fp.SecurityPredicate.TableName == securityPredicate.SecurityPredicate.TableName && fp.SecurityPredicate.FunctionName == functionName
							&& fp.SecurityPredicate.PredicateType == securityPredicate.SecurityPredicate.PredicateType && fp.SecurityPredicate.BlockDmlOperation == securityPredicate.SecurityPredicate.BlockDmlOperation);
						if (keepSameSecurityPredicate != null)
						{
							desiredDeployment.Remove(keepSameSecurityPredicate);
						}
						// If the source has no match, for example because the predicate type
						// changed, the target's own predicate is re-added.
						var keepWithChanges = keepSameSecurityPredicate ?? securityPredicate;

						var keepSecurityPolicyStatement = new AlterSecurityPolicyAddSecurityPredicateStatement(securityPolicyName, keepWithChanges.SecurityPredicate, options);
						securityPolicyNamesByFunctionName[functionName].Add(keepSecurityPolicyStatement);
					}

					// Add the predicate back on if the function still has schema binding; if the function lost schema binding,
					// we ignore the predicate because we assume that the user will not want deploy it anyway.
					if (securityPolicyNamesByFunctionName.ContainsKey(functionName) && !alterFunctionStatement.IsSchemaBindingRemoval)
					{
						foreach (var n in securityPolicyNamesByFunctionName[functionName])
						{
							// Each insert goes directly after the alter, so a pending list [A, B]
							// ends up as alter, B, A.
							deploymentScriptStatements.AddAfter(currentNode, n);
						}

						// Clearing the list stops a later alter of the same function from adding
						// these predicates again.
						securityPolicyNamesByFunctionName[functionName].Clear();
					}
				}
			}
		}

		/// <summary>
		/// Pairs a predicate with the fully qualified name of the policy that holds it, so the drop
		/// and add statements can name that policy.
		/// </summary>
		private class SecurityPredicateWithParent
		{
			public readonly string SecurityPolicyName;
			public readonly SecurityPredicate SecurityPredicate;

			public SecurityPredicateWithParent(string securityPolicyName, SecurityPredicate securityPredicate)
			{
				SecurityPolicyName = securityPolicyName;
				SecurityPredicate = securityPredicate;
			}
		}
	}
}
