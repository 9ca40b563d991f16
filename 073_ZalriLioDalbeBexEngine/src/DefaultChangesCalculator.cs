/*
 * Works out the drop, create, unbind and rebind work for one default object, given its source
 * version d and target version target, either of which may be null. When a target default exists
 * it is queued for dropping, and target table columns and user defined types bound to it by name
 * are queued for unbinding. When a source default exists it is queued for creation and its
 * extended properties are compared. If a target also existed, the source columns and types bound
 * to it are queued for rebinding. All results go into the shared DefaultsChanges lists through
 * AddIfNotExists.
 */
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class DefaultChangesCalculator
    {
        /// <summary>
        /// Selection state is consulted only when IncludeDependencies is off; then only tables and
        /// types the user selected are scanned.
        /// </summary>
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly DefaultsChanges m_DefaultsChanges;

        public DefaultChangesCalculator(Differences differences, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, DefaultsChanges defaultsChanges)
        {
            m_DefaultsChanges = defaultsChanges;
            m_Differences = differences;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
        }

        public void CalculateWork(Default d, Default target, Database sourceDatabase, Options options, IFeatureChecker targetFeatures)
        {
            // This flag is used only by the user defined type and rebind name checks; column
            // unbinding uses Utils.IdenticalStrings with the full options instead.
            bool caseSensitive = options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
            if (target != null)
            {
                // Script folder targets are schema snapshots, and that decides below whether a
                // column's binding can be kept.
                bool targetIsFromSchemaSnapshot = target.Database.DatabaseSource == DatabaseSource.ScriptFolder;

                m_DefaultsChanges.DefaultsToDrop.AddIfNotExists(target);
                // The name is upper-cased once for case-insensitive matching: a type default named
                // df_a matches target DF_A only when CaseSensitiveObjectDefinition is off.
                string uppername = target.Name.ToUpper();

                foreach (Table t in target.Database.Tables)
                {
                    // With IncludeDependencies on, every target table is scanned; otherwise only
                    // selected tables are scanned.
                    if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(t))
                    {
                        foreach (IField f in t.Fields)
                        {
                            if (f.Default != null && Utils.IdenticalStrings(f.Default.Name, target.Name, options))
                            {
                                FieldBindings fieldBindings = m_DefaultsChanges.FieldDefaultsToUnbind;
                                if (targetIsFromSchemaSnapshot)
                                {

                                    // We don't want to drop a column in a schema snapshot that has no default defined in it even if
                                    // it has a default in the target db, as no default should mean leave alone, there is no 
                                    // column default in a schema snapshot. So ignore to avoid re-creating all defaults that don't
                                    // necessarily exist in a later schema snapshot.
                                    if (d == null)
                                    {
                                        // There is no source default at all, so the column's
                                        // binding to the dropped default is removed.
                                        fieldBindings.AddIfNotExists(new FieldBinding(f, target.FullyQualifiedName));
                                    }
                                    else
                                    {
                                        Table sourceTable = sourceDatabase.Tables[t.FullyQualifiedName];
                                        // The column is unbound if the source lacks the table,
                                        // lacks the column, has no default on it, or has a default
                                        // with another name. Only a source column still bound to
                                        // the same name keeps its binding.
                                        if ((sourceTable == null) || (sourceTable.Fields[f.Name] == null) || (sourceTable.Fields[f.Name].Default == null) ||
                                            !Utils.IdenticalStrings(sourceTable.Fields[f.Name].Default.Name, target.Name, options))
                                        {
                                            fieldBindings.AddIfNotExists(new FieldBinding(f, target.FullyQualifiedName));
                                        }
                                    }
                                }
                                else
                                {
                                    // For a live target database, every matching column bound to
                                    // the dropped default is unbound, whatever the source holds.
                                    fieldBindings.AddIfNotExists(new FieldBinding(f, target.FullyQualifiedName));
                                }
                            }
                        }
                    }
                }

                // Types are scanned in the same way, but the name is tested before the selection
                // and compared directly using caseSensitive.
                foreach (UserDefinedType u in target.Database.UserDefinedTypes)
                {
                    if (u.Default != null)
                    {
                        if ((caseSensitive && (u.Default.Name == target.Name)) || (!caseSensitive && (u.Default.Name.ToUpper() == uppername)))
                        {
                            if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(u))
                            {
                                m_DefaultsChanges.UDTDefaultsToUnbind.AddIfNotExists(new UDTBinding(u, target.FullyQualifiedName));
                            }
                        }
                    }
                }
            }

            if (d != null)
            {
                // A new default compares its extended properties with nothing, so all of them are
                // added.
                if (target == null)
                {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(d.ExtendedProperties, null, options,
                                                                                  null, targetFeatures);
                }
                else
                {
                    // For a snapshot target the properties are compared pair by pair. For a live
                    // target, the source set is compared with nothing and the target set is
                    // compared with nothing, so every property is treated as removed and re-added.
                    if (target.Database.DatabaseSource == DatabaseSource.ScriptFolder)
                    {
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(d.ExtendedProperties, target.ExtendedProperties,
                                                                                      options, target, targetFeatures);
                    }
                    else
                    {
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(d.ExtendedProperties, null, options,
                                                                                      null, targetFeatures);
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(null, target.ExtendedProperties, options,
                                                                                      target, targetFeatures);
                    } 
                }

                // Any source default is queued for creation. When a target exists, it was queued
                // for dropping above, so the two entries form a drop-and-create pair.
                m_DefaultsChanges.DefaultsToCreate.AddIfNotExists(d);
                // Rebinding happens only when a target existed, because only then were columns and
                // types unbound above.
                if (target != null)
                {
                    string uppername = d.Name.ToUpper();

                    // Bound columns are found in the source database and matched by the source
                    // default's name, using the same case rule as the types.
                    foreach (Table t in sourceDatabase.Tables)
                    {
                        if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(t))
                        {
                            foreach (IField f in t.Fields)
                            {
                                if (f.Default != null)
                                {
                                    if ((caseSensitive && (f.Default.Name == d.Name)) || (!caseSensitive && (f.Default.Name.ToUpper() == uppername)))
                                    {
                                        if (t.Fields.ContainsField(f.Name))
                                            m_DefaultsChanges.FieldDefaultsToBind.AddIfNotExists(new FieldBinding(f, d.FullyQualifiedName));
                                    }
                                }
                            }
                        }
                    }

                    foreach (UserDefinedType u in sourceDatabase.UserDefinedTypes)
                    {
                        if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(u))
                        {
                            if (u.Default != null)
                            {
                                if ((caseSensitive && (u.Default.Name == d.Name)) || (!caseSensitive && (u.Default.Name.ToUpper() == uppername)))
                                {
                                    m_DefaultsChanges.UDTDefaultsToBind.AddIfNotExists(new UDTBinding(u, d.FullyQualifiedName));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
