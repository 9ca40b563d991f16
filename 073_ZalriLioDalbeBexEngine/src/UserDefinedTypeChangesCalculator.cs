/*
 * Works out how to bring one target user defined type in line with the source, covering drop,
 * create, recreate, default and rule bindings, permissions and schema authorization. CalculateWork
 * sets two flags: hasChanges drops the target and alterType creates the source. A missing source
 * sets only hasChanges, and a missing target sets only alterType. A difference outside bindings,
 * extended properties, permissions and authorization sets both flags. When a non-script-folder
 * target is dropped, CalculateWorkUDTDoDependentBindings unbinds dependent table fields and drops
 * dependent procedures and functions, re-creating them when the type is recreated.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.Utils.Exceptions;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;


/*
    Operations:
     * Create type
     * Drop type
     * Alter bindings
     * Alter extended properties
*/
namespace ZalriLio.DalbeBex.Engine
{
    ///<summary>
    /// UserDefinedTypeChangesCalculator calculates what needs to be done to make
    /// two user defined types match.
    ///</summary>
    internal class UserDefinedTypeChangesCalculator
    {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly DatatypeMigrationWarningsCalculator m_DatatypeMigrationWarningsCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        /// <summary>
        /// Fields that use the target type and are queued for rebinding.
        /// CalculateWorkUDTDoDependentBindings fills this only when the type will be created again.
        /// </summary>
        private readonly FieldBindings m_UdTsToRebindToFields;
        /// <summary>
        /// Fields that use the target type and are queued for unbinding before it is dropped. A
        /// field is added here whenever it matches, whether or not the type is recreated.
        /// </summary>
        private readonly FieldBindings m_UdTsToRemoveFromFields;
        private readonly FunctionChangesCalculator m_FunctionChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;
        private readonly FunctionsChanges m_FunctionsChanges;
        private readonly StoredProceduresChanges m_StoredProceduresChanges;
        private readonly DefaultsChanges m_DefaultsChanges;
        private readonly RulesChanges m_RulesChanges;
        private readonly TypesChanges m_TypesChanges;

        public UserDefinedTypeChangesCalculator(DatatypeMigrationWarningsCalculator datatypeMigrationWarningsCalculator, Messages warnings, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, PermissionChangesCalculator permissionChangesCalculator, Differences differences, DependenciesCollector dependenciesCollector, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, FieldBindings udTsToRemoveFromFields, FieldBindings udTsToRebindToFields, FunctionChangesCalculator functionChangesCalculator, StoredProcedureChangesCalculator storedProcedureChangesCalculator, DefaultsChanges defaultsChanges, FunctionsChanges functionsChanges, StoredProceduresChanges storedProceduresChanges, TypesChanges typesChanges, RulesChanges rulesChanges)
        {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_DatatypeMigrationWarningsCalculator = datatypeMigrationWarningsCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_FunctionChangesCalculator = functionChangesCalculator;
            m_FunctionsChanges = functionsChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_StoredProceduresChanges = storedProceduresChanges;
            m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
            m_DefaultsChanges = defaultsChanges;
            m_RulesChanges = rulesChanges;
            m_UdTsToRebindToFields = udTsToRebindToFields;
            m_UdTsToRemoveFromFields = udTsToRemoveFromFields;
            m_TypesChanges = typesChanges;
            m_Warnings = warnings;
        }

        /// <summary>
        /// Calculates the work needed to make the target user defined type match the source one,
        /// including the datatype migration checks for the source type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="targetType"></param>
        /// <param name="sourceDatabase"></param>
        /// <param name="targetDatabase"></param>
        /// <param name="options"></param>
        public void CalculateWork(UserDefinedType type, UserDefinedType targetType, Database sourceDatabase, IDatabase targetDatabase, Options options)
        {
            // At least one side must exist. Later steps dereference whichever side is present, for
            // example type ?? targetType.
            if ((type == null) && (targetType == null))
            {
                throw new DalbeBexException("Calculate Work: both compared items are null.");
            }

            // this wont actually detect that we're in stage jobs, but that doesn't matter
            var isStageJob = targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder;


            // Both flags true means a recreate: drop the target, then create the source.
            var hasChanges = false;
            var alterType = false;

            // Each side's bindings and extended properties stay null when that side is missing, so
            // the binding comparisons below read a missing side as having no default or rule.
            Default sourceDefault = null;
            Default targetDefault = null;
            Rule sourceRule = null;
            Rule targetRule = null;
            ExtendedProperties sourceExtendedProperties = null;
            ExtendedProperties targetExtendedProperties = null;

            var supportedSourceFeatures = sourceDatabase.GetSupportedFeatures();
            var supportedTargetFeatures = targetDatabase.GetSupportedFeatures();
            
            if (type == null)
            {
                // Source missing: only the target drop is queued, because alterType stays false.
                hasChanges = true;
            }
            else
            {
                sourceDefault = type.Default;
                sourceRule = type.Rule;
                sourceExtendedProperties = type.ExtendedProperties;

                // Migration warnings are checked for every existing source type, whether or not it
                // differs from the target.
                m_DatatypeMigrationWarningsCalculator.CalculateWorkCheckDatatypeMigration(type, type.SqlType, type.Length, supportedTargetFeatures);
            }


            if (targetType == null)
            {
                // Target missing: only a create of the source is queued. hasChanges stays false,
                // so nothing is dropped and dependent objects are not processed.
                alterType = true;
            }
            else
            {
                targetDefault = targetType.Default;
                targetRule = targetType.Rule;
                targetExtendedProperties = targetType.ExtendedProperties;
            }

            // Bindings, extended properties, permissions and schema authorization are ignored in
            // this check because the steps below handle each of them.
            if ((type != null) && (targetType != null) &&
                !type.Equals(targetType, options.Plus(Options.IgnoreBindings, Options.IgnoreExtendedProperties,
                                                      Options.IgnorePermissions,
                                                      Options.IgnoreSchemaObjectAuthorization)))
            {
                hasChanges = true;
                alterType = true;

                // The recreated type loses its old bindings. Clearing the target side makes the
                // steps below bind the source default and rule, and skip any unbind. Example: with
                // source default D1 and target default D2, only a bind of D1 is queued.
                targetDefault = null;
                targetRule = null;
            }

            if (hasChanges)
            {
                // Dependent fields, procedures and functions are processed only when the target
                // does not come from a script folder. alterType is passed as create, and
                // hasSchemas is always true.
                if (!isStageJob)
                {
                    this.CalculateWorkUDTDoDependentBindings(targetType, alterType, sourceDatabase, true, options,
                                                             supportedTargetFeatures);
                }
                // targetType is non-null here, because hasChanges is set only when type is null or
                // both sides exist.
                m_TypesChanges.TypesToDrop.AddIfNotExists(targetType);
                // We want to make a fuss about type drops in stage jobs, but prefer the
                // phase-out alter when we're generating regular scripts.
                if (!alterType && targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder)
                    m_Warnings.Add(new Message("UdtDrop", targetType, WarningSeverity.Normal,
                                               @"Dropping a user defined type is a potentially dangerous operation. Dependencies for the {0} type are not selected automatically. If you are sure you want to drop this user defined type please select the objects that belong to this user defined type manually.",
                                               targetType.FullyQualifiedName));

                // The type is dropped, so its target extended properties are compared against a
                // null source side.
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(null, targetExtendedProperties, options,
                                                                              targetType, supportedTargetFeatures);
            }

            // alterType is set only when the source type exists, so type is non-null inside this
            // block.
            if (alterType)
            {
                var dropAndCreate = false;
                if (type.TypeTable != null)
                {
                    if (type.TypeTable.IsMemoryOptimized && !supportedTargetFeatures.SupportsMemoryOptimizedFeatures)
                    {
                        m_Warnings.Add(new Message("TargetUnsupportedMemoryOptimizedUserDefinedTableTypes",
                            type, WarningSeverity.Unsupported,
                            @"The memory-optimized user-defined table type {0} is not supported in the target database version.",
                            type.FullyQualifiedName));

                        // dropAndCreate has one use here: it suppresses the index warning below,
                        // so only one Unsupported warning is raised for the type. The type is
                        // queued for create either way.
                        dropAndCreate = true;
                    }
                }

                var rules = InlineRules.Create(options, supportedTargetFeatures);
                // Every index of a table type is checked against the target-specific inline rules.
                // One warning is added if any index fails.
                if (type.TypeTable != null && (!type.TypeTable.Indexes.All(index => rules.IndexCanBeDeployedOnType(index))) && !dropAndCreate)
                {
                        m_Warnings.Add(new Message("TargetUnsupportedTypeIndex", type,
                            WarningSeverity.Unsupported,
                            @"The user type {0} can't have indexes in database versions older than SQL Server 2014.",
                            type.FullyQualifiedName));
                }

                m_TypesChanges.TypesToCreate.AddIfNotExists(type);

                // The source extended properties are compared against a null target side. On a
                // recreate, targetType is still passed as the object.
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(sourceExtendedProperties, null, options,
                                                                              targetType, supportedTargetFeatures);
            }

            // Only a type that exists on both sides with no differences gets a full source/target
            // extended property comparison.
            if (!hasChanges && !alterType)
            {
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(sourceExtendedProperties,
                                                                              targetExtendedProperties, options,
                                                                              targetType, supportedTargetFeatures);
            }

            if (type != null)
            {
                // Permissions are handled only for an existing source type, and only when
                // IgnorePermissions is not fully enabled.
                if (!options.AreAllEnabled(Options.IgnorePermissions))
                {
                    if (targetType != null)
                    {
                        // A script-folder target gets a direct source/target permission
                        // comparison.
                        if (isStageJob)
                        {
                            // We don't allow actually recreating UDT.s, only altering their bindings.
                            m_PermissionChangesCalculator.AlterPermissions(type, targetType, options);
                        }
                        else if (hasChanges && type.Permissions.Any())
                        {
                            // The type is being recreated, so all of its source permissions are
                            // queued without a target comparison.
                            m_PermissionChangesCalculator.AddAlterPermission(type.Permissions);                            
                        }
                        else
                        {
                            // The target permissions are registered before the source ones are
                            // added. This branch is also reached on a recreate when the source
                            // type has no permissions.
                            m_PermissionChangesCalculator.AddTarget(type.Permissions, targetType.Permissions);
                            m_PermissionChangesCalculator.AddAlterPermission(type.Permissions);
                        }
                    }
                    else
                    {
                        // The target type is missing, so the source permissions are added with no
                        // target.
                        m_PermissionChangesCalculator.AddAlterPermission(type.Permissions);
                    }
                }
            }

            // This is the source type's Difference when it exists, otherwise the target type's.
            // Every binding dependency below hangs off this Difference.
            var udtDifference = m_Differences.GetDifferenceFromObject(type ?? targetType);

            var udtDefaultsToBind = m_DefaultsChanges.UDTDefaultsToBind;
            // The source has a default and the target has none, either originally or after the
            // recreate clearing above. The default's Difference is recorded as a dependency, and a
            // bind to the source type is queued.
            if ((sourceDefault != null) && (targetDefault == null))
            {
                m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(sourceDefault),
                                                      udtDifference, false);

                udtDefaultsToBind.AddIfNotExists(new UDTBinding(type, sourceDefault.FullyQualifiedName));
            }

            var udtRulesToBind = m_RulesChanges.UDTRulesToBind;
            // This follows the same bind rule as defaults, for rules bound to the type.
            if ((sourceRule != null) && (targetRule == null))
            {
                m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(sourceRule), udtDifference,
                                                      false);

                udtRulesToBind.AddIfNotExists(new UDTBinding(type, sourceRule.FullyQualifiedName));
            }

            var udtDefaultsToUnbind = m_DefaultsChanges.UDTDefaultsToUnbind;
            // The target has a default the source lacks, so an unbind from the target type is
            // queued. This cannot fire on a recreate, because targetDefault was cleared there.
            if ((targetDefault != null) && (sourceDefault == null))
            {
                m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(targetDefault),
                                                      udtDifference, false);

                udtDefaultsToUnbind.AddIfNotExists(new UDTBinding(targetType, targetDefault.FullyQualifiedName));
            }

            var udtRulesToUnbind = m_RulesChanges.UDTRulesToUnbind;
            // This follows the same unbind rule as defaults, for rules bound to the type.
            if ((targetRule != null) && (sourceRule == null))
            {
                m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(targetRule), udtDifference,
                                                      false);

                udtRulesToUnbind.AddIfNotExists(new UDTBinding(targetType, targetRule.FullyQualifiedName));
            }

            // Both sides are bound, but to different names, so an unbind of the old binding and a
            // bind of the new one are queued. No dependency is recorded in this case. The names
            // are compared with plain string inequality, so a difference in case alone counts.
            if ((sourceDefault != null) && (targetDefault != null) &&
                (sourceDefault.FullyQualifiedName != targetDefault.FullyQualifiedName))
            {
                udtDefaultsToUnbind.AddIfNotExists(new UDTBinding(targetType, targetDefault.FullyQualifiedName));
                udtDefaultsToBind.AddIfNotExists(new UDTBinding(type, sourceDefault.FullyQualifiedName));
            }

            // This follows the same unbind-then-bind rule as defaults, for rules.
            if ((sourceRule != null) && (targetRule != null) &&
                (sourceRule.FullyQualifiedName != targetRule.FullyQualifiedName))
            {
                udtRulesToUnbind.AddIfNotExists(new UDTBinding(targetType, targetRule.FullyQualifiedName));
                udtRulesToBind.AddIfNotExists(new UDTBinding(type, sourceRule.FullyQualifiedName));
            }

            // Either argument may be null, depending on which side exists.
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(type, targetType, options);
        }


        /// <summary>
        /// create says whether the type will be created again after the drop. It adds field rebinds
        /// and re-creates dependent procedures and functions from the source. hasSchemas makes the
        /// field's type schema part of the match.
        /// </summary>
        private void CalculateWorkUDTDoDependentBindings(UserDefinedType targetType, bool create, Database sourceDatabase, bool hasSchemas, Options options, IFeatureChecker targetFeatures)
        {
            var caseSensitiveObjectDefinition = options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
            // This is the upper-cased name, used for the case-insensitive field match below.
            string specifiedTypeName = targetType.Name.ToUpper();
            var udtDifference = m_Differences.GetDifferenceFromObject(targetType);

            // need to unbind fields dependent on UDT first, but must be ignoring computed columns
            if (!targetType.CLRObject)
            {
                // Only non-CLR types have their dependent fields unbound. A table counts only when
                // dependencies are included or the table itself is selected.
                foreach (var table in targetType.DependentTables)
                {
                    if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(table))
                    {
                        foreach (IField field in table.Fields)
                        {
                            // Computed columns are skipped and never unbound or rebound.
                            if (!field.Computed)
                            {
                                // && binds tighter than ||, so this reads as a case-insensitive
                                // match or an exact-case match. Example: with
                                // CaseSensitiveObjectDefinition off, a field typed "phone" in
                                // schema "dbo" matches type Phone owned by DBO. With it on, both
                                // names must match exactly.
                                if (!caseSensitiveObjectDefinition &&
                                    field.TypeName.ToUpper() == specifiedTypeName &&
                                    (!hasSchemas || (field.TypeSchemaName.ToUpper() == targetType.Owner.ToUpper())) ||
                                    caseSensitiveObjectDefinition &&
                                    field.TypeName == targetType.Name &&
                                    (!hasSchemas || (field.TypeSchemaName == targetType.Owner)))
                                {
                                    m_UdTsToRemoveFromFields.Add(new FieldBinding(field, targetType.FullyQualifiedName));
                                    if (create)
                                    {
                                        m_UdTsToRebindToFields.Add(new FieldBinding(field, targetType.FullyQualifiedName));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // For a CLR type that is not being recreated, nothing is queued for its fields and
                // only this warning is added. When it is recreated, its fields are left alone.
                if (!create)
                {
                    m_Warnings.Add(
                        new Message("ClrTypeUnbindNotPossible", targetType, WarningSeverity.Unsupported,
                                    @"The CLR type {0} needs to be unbound from dependent tables, but this is not possible without data loss. If the tables in question are not selected explicitly the script may fail.",
                                    targetType.FullyQualifiedName));
                }
            }

            // Each dependent procedure that is selected, or included through dependencies, is
            // recorded as depending on the type and is dropped. It is prepared for create from the
            // source only when the type is recreated and the source has a procedure with the same
            // fully qualified name.
            foreach (var storedProcedure in targetType.DependentProcedures)
            {
                if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(storedProcedure))
                {
                    m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(storedProcedure),
                                                          udtDifference, false);

                    m_StoredProceduresChanges.ProceduresToDrop.AddIfNotExists(storedProcedure);

                    if (create)
                    {
                        var sourceStoredProcedure = sourceDatabase.StoredProcedures[storedProcedure.FullyQualifiedName];

                        if (sourceStoredProcedure != null)
                        {
                            var targetDatabase = targetType.Database;

                            // The target features here come from the target type's database, while
                            // the extended property comparison just below uses the targetFeatures
                            // argument.
                            m_StoredProcedureChangesCalculator.PrepareProcedureForCreate(sourceStoredProcedure, options,
                                                                                         sourceDatabase.
                                                                                             GetSupportedFeatures(),
                                                                                         targetDatabase.
                                                                                             GetSupportedFeatures());
                            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(
                                sourceStoredProcedure.ExtendedProperties, null, options, null, targetFeatures);
                        }
                    }
                }
            }

            // Functions follow the same drop and re-create rule as procedures, but
            // PrepareFunctionForCreate receives the targetFeatures argument and the source
            // database itself.
            foreach (var function in targetType.DependentFunctions)
            {
                if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(function))
                {
                    m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(function),
                                                          udtDifference, false);

                    m_FunctionsChanges.FunctionsToDrop.AddIfNotExists(function);

                    if (create)
                    {
                        var sourceFunction = sourceDatabase.Functions[function.FullyQualifiedName];

                        if (sourceFunction != null)
                        {
                            m_FunctionChangesCalculator.PrepareFunctionForCreate(sourceFunction, sourceDatabase, options,
                                                                                 sourceDatabase.GetSupportedFeatures(),
                                                                                 targetFeatures);
                            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(
                                sourceFunction.ExtendedProperties, null, options, null, targetFeatures);
                        }
                    }
                }
            }
        }
    }
}
