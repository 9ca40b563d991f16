/*
 * Decides drop, create or rebuild work for rules, which are bound to table fields and user-defined
 * types. Dropping a rule also queues unbinding of every field and type in the target database
 * whose rule has the same name; rebuilding drops the target rule, creates the source rule and
 * rebinds matching fields and types in the source database. Fields and types are considered only
 * when IncludeDependencies is on or the injected selection predicate accepts their table or type.
 * In script mode, the injected lookup finds each object's counterpart in the other database so
 * that bindings that already match are not unbound or rebound.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class RuleChangesCalculator : IChangesCalculator
	{
		private readonly RulesChanges m_RulesChanges;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly DependenciesCollector m_DependenciesCollector;
		/// <summary>
		/// Tells whether the user selected a given table or type; used when IncludeDependencies is
		/// off.
		/// </summary>
		private readonly Func<IDatabaseObject, bool> m_ObjectIsSelected;
		/// <summary>
		/// Maps an object to its counterpart in the other database, or gives something that is not
		/// a Table when no counterpart exists.
		/// </summary>
		private readonly Func<IDatabaseObject, IDatabaseObject> m_GetObjectFromOtherDb;
		private readonly Options m_Options;
		private readonly bool m_GeneratingScriptActions;

		public RuleChangesCalculator(RulesChanges rulesChanges, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, DependenciesCollector dependenciesCollector, Func<IDatabaseObject, bool> objectIsSelected, 
			Func<IDatabaseObject, IDatabaseObject> getObjectFromOtherDb, Options options, bool generatingScriptActions)
		{
			m_RulesChanges = rulesChanges;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_DependenciesCollector = dependenciesCollector;
			m_ObjectIsSelected = objectIsSelected;
			m_GetObjectFromOtherDb = getObjectFromOtherDb;
			m_Options = options;
			m_GeneratingScriptActions = generatingScriptActions;
		}

		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourceRule = sourceObject as Rule;
			var targetRule = targetObject as Rule;

			if (sourceRule == null) QueueObjectForDrop(targetRule);
			else if (targetRule == null) QueueObjectForCreate(sourceRule);
			else
			{
				// With no real difference, or in script mode, extended properties are compared
				// side by side; otherwise the rule is replaced, so every source property is queued
				// as new and every target property as removed.
				if (!HasRealDifferences(sourceRule, targetRule) || m_GeneratingScriptActions)
					m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceRule.ExtendedProperties, targetRule.ExtendedProperties, targetRule);
				else
				{
					m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceRule.ExtendedProperties, null, null);
					m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(null, targetRule.ExtendedProperties, null);
				}

				if (HasRealDifferences(sourceRule, targetRule))
				{
					var dropped = QueueObjectForDrop(targetRule);
					// Added directly instead of through QueueObjectForCreate so the source
					// extended properties handled above are not queued again.
					m_RulesChanges.RulesToCreate.AddIfNotExists(sourceRule);
					// The drop's result decides whether fields must be rebound after the rule is
					// recreated.
					RebindObjectAfterRebuild(sourceRule, targetRule, dropped);
				}
			}
		}

		private bool HasRealDifferences(Rule sourceRule, Rule targetRule)
		{
			return !sourceRule.Equals(targetRule, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties));
		}

		/// <summary>
		/// Returns false when, in script mode, a matching source field is found still bound to a
		/// rule of the same name, so no field rebinding is needed.
		/// </summary>
		private bool QueueObjectForDrop(Rule targetRule)
		{
			var needRebinding = true;

			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(null, targetRule.ExtendedProperties, null);

			foreach (var targetTable in targetRule.Database.Tables)
			{
				if (!(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(targetTable))) continue;
				foreach (var targetField in targetTable.Fields)
				{
					// Bindings are matched by rule name only, using the comparison rules in the
					// options.
					if (targetField.Rule == null || !Utils.IdenticalStrings(targetField.Rule.Name, targetRule.Name, m_Options))
						continue;
					if (m_GeneratingScriptActions)
					{
						// The field's table is looked up in the source database; a field there
						// still bound to a same-named rule does not need to be unbound.
						var sourceTable = m_GetObjectFromOtherDb(targetField.Table) as Table;
						if (sourceTable?.Fields[targetField.Name] != null && sourceTable.Fields[targetField.Name].Rule != null &&
						    Utils.IdenticalStrings(sourceTable.Fields[targetField.Name].Rule.Name, targetRule.Name, m_Options))
							needRebinding = false;
					}
					if (needRebinding)
					{
						m_DependenciesCollector.AddDependencyForUi(targetTable, targetRule);
						m_RulesChanges.FieldRulesToUnbind.AddIfNotExists(new FieldBinding(targetField, targetRule.FullyQualifiedName));
					}
				}
			}

			foreach (var targetUdt in targetRule.Database.UserDefinedTypes)
			{
				if (!(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(targetUdt))) continue;
				// Type bindings are unbound whenever the names match, with no script-mode check.
				if (targetUdt.Rule != null && Utils.IdenticalStrings(targetUdt.Rule.Name, targetRule.Name, m_Options))
					m_RulesChanges.UDTRulesToUnbind.AddIfNotExists(new UDTBinding(targetUdt, targetRule.FullyQualifiedName));
			}

			m_RulesChanges.RulesToDrop.AddIfNotExists(targetRule);

			return needRebinding;
		}

		internal void QueueObjectForCreate(Rule sourceRule)
		{
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceRule.ExtendedProperties, null, null);
			m_RulesChanges.RulesToCreate.AddIfNotExists(sourceRule);
		}

		/// <summary>
		/// Field rebinding depends on needRebinding, but matching user-defined types are always
		/// rebound.
		/// </summary>
		private void RebindObjectAfterRebuild(Rule sourceRule, Rule targetRule, bool needRebinding)
		{
			if (needRebinding)
			{
				foreach (var sourceTable in sourceRule.Database.Tables)
				{
					if (!(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(sourceTable))) continue;
					foreach (var sourceField in sourceTable.Fields)
					{
						if (sourceField.Rule == null || !Utils.IdenticalStrings(sourceField.Rule.Name, sourceRule.Name, m_Options)) continue;
						if (m_GeneratingScriptActions)
						{
							var rebindNeeded = true;
							// In script mode a field is skipped when its target counterpart is
							// already bound to a rule with the target rule's name.
							var targetTable = m_GetObjectFromOtherDb(sourceTable) as Table;
							if (targetTable?.Fields[sourceField.Name] != null && targetTable.Fields[sourceField.Name].Rule != null &&
							    Utils.IdenticalStrings(targetTable.Fields[sourceField.Name].Rule.Name, targetRule.Name, m_Options))
								rebindNeeded = false;
							if (rebindNeeded) m_RulesChanges.FieldRulesToBind.AddIfNotExists(new FieldBinding(sourceField, sourceRule.FullyQualifiedName));
						}
						else m_RulesChanges.FieldRulesToBind.AddIfNotExists(new FieldBinding(sourceField, sourceRule.FullyQualifiedName));
					}
				}
			}

			foreach (var sourceUdt in sourceRule.Database.UserDefinedTypes)
			{
				if (sourceUdt.Rule == null || !Utils.IdenticalStrings(sourceUdt.Rule.Name, sourceRule.Name, m_Options)) continue;
				if (!(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(sourceUdt))) continue;
				m_RulesChanges.UDTRulesToBind.AddIfNotExists(new UDTBinding(sourceUdt, sourceRule.FullyQualifiedName));
			}
		}

		/// <summary>
		/// These four methods let other calculators queue a single binding or unbinding;
		/// AddIfNotExists keeps repeated requests from being listed twice.
		/// </summary>
		internal void QueueObjectForUnbind(FieldBinding binding)
		{
			m_RulesChanges.FieldRulesToUnbind.AddIfNotExists(binding);
		}

		internal void QueueObjectForBind(FieldBinding binding)
		{
			m_RulesChanges.FieldRulesToBind.AddIfNotExists(binding);
		}

		internal void QueueObjectForUnbind(UDTBinding binding)
		{
			m_RulesChanges.UDTRulesToUnbind.AddIfNotExists(binding);
		}

		internal void QueueObjectForBind(UDTBinding binding)
		{
			m_RulesChanges.UDTRulesToBind.AddIfNotExists(binding);
		}
	}
}
