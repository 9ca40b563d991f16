/*
 * Plans work for one rule pair. Rules have no alter path: any difference other than permissions or
 * extended properties, or a rule present on one side only, means the target rule is dropped and
 * the source rule created. Before the drop, every column and user-defined type in the target
 * database still bound to the rule is queued for unbinding. After the create, matching columns and
 * types in the source database are queued for rebinding. Tables and types are skipped unless they
 * are selected in Differences or IncludeDependencies is on. TablesChanges supplies the table
 * pairings that decide whether a rebinding target column exists.
 */
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class RuleChangesCalculator
    {
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly RulesChanges m_RulesChanges;
        private readonly TablesChanges m_TablesChanges;

        public RuleChangesCalculator(Differences differences,
                                     ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
                                     TablesChanges tablesChanges, RulesChanges rulesChanges)
        {
            m_Differences = differences;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_RulesChanges = rulesChanges;
            m_TablesChanges = tablesChanges;
        }

        /// <summary>
        /// Either rule may be null but not both. sourceDatabase is only read when both rules exist
        /// and differ. The extended-property comparisons use targetFeatures, except when the pair
        /// is compared directly; that case uses the target rule's own database features.
        /// </summary>
        public void CalculateWork(Rule rule, Rule targetRule, Database sourceDatabase, Options options,
                                        IFeatureChecker targetFeatures)
        {
            // This is true whenever a side is missing. For example, a rule that exists only in the
            // target gives true, so it is unbound and dropped. The create branch is skipped
            // because rule is null.
            bool rulesAreNotEqual = targetRule == null || rule == null
                                    || !rule.Equals(targetRule, options.Plus(Options.IgnorePermissions,
                                                                             Options.IgnoreExtendedProperties));
            if (targetRule != null)
            {
                if (rulesAreNotEqual)
                {
                    foreach (Table table in targetRule.Database.Tables)
                    {
                        // Unless IncludeDependencies is on, columns of tables the user did not
                        // select are never unbound, even if they use the rule.
                        if (!options.AreAnyEnabled(Options.IncludeDependencies) && !m_Differences.IsSelected(table))
                            continue;
                        foreach (IField field in table.Fields)
                        {
                            // The bound rule is matched by name only, using the option-dependent
                            // string comparison, not by object identity.
                            if (field.Rule != null && Utils.IdenticalStrings(field.Rule.Name, targetRule.Name, options))
                            {
                                FieldBindings fieldRulesToUnbind = m_RulesChanges.FieldRulesToUnbind;
                                // For a script-folder target, the column is left bound when its
                                // paired table's column of the same name is already bound to a
                                // rule with the target rule's name. Otherwise the binding is
                                // queued for unbinding, just as it always is for live targets.
                                if (targetRule.Database.DatabaseSource == DatabaseSource.ScriptFolder)
                                {
                                    bool unbindRule = true;
                                    Difference diffForField = m_Differences.GetDifferenceFromObject(field.Table);
                                    if (diffForField != null)
                                    {
                                        var dataTypeTab = diffForField.GetPairedDbObject(field.Table) as Table;
                                        if (dataTypeTab != null && dataTypeTab.Fields[field.Name] != null
                                            && dataTypeTab.Fields[field.Name].Rule != null
                                            && Utils.IdenticalStrings(dataTypeTab.Fields[field.Name].Rule.Name,
                                                                      targetRule.Name, options))
                                        {
                                            unbindRule = false;
                                        }
                                    }
                                    if (unbindRule)
                                        fieldRulesToUnbind.AddIfNotExists(new FieldBinding(field, targetRule.FullyQualifiedName));
                                }
                                else
                                    fieldRulesToUnbind.AddIfNotExists(new FieldBinding(field, targetRule.FullyQualifiedName));
                            }
                        }
                    }

                    // User-defined types get the same selection filter and name match as columns,
                    // but there is no script-folder exception here.
                    foreach (UserDefinedType udt in targetRule.Database.UserDefinedTypes)
                    {
                        if (!options.AreAnyEnabled(Options.IncludeDependencies) && !m_Differences.IsSelected(udt))
                            continue;
                        if (udt.Rule != null && Utils.IdenticalStrings(udt.Rule.Name, targetRule.Name, options))
                        {
                            m_RulesChanges.UDTRulesToUnbind.AddIfNotExists(new UDTBinding(udt, targetRule.FullyQualifiedName));
                        }
                    }
                    // The drop is queued only after all the unbindings for this rule have been
                    // collected.
                    m_RulesChanges.RulesToDrop.AddIfNotExists(targetRule);
                }

                // When a rule exists only in the target, comparing its properties against a null
                // source marks all of them as removed.
                if (rule == null)
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(null, targetRule.ExtendedProperties,
                                                                                  options, null,
                                                                                  targetFeatures);
            }
            if (rule != null)
            {
                // A new rule has its properties compared against null, so all of them count as
                // added. A rule that is equal, or that has a script-folder target, is compared
                // property by property with its counterpart. A live rule that is rebuilt gets both
                // comparisons against null, so every old property is removed and every new one is
                // added.
                if (targetRule == null)
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(rule.ExtendedProperties, null,
                                                                                  options, null, targetFeatures);
                else if (!rulesAreNotEqual || targetRule.Database.DatabaseSource == DatabaseSource.ScriptFolder)
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(rule.ExtendedProperties,
                                                                                  targetRule.ExtendedProperties,
                                                                                  options, targetRule,
                                                                                  targetRule.Database
                                                                                      .GetSupportedFeatures());
                else
                {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(rule.ExtendedProperties, null,
                                                                                  options, null, targetFeatures);
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(null, targetRule.ExtendedProperties,
                                                                                  options, null, targetFeatures);
                }

                if (rulesAreNotEqual)
                {
                    m_RulesChanges.RulesToCreate.AddIfNotExists(rule);
                    // Rebinding is only planned when the rule replaces an existing target rule. A
                    // brand-new rule gets no bindings queued here.
                    if (targetRule != null)
                    {
                        foreach (Table table in sourceDatabase.Tables)
                        {
                            if (!options.AreAnyEnabled(Options.IncludeDependencies) && !m_Differences.IsSelected(table))
                                continue;
                            foreach (IField field in table.Fields)
                            {
                                if (field.Rule != null && Utils.IdenticalStrings(field.Rule.Name, rule.Name, options))
                                {
                                    Table dataTypTable;
                                    // The column is rebound when its table has no target pairing
                                    // or when the paired target table has a column with that name.
                                    // For example, if table T is paired with a target table that
                                    // lacks column C, C is not rebound. If T has no pairing at
                                    // all, C is rebound.
                                    if (!m_TablesChanges.TableTargets.TryGetValue(table, out dataTypTable) ||
                                        dataTypTable.Fields.ContainsField(field.Name))
                                    {
                                        FieldBindings fieldRulesToBind = m_RulesChanges.FieldRulesToBind;
                                        // This is the same script-folder exception as in the
                                        // unbinding loop: the binding is skipped when the paired
                                        // table's column is already bound to a rule with the
                                        // target rule's name.
                                        if (targetRule.Database.DatabaseSource == DatabaseSource.ScriptFolder)
                                        {
                                            bool bindRule = true;
                                            Difference diffForField = m_Differences.GetDifferenceFromObject(field.Table);
                                            if (diffForField != null)
                                            {
                                                var dataTypeTable = diffForField.GetPairedDbObject(field.Table) as Table;
                                                if (dataTypeTable != null && dataTypeTable.Fields[field.Name] != null
                                                    && dataTypeTable.Fields[field.Name].Rule != null
                                                    && Utils.IdenticalStrings(dataTypeTable.Fields[field.Name].Rule.Name,
                                                                              targetRule.Name, options))
                                                {
                                                    bindRule = false;
                                                }
                                            }
                                            if (bindRule)
                                                fieldRulesToBind.AddIfNotExists(new FieldBinding(field, rule.FullyQualifiedName));
                                        }
                                        else
                                            fieldRulesToBind.AddIfNotExists(new FieldBinding(field, rule.FullyQualifiedName));
                                    }
                                }
                            }
                        }
                        foreach (UserDefinedType udt in sourceDatabase.UserDefinedTypes)
                        {
                            // The order differs from the table loop, with the name match checked
                            // before the selection filter, but a type is still queued only when it
                            // matches and is selected or IncludeDependencies is on.
                            if (udt.Rule != null && Utils.IdenticalStrings(udt.Rule.Name, rule.Name, options))
                            {
                                if (!options.AreAnyEnabled(Options.IncludeDependencies) &&
                                    !m_Differences.IsSelected(udt))
                                    continue;
                                m_RulesChanges.UDTRulesToBind.AddIfNotExists(new UDTBinding(udt, rule.FullyQualifiedName));
                            }
                        }
                    }
                }
            }
        }
    }
}
