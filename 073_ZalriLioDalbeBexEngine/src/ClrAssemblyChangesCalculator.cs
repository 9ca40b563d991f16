/*
 * Works out, for one pair of CLR assemblies from a source and a target database, whether the
 * assembly is created, dropped, rebuilt or altered, and records the result in the change sets
 * passed to the constructor. CalculateWork chooses the path. PrepareAssemblyForDropOrRebuild marks
 * the target assembly for drop and, when dependencies are included, walks the target database for
 * objects bound to it: dependent assemblies (recursively), DDL and DML triggers, CLR procedures,
 * CLR user-defined types and functions. It queues them for drop and, on a rebuild, for
 * re-creation. Every dependent found is linked to the assembly's Difference in the dependencies
 * collector, and most adds are guarded by existence checks so repeated calls do not duplicate
 * work.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Keeps no state of its own beyond references to collaborators and change sets; all results
    /// accumulate in those injected objects across successive calls.
    /// </summary>
    internal class ClrAssemblyChangesCalculator
    {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly DdlTriggerChangesCalculator m_DdlTriggersChangeCalculator;

        private readonly DependenciesCollector m_DependenciesCollector;

        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly FunctionChangesCalculator m_FunctionChangesCalculator;
        /// <summary>
        /// Receives a high-severity message when a CLR type bound to a dropped assembly has to be
        /// unbound from tables but nothing will re-create it.
        /// </summary>
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;

        /// <summary>
        /// Collects the fully qualified names of CLR user-defined types that are re-created during
        /// an assembly rebuild.
        /// </summary>
        private readonly TypeRebuilderCollector m_TypesToRebuild;
        private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;

        /// <summary>
        /// Gathers every CLR user-defined type found bound to a dropped or rebuilt assembly,
        /// whether or not it is re-created.
        /// </summary>
        private readonly UserDefinedTypes m_UserDefinedTypes;
        /// <summary>
        /// Only filled on a rebuild; a type is added here once, and its extended properties and
        /// permissions are queued at that moment.
        /// </summary>
        private readonly UserDefinedTypes m_UserDefinedTypesToCreate;
        /// <summary>
        /// Holds the assembly drop, create and alter sets and the source-to-target pairing map that
        /// this class fills.
        /// </summary>
        private readonly ClrAssembliesChanges m_ClrAssembliesChanges;
        private readonly FunctionsChanges m_FunctionsChanges;
        private readonly StoredProceduresChanges m_StoredProceduresChanges;
        private readonly DmlTriggersChanges m_DMLTriggersChanges;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClrAssemblyChangesCalculator"/> class.
        /// </summary>
        /// <param name="permissionChangesCalculator">The permission changes calculator.</param>
        /// <param name="extendedPropertyChangesCalculator">The extended property changes calculator.</param>
        /// <param name="dependenciesCollector">The dependencies collector.</param>
        /// <param name="storedProcedureChangesCalculator">The stored procedure changes calculator.</param>
        /// <param name="userDefinedTypes">The user defined types.</param>
        /// <param name="warnings">The warnings.</param>
        /// <param name="functionChangesCalculator">The function changes calculator.</param>
        /// <param name="typesToRebuild">The types to rebuild.</param>
        /// <param name="alterAuthorizationChangesCalculator">The alter authorization changes calculator.</param>
        /// <param name="userDefinedTypesToCreate">The user defined types to create.</param>
        /// <param name="assembliesChanges">The CLR assemblies changes.</param>
        /// <param name="functionsChanges">The functions changes.</param>
        /// <param name="dmlTriggersChanges">The DML trigger changes.</param>
        /// <param name="ddlTriggersChangeCalculator">The DDL trigger changes calculator.</param>
        /// <param name="storedProceduresChanges">The stored procedures changes.</param>
        public ClrAssemblyChangesCalculator(PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
                                            DependenciesCollector dependenciesCollector, StoredProcedureChangesCalculator storedProcedureChangesCalculator,
                                            UserDefinedTypes userDefinedTypes,
                                            Messages warnings, FunctionChangesCalculator functionChangesCalculator, TypeRebuilderCollector typesToRebuild,
                                            AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, UserDefinedTypes userDefinedTypesToCreate,
                                            ClrAssembliesChanges assembliesChanges,
                                            DdlTriggerChangesCalculator ddlTriggersChangeCalculator, FunctionsChanges functionsChanges,
                                            DmlTriggersChanges dmlTriggersChanges, StoredProceduresChanges storedProceduresChanges)
        {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_ClrAssembliesChanges = assembliesChanges;
            m_DependenciesCollector = dependenciesCollector;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_FunctionChangesCalculator = functionChangesCalculator;
            m_FunctionsChanges = functionsChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_StoredProceduresChanges = storedProceduresChanges;
            m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
            m_DMLTriggersChanges = dmlTriggersChanges;
            m_TypesToRebuild = typesToRebuild;
            m_UserDefinedTypes = userDefinedTypes;
            m_UserDefinedTypesToCreate = userDefinedTypesToCreate;
            m_DdlTriggersChangeCalculator = ddlTriggersChangeCalculator;
            m_Warnings = warnings;
        }

        /// <summary>
        /// Calculates the work that needs to be performed to perform the specified action for
        /// CLR functions and assemblies between the source and a target database.
        /// </summary>
        /// <param name="assembly">The item in the source database (null if this item should be dropped).</param>
        /// <param name="targetAssembly">The item in the target database (null if this item should be added).</param>
        /// <param name="mustRebuild">if set to <c>true</c> [must rebuild].</param>
        /// <param name="sourceDatabase">The source database.</param>
        /// <param name="differences">The differences between the compared items.</param>
        /// <param name="options">The options being used in the compare.</param>
        /// <param name="targetFeatures">Features supported by the target database</param>
        public void CalculateWork(ClrAssembly assembly, ClrAssembly targetAssembly, bool mustRebuild, Database sourceDatabase,
                                  Differences differences, Options options, IFeatureChecker targetFeatures)
        {
            // At least one side is needed to decide between create, drop and change.
            if (assembly == null && targetAssembly == null)
            {
                throw new System.ArgumentException("Calculate Work: both compared items are null.");
            }

            // Source missing means drop; rebuild is false, so dependents in the target are queued
            // for drop but not re-created.
            if (assembly == null )
            {
                PrepareAssemblyForDropOrRebuild(targetAssembly, differences, sourceDatabase, options, false);
                return;
            }

            ClrAssemblies assembliesToCreate = m_ClrAssembliesChanges.ClrAssembliesToCreate;
            if (targetAssembly == null)
            {
                // Absent in the target means a plain create; no dependency walk is needed because
                // nothing in the target can reference an assembly that is not there.
                assembliesToCreate.AddIfNotExists(assembly);

                if (assembly.Permissions.Any())
                {
                    // The new assembly carries its permissions along as alter-permission work.
                    m_PermissionChangesCalculator.AddAlterPermission(assembly.Permissions);
                }
                // Comparing against null queues every extended property as new, since a created
                // assembly starts with none.
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(assembly.ExtendedProperties, null, options, null, targetFeatures);
                return;
            }
            // Rebuilds propagate down the dependency chain: if assembly B lists A as a parent and
            // A was marked MustBeRebuilt, B is forced to rebuild too. Because this class sets that
            // flag while processing a parent, propagation works when parents are calculated before
            // their dependents.
            ICollection<int> parentIds = sourceDatabase.ClrAssemblyDependencies.GetParents(assembly.ID);
            foreach (int parentId in parentIds)
            {
                // The parent list can contain the assembly's own ID, which must not count as a
                // parent.
                if (parentId != assembly.ID)
                {
                    ClrAssembly clrAssembly = sourceDatabase.Assemblies[parentId];

                    // The ID lookup may return null, so a missing parent is skipped rather than
                    // dereferenced.
                    if (clrAssembly != null && clrAssembly.MustBeRebuilt)
                    {
                        // If one of the assemblies it depends on must be rebuilt then it needs to be too
                        mustRebuild = true;
                    }
                }
            }

            // The source-to-target pairing is recorded whichever path is taken below.
            m_ClrAssembliesChanges.AssemblyTargets[assembly] = targetAssembly;

            // MVID comparison is skipped for script-folder targets. Example: two live databases
            // whose assemblies have different MVIDs, with the CLR migration option on, take the
            // rebuild path.
            bool mvidChanged = targetAssembly.Database.DatabaseSource != DatabaseSource.ScriptFolder
                             && assembly.MvID != targetAssembly.MvID;

            // A changed MVID forces a full drop and re-create when the CLR migration option is
            // on, and a rebuild is always forced when a parent assembly is being rebuilt;
            // otherwise the difference falls through to the alter path below.
            if ((mvidChanged && options.AreAnyEnabled(Options.UseClrUdtToStringForClrMigration)) || mustRebuild)
            {
                // Setting the flag lets dependents processed later see that this parent is being
                // rebuilt.
                assembly.MustBeRebuilt = true;
                // Passing rebuild as true makes the walk re-create dependents, not only drop them.
                PrepareAssemblyForDropOrRebuild(targetAssembly, differences, sourceDatabase, options, true);

                // The guard stops permissions and extended properties being queued twice if the
                // assembly is already in the create set.
                if (!assembliesToCreate.Contains(assembly))
                {
                    assembliesToCreate.Add(assembly);

                    if (assembly.Permissions.Any())
                    {
                        m_PermissionChangesCalculator.AddAlterPermission(assembly.Permissions);
                    }

                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(assembly.ExtendedProperties, null, options, null, targetFeatures);
                }
            }
            else
            {
                // Clears a flag that an earlier calculation may have set, so dependents are not
                // forced to rebuild by this assembly.
                assembly.MustBeRebuilt = false;

                // detect whether anything is different
                if (!assembly.Equals(targetAssembly,
                                     options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions))
                    )
                {
                    m_ClrAssembliesChanges.ClrAssembliesToAlter.AddIfNotExists(assembly);
                }
                // Permissions and extended properties are reconciled even when the assembly itself
                // needs no alter.
                m_PermissionChangesCalculator.AlterPermissions(assembly, targetAssembly, options);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(assembly.ExtendedProperties,
                                                                              targetAssembly.ExtendedProperties, options,
                                                                              targetAssembly,
                                                                              targetAssembly.Database.GetSupportedFeatures()
                    );
            }
        }

        /// <summary>
        /// Prepares the assembly for drop or rebuild.
        /// </summary>
        /// <param name="targetAssembly">The target assembly.</param>
        /// <param name="differences">The differences.</param>
        /// <param name="sourceDatabase">The source database.</param>
        /// <param name="options">The options.</param>
        /// <param name="rebuild">if set to <c>true</c> [rebuild].</param>
        private void PrepareAssemblyForDropOrRebuild(ClrAssembly targetAssembly, Differences differences,
                                                     Database sourceDatabase, Options options, bool rebuild)
        {
            // Feature checkers for both sides are fetched once and handed to the re-create helpers
            // for procedures and functions.
            IFeatureChecker sourceFeatures = sourceDatabase.GetSupportedFeatures();
            IDatabase targetDatabase = targetAssembly.Database;
            IFeatureChecker targetFeatures = targetDatabase.GetSupportedFeatures();

            ClrAssemblies assembliesToDrop = m_ClrAssembliesChanges.ClrAssembliesToDrop;
            // The target assembly is always queued for drop, even when dependencies are excluded.
            assembliesToDrop.AddIfNotExists(targetAssembly);

            // Without IncludeDependencies the dependents are left untouched and the walk ends
            // here.
            if (!options.AreAnyEnabled(Options.IncludeDependencies))
            {
                return;
            }

            // Each dependent found below is linked to this Difference in the dependencies
            // collector.
            Difference assemblyDifference = differences.GetDifferenceFromObject(targetAssembly);

            // prepare all assemblies that need to be dropped/rebuilt
            foreach (ClrAssembly assembly in targetAssembly.Database.Assemblies)
            {
                // Recurses into every other target assembly that lists this one as a parent, with
                // the same rebuild flag. The drop-set check stops cycles because each assembly is
                // added to that set before its own walk. Example: with C depending on B and B on
                // A, A is added, its walk finds B, and B's walk finds C.
                if (assembly != targetAssembly)
                {
                    if (targetAssembly.Database.ClrAssemblyDependencies.GetParents(assembly.ID).Contains(targetAssembly.ID))
                    {
                        if (!assembliesToDrop.Contains(assembly))
                        {
                            PrepareAssemblyForDropOrRebuild(assembly, differences, sourceDatabase, options, rebuild);
                        }
                    }
                }
            }

            // Dependents are matched to the assembly by comparing this name with their assembly's
            // name under the compare options.
            string assemblyName = targetAssembly.FullyQualifiedName;

            // prepare all DDL triggers that use the assembly
            DdlTriggersAddsAndDrops(targetAssembly, differences, options, rebuild, assemblyName, assemblyDifference);

            // enumerate views and tables to look for triggers that use the assemblies in question
            foreach (View view in targetAssembly.Database.Views)
            {
                PrepareAssemblyCalculateWorkTriggerRebuild(view, targetAssembly, differences, options, rebuild,
                                                           targetFeatures);
            }

            foreach (Table table in targetAssembly.Database.Tables)
            {
                PrepareAssemblyCalculateWorkTriggerRebuild(table, targetAssembly, differences, options, rebuild,
                                                           targetFeatures);
            }

            // prepare all procedures that use the assembly
            foreach (StoredProcedure procedure in targetAssembly.Database.StoredProcedures)
            {
                // A bound CLR procedure is always dropped. On a rebuild the source definition is
                // preferred; if the source has none, the target copy is re-created only when the
                // procedure is not among the selected changes. A selected procedure with no source
                // counterpart is dropped only.
                if (procedure.CLRObject && (procedure.Assembly != null) && Utils.IdenticalStrings(assemblyName, procedure.Assembly.FullyQualifiedName, options))
                {
                    m_StoredProceduresChanges.ProceduresToDrop.AddIfNotExists(procedure);
                    m_DependenciesCollector.AddDependency(differences.GetDifferenceFromObject(procedure), assemblyDifference, false);
                    if (rebuild)
                    {
                        StoredProcedure procedureFromSource = sourceDatabase.StoredProcedures[procedure.FullyQualifiedName];
                        if (procedureFromSource != null)
                        {
                            m_StoredProcedureChangesCalculator.PrepareProcedureForCreate(procedureFromSource, options, sourceFeatures, targetFeatures);
                        }
                        else
                        {
                            // prepare for CLR rebuild
                            Difference difference = differences.GetDifferenceFromObject(procedure);
                            // A null or unselected Difference means the procedure is not being
                            // deployed on its own, so its target definition is rebuilt to keep it.
                            if (difference == null || !difference.Selected)
                            {
                                PrepareProcedureForRebuild(procedure, options, sourceFeatures, targetFeatures);
                            }
                        }
                    }
                }
            }

            // prepare all user defined types that are bound to the assembly
            bool caseSensitive = options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
            // Maps each bound type's name to its Difference, using a comparer that follows
            // CaseSensitiveObjectDefinition. The function scan below uses it to link functions
            // whose parameters, return type or dependent types are these types.
            Dictionary<string, Difference> rebuiltUdts = new Dictionary<string, Difference>(Utils.GetStringComparer(caseSensitive));
            foreach (UserDefinedType udt in targetAssembly.Database.UserDefinedTypes)
            {
                if (udt.CLRObject && (udt.Assembly != null) && Utils.IdenticalStrings(assemblyName, udt.Assembly.FullyQualifiedName, options))
                {
                    // Recorded in both modes, so the type is collected even when it cannot be
                    // rebuilt.
                    m_UserDefinedTypes.AddIfNotExists(udt);
                    m_DependenciesCollector.AddDependency(differences.GetDifferenceFromObject(udt), assemblyDifference, false);
                    if (rebuild)
                    {
                        // On first queueing, the type's extended properties and permissions are
                        // queued as new because the re-created type starts without them.
                        if (!m_UserDefinedTypesToCreate.Contains(udt))
                        {
                            m_UserDefinedTypesToCreate.Add(udt);

                            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(udt.ExtendedProperties, null, options, null, targetFeatures);
                            m_PermissionChangesCalculator.AddAlterPermission(udt.Permissions);
                        }

                        string fullyQualifiedName = udt.FullyQualifiedName;
                        m_TypesToRebuild.AddTypeToRebuild(fullyQualifiedName);
                    }
                    else
                    {
                        // Without a rebuild the type cannot be re-created, so dependent tables
                        // would lose data; only a warning is raised.
                        m_Warnings.Add(new Message("ClrTypeUnbindNotPossible", udt, WarningSeverity.High,
                            "The CLR type {0} needs to be unbound from dependent tables, but this is not possible without data loss. If the tables in question are not selected explicitly the script may fail.", udt.FullyQualifiedName));
                    }
                    string rebuiltTypeKey = udt.FullyQualifiedName;

                    // On a duplicate name the first Difference is kept.
                    if (!rebuiltUdts.ContainsKey(rebuiltTypeKey))
                    {
                        rebuiltUdts.Add(rebuiltTypeKey, differences.GetDifferenceFromObject(udt));
                    }
                }
            }

            // prepare all functions that use the assembly
            foreach (Function function in targetAssembly.Database.Functions)
            {
                Difference functionDifference = differences.GetDifferenceFromObject(function);
                Functions functionsToDrop = m_FunctionsChanges.FunctionsToDrop;
                bool functionDependsOnAssembly = function.CLRObject && (function.Assembly != null)
                    && Utils.IdenticalStrings(assemblyName, function.Assembly.FullyQualifiedName, options);
                // First case: the function is itself bound to the assembly by name.
                if (functionDependsOnAssembly)
                {
                    m_DependenciesCollector.AddDependency(functionDifference, assemblyDifference, false);

                    // Functions already in the drop set are skipped so their rebuild work is not
                    // queued twice.
                    if (!functionsToDrop.Contains(function))
                    {
                        bool doNothingDuringCompactPatchOperation = false;
                        // For a script-folder target, a function present on both sides of its
                        // Difference is kept out of the drop set, though the rebuild steps below
                        // still run.
                        if (targetAssembly.Database.DatabaseSource == DatabaseSource.ScriptFolder)
                        {
                            if (functionDifference.ObjectIn1 != null && functionDifference.ObjectIn2 != null)
                            {
                                doNothingDuringCompactPatchOperation = true;
                            }
                        }

                        if (!doNothingDuringCompactPatchOperation)
                        {
                            functionsToDrop.Add(function);
                        }

                        // On a rebuild the source definition is preferred; otherwise the target
                        // copy is rebuilt when the function is not selected, and its permissions
                        // are recorded for restoring afterwards.
                        if (rebuild)
                        {
                            Function functionFromSource = sourceDatabase.Functions[function.FullyQualifiedName];
                            if (functionFromSource != null)
                            {
                                m_FunctionChangesCalculator.PrepareFunctionForCreate(functionFromSource, sourceDatabase, options, sourceFeatures, targetFeatures);
                            }
                            else
                            {
                                if (functionDifference == null || !functionDifference.Selected)
                                {
                                    PrepareFunctionForRebuild(function, options, sourceFeatures, targetFeatures);
                                }
                            }
                            m_PermissionChangesCalculator.AddPermissionToRestore(function.Permissions);
                        }
                    }

                }
                //the function isn't a direct child of the assembly but check it's params and return param.
                foreach (Parameter p in function.Parameters)
                {
                    if (p.SqlType == SqlType.ClrType)
                    {
                        string fullyQualifiedRebuiltTypeName = p.FullyQualifiedTypeName;
                        Difference rebuiltUdt;
                        if (rebuiltUdts.TryGetValue(fullyQualifiedRebuiltTypeName, out rebuiltUdt))
                        {
                            m_DependenciesCollector.AddDependency(functionDifference, rebuiltUdt, false);
                            if (!functionsToDrop.Contains(function))
                            {
                                functionsToDrop.Add(function);
                                if (rebuild)
                                {
                                    Function functionFromSource = sourceDatabase.Functions[function.FullyQualifiedName];
                                    if (functionFromSource != null)
                                    {
                                        m_FunctionChangesCalculator.PrepareFunctionForCreate(functionFromSource, sourceDatabase, options, sourceFeatures, targetFeatures);
                                    }
                                    else
                                    {
                                        // This fallback rebuilds the target copy without
                                        // consulting the function's Difference selection.
                                        PrepareFunctionForRebuild(function, options, sourceFeatures, targetFeatures);
                                    }
                                }
                            }
                        }
                    }
                }

                // Third case: the return parameter's CLR type is one of the rebuilt types; on a
                // rebuild the target function object itself is handed to PrepareFunctionForCreate.
                if ((function.ReturnParameter != null) && (function.ReturnParameter.SqlType == SqlType.ClrType))
                {
                    string fullyQualifiedRebuiltTypeName = function.ReturnParameter.FullyQualifiedTypeName;
                    Difference rebuiltUdt;
                    if (rebuiltUdts.TryGetValue(fullyQualifiedRebuiltTypeName, out rebuiltUdt))
                    {
                        m_DependenciesCollector.AddDependency(functionDifference, rebuiltUdt, false);
                        if (!functionsToDrop.Contains(function))
                        {
                            functionsToDrop.Add(function);
                            if (rebuild)
                            {
                                m_FunctionChangesCalculator.PrepareFunctionForCreate(function, sourceDatabase, options, sourceFeatures, targetFeatures);
                            }
                        }
                    }
                }
                // Fourth case: types the function depends on; here the arguments to AddDependency
                // are reversed, linking the type's Difference to the function's.
                foreach (UserDefinedType udt in function.DependentUDTs)
                {
                    if (udt.SqlType == SqlType.ClrType)
                    {
                        string fullyQualifiedRebuiltTypeName = udt.FullyQualifiedName;
                        Difference rebuiltUdt;
                        if (rebuiltUdts.TryGetValue(fullyQualifiedRebuiltTypeName, out rebuiltUdt))
                        {
                            m_DependenciesCollector.AddDependency(rebuiltUdt, functionDifference, false);
                            if (!functionsToDrop.Contains(function))
                            {
                                functionsToDrop.Add(function);
                                if (rebuild)
                                {
                                    m_FunctionChangesCalculator.PrepareFunctionForCreate(function, sourceDatabase, options, sourceFeatures, targetFeatures);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the per-trigger check for each DDL trigger in the target database.
        /// </summary>
        private void DdlTriggersAddsAndDrops(ClrAssembly targetAssembly, Differences differences, Options options, bool rebuild, string assemblyName, Difference assemblyDifference)
        {
            // prepare all DDL triggers that use the assembly
            foreach (DdlTrigger ddlTrigger in targetAssembly.Database.DdlTriggers)
            {
                DdlTriggerAddOrDrop(differences, options, rebuild, assemblyName, assemblyDifference, ddlTrigger);
            }
        }

        private void DdlTriggerAddOrDrop(Differences differences, Options options, bool rebuild,
                                         string assemblyName, Difference assemblyDifference, DdlTrigger ddlTrigger)
        {
            // Only CLR DDL triggers whose assembly name matches are affected; every other trigger
            // is left alone.
            if (!ddlTrigger.CLRObject || ddlTrigger.Assembly == null
                || !Utils.IdenticalStrings(assemblyName, ddlTrigger.Assembly.FullyQualifiedName, options))
            {
                return;
            }

            // The drop, the dependency on the assembly and the optional re-create are all recorded
            // by the DDL trigger calculator.
            m_DdlTriggersChangeCalculator.CreateTargetDdlTrigger(ddlTrigger,
                                                                 differences,
                                                                 assemblyDifference,
                                                                 rebuild);
        }

        /// <summary>
        /// Prepares for repair if a Clr assembly being modified require that DML Triggers be dropped or re-created.
        /// </summary>
        /// <param name="vtsc">The source view/table.</param>
        /// <param name="assembly">The source assembly.</param>
        /// <param name="differences">The differences.</param>
        /// <param name="options">The options.</param>
        /// <param name="rebuild">if set to <c>true</c> the CLR assembly is being repaired.</param>
        /// <param name="targetFeatures">Features supported by the target database</param>
        private void PrepareAssemblyCalculateWorkTriggerRebuild(ViewTableSuperClass vtsc, ClrAssembly assembly, Differences differences, Options options, bool rebuild, IFeatureChecker targetFeatures)
        {
            // Checks the triggers of one view or table. The dependency recorded links the parent
            // view or table's Difference, not the trigger's, to the assembly.
            foreach (Trigger trigger in vtsc.Triggers)
            {
                if (trigger.CLRObject && (trigger.Assembly != null) &&
                    Utils.IdenticalStrings(assembly.FullyQualifiedName, trigger.Assembly.FullyQualifiedName, options))
                {
                    m_DependenciesCollector.AddDependency(differences.GetDifferenceFromObject(vtsc),
                                                          differences.GetDifferenceFromObject(assembly), false);
                    // Every matching trigger is dropped; re-creation happens only on a rebuild.
                    m_DMLTriggersChanges.TriggersToDrop.AddIfNotExists(trigger);

                    if (rebuild)
                    {
                        //
                        // Determine where we should access properties
                        // from : target or source database depending on what gets modified
                        // 
                        Trigger triggerToCreate;
                        Difference difference = differences.GetDifferenceFromObject(vtsc);
                        Triggers triggersToCreate = m_DMLTriggersChanges.TriggersToCreate;
                        // If the parent view or table is selected, the trigger is re-created from
                        // its paired object on the other side, looked up by the trigger's name; a
                        // missing counterpart or trigger means nothing is re-created. Otherwise
                        // the target trigger is re-created as it stands.
                        if (difference.Selected)
                        {
                            //
                            // Get the source and target triggers
                            //
                            ViewTableSuperClass targetVTSC = (ViewTableSuperClass)difference.GetPairedDbObject(vtsc);
                            if (targetVTSC != null)
                            {
                                triggerToCreate = targetVTSC.Triggers[trigger.FullyQualifiedName];
                                if (triggerToCreate != null)
                                {
                                    triggersToCreate.AddIfNotExists(triggerToCreate);

                                    // Trigger extended properties are stored on the parent with
                                    // Level2Type TRIGGER, so those whose Level2Name equals the
                                    // trigger name are copied out, keeping the parent collection's
                                    // case sensitivity. Example: a property at level 2 named trg1
                                    // is kept only for trigger trg1.
                                    ExtendedProperties triggerProperties = new ExtendedProperties(targetVTSC.ExtendedProperties.CaseSensitive);
                                    foreach (ExtendedProperty item in targetVTSC.ExtendedProperties)
                                    {
                                        if (item.Level2Type == "TRIGGER"
                                            && item.Level2Name == triggerToCreate.Name)
                                        {
                                            triggerProperties.Add(item);
                                        }
                                    }
                                    // Comparing against null queues the collected properties as
                                    // new for the re-created trigger.
                                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(triggerProperties, null, options, null, targetFeatures);
                                }
                            }
                        }
                        else
                        {
                            triggerToCreate = trigger;
                            triggersToCreate.AddIfNotExists(triggerToCreate);

                            ExtendedProperties triggerProperties = new ExtendedProperties(vtsc.ExtendedProperties.CaseSensitive);
                            foreach (ExtendedProperty item in vtsc.ExtendedProperties)
                            {
                                if (item.Level2Type == "TRIGGER"
                                    && item.Level2Name == triggerToCreate.Name)
                                {
                                    triggerProperties.Add(item);
                                }
                            }
                            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(triggerProperties, null, options, null, targetFeatures);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prepares for repair if a Clr assembly being modified require that functions be dropped or re-created.
        /// </summary>
        /// <param name="function">The source function.</param>
        /// <param name="options">The options.</param>
        private void PrepareFunctionForRebuild(Function function, Options options, IFeatureChecker sourceFeatures, IFeatureChecker targetFeatures)
        {
            // The guard makes repeat calls for the same function a no-op.
            Functions functionsToRebuild = m_FunctionsChanges.FunctionsToRebuild;
            if (functionsToRebuild.Contains(function))
            {
                return;
            }

            functionsToRebuild.Add(function);
            // Pending alter permissions whose parent is this function are removed before its full
            // permission set is re-added for the re-created function.
            m_PermissionChangesCalculator.RemoveAlterPermissionIfParentIs(function);
            if (function.Permissions.Any())
            {
                m_PermissionChangesCalculator.AddAlterPermission(function.Permissions);
            }
            // Existing property alters for the function are converted before its properties are
            // queued again against null; authorization is compared against null in the same way.
            m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(function, options);
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(function.ExtendedProperties, null, options, null, targetFeatures);
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(function, null, options);
        }

        /// <summary>
        /// Prepares for repair if a Clr assembly being modified require that stored procedures be dropped or re-created.
        /// </summary>
        /// <param name="procedure">The source procedure.</param>
        /// <param name="options">The options.</param>
        private void PrepareProcedureForRebuild(StoredProcedure procedure, Options options, IFeatureChecker sourceFeatures, IFeatureChecker targetFeatures)
        {
            // Mirrors PrepareFunctionForRebuild for procedures: idempotent through the guard, then
            // permissions, extended properties and authorization are requeued for the re-created
            // procedure.
            StoredProcedures proceduresToRebuild = m_StoredProceduresChanges.ProceduresToRebuild;
            if (proceduresToRebuild.Contains(procedure))
            {
                return;
            }

            proceduresToRebuild.AddIfNotExists(procedure);
            
            m_PermissionChangesCalculator.RemoveAlterPermissionIfParentIs(procedure);
            if(procedure.Permissions.Any())
            {
                m_PermissionChangesCalculator.AddAlterPermission(procedure.Permissions);
            }
            m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(procedure, options);
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(procedure.ExtendedProperties, null, options, null, targetFeatures);
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(procedure, null, options);
        }
    }
}
