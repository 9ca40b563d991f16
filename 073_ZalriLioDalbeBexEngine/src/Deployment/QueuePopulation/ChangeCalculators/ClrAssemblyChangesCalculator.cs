/*
 * Turns a CLR assembly difference between the source and target databases into queued create,
 * drop, alter or rebuild work, and carries drops and rebuilds on to every CLR object built from
 * the assembly. CalculateWork picks the path. A drop queues the assembly and, when
 * IncludeDependencies is on, recursively drops assemblies whose dependency-graph parents include
 * it. It then handles DDL triggers, DML triggers, stored procedures, UDTs and functions bound to
 * it, in that order. The rebuild flag makes each of these passes also queue a re-create, taken
 * from the matching object in the other database or else from the unselected target object. The
 * shared ClrAssembliesChanges lists act as the visited set, so repeated or cyclic visits do
 * nothing.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZalriLio.DalbeBex.Engine.Deployment.Changes;
    using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders;
    using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

    internal class ClrAssemblyChangesCalculator : IChangesCalculator
    {
        /// <summary>
        /// Shared output of this calculator: the create, drop and alter lists plus the
        /// source-to-target pairing map. QueueObjectForDrop and QueueObjectForCreate also use its
        /// lists to detect earlier visits.
        /// </summary>
        private readonly ClrAssembliesChanges m_ClrAssembliesChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly TriggerChangesCalculator m_DmlTriggerChangesCalculator;
        private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;
        private readonly FunctionChangesCalculator m_FunctionChangesCalculator;
        private readonly UserDefinedTypeChangesCalculator m_UserDefinedTypeChangesCalculator;
        private readonly DdlTriggerChangesCalculator m_DdlTriggersChangeCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly TypeRebuilderCollector m_TypesToRebuild;
        /// <summary>
        /// Tells whether an object is part of the user's selection. An unselected dependent with no
        /// counterpart is re-created from its own target definition; a selected one is not.
        /// </summary>
        private readonly Func<IDatabaseObject, bool> m_ObjectIsSelected;
        /// <summary>
        /// Maps an object to its counterpart in the other database; the code treats a null or
        /// wrong-typed result as "no counterpart".
        /// </summary>
        private readonly Func<IDatabaseObject, IDatabaseObject> m_GetObjectFromOtherDB;
        private readonly Options m_Options;
        /// <summary>
        /// When true, MustRebuild always answers false, and a function with a counterpart is not
        /// queued for drop.
        /// </summary>
        private readonly bool m_GeneratingScriptActions;


        public ClrAssemblyChangesCalculator(ClrAssembliesChanges assembliesChanges, PermissionChangesCalculator permissionChangesCalculator,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, TriggerChangesCalculator dmlTriggerChangesCalculator,
            StoredProcedureChangesCalculator storedProcedureChangesCalculator, FunctionChangesCalculator functionChangesCalculator,
            UserDefinedTypeChangesCalculator userDefinedTypeChangesCalculator, DdlTriggerChangesCalculator ddlTriggersChangeCalculator,
            DependenciesCollector dependenciesCollector, TypeRebuilderCollector typesToRebuild, Func<IDatabaseObject, bool> objectIsSelected,
            Func<IDatabaseObject, IDatabaseObject> getObjectFromOtherDB, Options options, bool generatingScriptActions)
        {
            m_ClrAssembliesChanges = assembliesChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_DmlTriggerChangesCalculator = dmlTriggerChangesCalculator;
            m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
            m_FunctionChangesCalculator = functionChangesCalculator;
            m_UserDefinedTypeChangesCalculator = userDefinedTypeChangesCalculator;
            m_DdlTriggersChangeCalculator = ddlTriggersChangeCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_TypesToRebuild = typesToRebuild;
            m_ObjectIsSelected = objectIsSelected;
            m_GetObjectFromOtherDB = getObjectFromOtherDB;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        /// <summary>
        /// Source only leads to create, target only to a plain drop (no rebuild), and both present
        /// to either a rebuild or an alter. The caller's mustRebuild only forces a rebuild within
        /// the limits MustRebuild applies.
        /// </summary>
        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool mustRebuild = false)
        {
            ClrAssembly sourceAssembly = sourceObject as ClrAssembly;
            ClrAssembly targetAssembly = targetObject as ClrAssembly;

            if (sourceAssembly == null && targetAssembly == null) throw new ArgumentException("Calculate Work: both compared items are null.");
            if (sourceAssembly == null)
            {
                QueueObjectForDrop(targetAssembly, false);
                return;
            }

            if (targetAssembly == null)
            {
                QueueObjectForCreate(sourceAssembly);
                return;
            }

            // Recorded before choosing between rebuild and alter, so the pairing exists on both
            // paths.
            m_ClrAssembliesChanges.AssemblyTargets[sourceAssembly] = targetAssembly;

            if (MustRebuild(sourceAssembly, targetAssembly, mustRebuild))
            {
                // Child assemblies read this flag through their parent lookup in MustRebuild. A
                // child therefore only inherits the rebuild if its parent was calculated first.
                sourceAssembly.MustBeRebuilt = true;
                QueueObjectForDrop(targetAssembly, true);
                QueueObjectForCreate(sourceAssembly, targetAssembly);
                return;
            }
            // Cleared explicitly so a true value from an earlier pass cannot force children to
            // rebuild.
            sourceAssembly.MustBeRebuilt = false;
            QueueObjectForAlter(sourceAssembly, targetAssembly);
        }

        /// <summary>
        /// A parent already marked MustBeRebuilt forces a rebuild. The rebuild still only happens
        /// when the assembly's MvID differs or it is already queued for drop, and never while generating script actions. Without a
        /// forced rebuild, UseClrUdtToStringForClrMigration must be enabled.
        /// </summary>
        private bool MustRebuild(ClrAssembly sourceAssembly, ClrAssembly targetAssembly, bool mustRebuild)
        {
            // Any parent flagged MustBeRebuilt turns on the forced rebuild; the assembly's own ID
            // is skipped when it appears among its parents.
            var parentIds = sourceAssembly.Database.ClrAssemblyDependenciesGraph.GetParents(sourceAssembly.ID);
            foreach (var parentId in parentIds)
            {
                if (parentId != sourceAssembly.ID)
                {
                    var assembly = sourceAssembly.Database.Assemblies[parentId];
                    if (assembly != null && assembly.MustBeRebuilt)
                        mustRebuild = true;
                }
            }
            if (m_GeneratingScriptActions) return false;
            // Equal MvIDs mean the same build, so the rebuild only happens when a cascade already
            // queued this target for drop. For example, rebuilding parent A recursively queues
            // child B for drop; when B is compared later with an unchanged MvID, Contains is true
            // and B is re-created too.
            if (sourceAssembly.MvID == targetAssembly.MvID) return m_ClrAssembliesChanges.ClrAssembliesToDrop.Contains(targetAssembly);
            return m_Options.AreAnyEnabled(Options.UseClrUdtToStringForClrMigration) || mustRebuild;
        }

        private void QueueObjectForDrop(ClrAssembly targetAssembly, bool rebuild)
        {
            // The check comes before the add and before any recursion. It makes repeat calls
            // harmless and ends recursion when assemblies name each other as parents.
            if (m_ClrAssembliesChanges.ClrAssembliesToDrop.Contains(targetAssembly))
                return;

            m_ClrAssembliesChanges.ClrAssembliesToDrop.AddIfNotExists(targetAssembly);

            // Without IncludeDependencies only the assembly itself is queued; none of its
            // dependent assemblies or CLR objects are touched.
            if (!m_Options.AreAnyEnabled(Options.IncludeDependencies)) return;

            foreach (ClrAssembly dependentAssembly in targetAssembly.Database.Assemblies)
            {
                // A dependent is any other assembly whose graph parents contain this one. It is
                // dropped with the same rebuild flag, so a rebuild cascades down the whole chain.
                if (!ReferenceEquals(dependentAssembly, targetAssembly) &&
                    targetAssembly.Database.ClrAssemblyDependenciesGraph.GetParents(dependentAssembly.ID).Contains(targetAssembly.ID))
                    QueueObjectForDrop(dependentAssembly, rebuild);
            }
            DropOrRebuildDdlTriggers(targetAssembly, rebuild);
            DropOrRebuildDmlTriggers(targetAssembly, rebuild);
            DropOrRebuildStoredProcedures(targetAssembly, rebuild);
            // The UDT pass must run before the function pass, because the dictionary it returns
            // tells the function pass which CLR types are going away.
            var udtsToRebuild = DropOrRebuildUdts(targetAssembly, rebuild);
            DropOrRebuildFunctions(targetAssembly, rebuild, udtsToRebuild);
        }

        /// <summary>
        /// targetAssembly is only passed on the rebuild path; a plain create sends null to the
        /// extended-property processing.
        /// </summary>
        private void QueueObjectForCreate(ClrAssembly sourceAssembly, ClrAssembly targetAssembly = null)
        {
            // Skips an assembly already queued, so permissions and extended properties are not
            // queued twice.
            if (m_ClrAssembliesChanges.ClrAssembliesToCreate.Contains(sourceAssembly))
                return;

            m_ClrAssembliesChanges.ClrAssembliesToCreate.Add(sourceAssembly);

            if (sourceAssembly.Permissions.Any())
                m_PermissionChangesCalculator.AddAlterPermission(sourceAssembly.Permissions);
            // A null target list makes every source extended property count as new.
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceAssembly.ExtendedProperties, null, targetAssembly);
        }

        private void QueueObjectForAlter(ClrAssembly sourceAssembly, ClrAssembly targetAssembly)
        {
            // Extended properties and permissions are left out of this comparison because the two
            // calls below handle them. Those calls run whether or not the assembly itself is
            // queued for alter.
            if (
                !sourceAssembly.Equals(targetAssembly,
                    m_Options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions)))
            {
                m_ClrAssembliesChanges.ClrAssembliesToAlter.AddIfNotExists(sourceAssembly);
            }
            m_PermissionChangesCalculator.ProcessPermissions(sourceAssembly, targetAssembly, m_Options);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceAssembly.ExtendedProperties, targetAssembly.ExtendedProperties, targetAssembly);
        }

        /// <summary>
        /// A function is handled when it is a CLR function of this assembly, or when its
        /// parameters, return value or dependent UDTs use a CLR UDT from udtsToRebuild. One
        /// function can be passed to DropOrRebuildFunction once for each such match.
        /// </summary>
        private void DropOrRebuildFunctions(ClrAssembly targetAssembly, bool rebuild, Dictionary<string, UserDefinedType> udtsToRebuild)
        {
            foreach (Function targetFunction in targetAssembly.Database.Functions)
            {
                // Assembly names are compared with the option-dependent string comparison, so case
                // sensitivity follows the options.
                if (targetFunction.CLRObject && targetFunction.Assembly != null && Utils.IdenticalStrings(targetAssembly.FullyQualifiedName, targetFunction.Assembly.FullyQualifiedName, m_Options))
                    DropOrRebuildFunction(targetAssembly, rebuild, targetFunction);

                foreach (Parameter parameter in targetFunction.Parameters)
                {
                    UserDefinedType udt;
                    // Only CLR-typed parameters are looked up, by their fully qualified type name,
                    // in the UDTs dropped from this assembly.
                    if (parameter.SqlType == SqlType.ClrType && udtsToRebuild.TryGetValue(parameter.FullyQualifiedTypeName, out udt))
                        DropOrRebuildFunction(udt, rebuild, targetFunction);
                }

                if (targetFunction.ReturnParameter != null && targetFunction.ReturnParameter.SqlType == SqlType.ClrType)
                {
                    UserDefinedType udt;
                    if (udtsToRebuild.TryGetValue(targetFunction.ReturnParameter.FullyQualifiedTypeName, out udt))
                        DropOrRebuildFunction(udt, rebuild, targetFunction);
                }

                foreach (UserDefinedType replacementUdt in targetFunction.DependentUDTs)
                {
                    UserDefinedType udt;
                    if (replacementUdt.SqlType == SqlType.ClrType &&
                        udtsToRebuild.TryGetValue(replacementUdt.FullyQualifiedName, out udt))
                        DropOrRebuildFunction(udt, rebuild, targetFunction);
                }
            }
        }

        /// <summary>
        /// The drop is queued unless script actions are being generated and a counterpart exists.
        /// On rebuild, the counterpart is created if there is one, or an unselected target function
        /// is re-created; a selected function without a counterpart stays dropped. In each rebuild
        /// case its permissions are queued for restore.
        /// </summary>
        private void DropOrRebuildFunction(IDatabaseObject dependedOnBy, bool rebuild, Function targetFunction)
        {
            m_DependenciesCollector.AddDependencyForUi(targetFunction, dependedOnBy);
            var function = m_GetObjectFromOtherDB(targetFunction) as Function;
            if (!m_GeneratingScriptActions || function == null)
                m_FunctionChangesCalculator.QueueObjectForDrop(targetFunction);
            if (!rebuild) return;

            if (function != null)
                m_FunctionChangesCalculator.QueueObjectForCreate(function);
            else if (!m_ObjectIsSelected(targetFunction))
                m_FunctionChangesCalculator.QueueObjectForNonSelectedRebuild(targetFunction);
            
            m_PermissionChangesCalculator.AddPermissionToRestore(targetFunction.Permissions);
        }

        /// <summary>
        /// Returns the CLR UDTs of this assembly keyed by fully qualified name, for use by
        /// DropOrRebuildFunctions.
        /// </summary>
        private Dictionary<string, UserDefinedType> DropOrRebuildUdts(ClrAssembly targetAssembly, bool rebuild)
        {
            var caseSensitive = m_Options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
            // The key comparer follows CaseSensitiveObjectDefinition, so function parameter type
            // names match UDT names under the same case rules.
            var udtsToRebuild = new Dictionary<string, UserDefinedType>(Utils.GetStringComparer(caseSensitive));
            foreach (UserDefinedType targetUserDefinedType in targetAssembly.Database.UserDefinedTypes)
            {
                if (targetUserDefinedType.CLRObject && targetUserDefinedType.Assembly != null && Utils.IdenticalStrings(targetAssembly.FullyQualifiedName, targetUserDefinedType.Assembly.FullyQualifiedName, m_Options))
                {
                    // The counterpart is only looked up when rebuilding; it is passed along with
                    // the drop either way, and is null for a plain drop.
                    var matchingUDT = rebuild ? m_GetObjectFromOtherDB(targetUserDefinedType) as UserDefinedType : null;
                    m_UserDefinedTypeChangesCalculator.QueueObjectForDrop(targetUserDefinedType, matchingUDT);
                    m_DependenciesCollector.AddDependencyForUi(targetUserDefinedType, targetAssembly);
                    if (rebuild)
                    {
                        // The counterpart UDT is preferred. An unselected target UDT without a
                        // counterpart is re-created as is; a selected one without a counterpart is
                        // only dropped.
                        if (matchingUDT != null)
                            m_UserDefinedTypeChangesCalculator.QueueObjectForCreate(matchingUDT);
                        else if (!m_ObjectIsSelected(targetUserDefinedType))
                            m_UserDefinedTypeChangesCalculator.QueueObjectForCreate(targetUserDefinedType);
                        // Every rebuilt UDT name is registered for type rebuilding, whichever
                        // branch above ran.
                        m_TypesToRebuild.AddTypeToRebuild(targetUserDefinedType.FullyQualifiedName);
                    }
                    // Guards against two UDTs mapping to one key, for example names that differ
                    // only by case under a case-insensitive comparer; the first one wins.
                    if (!udtsToRebuild.ContainsKey(targetUserDefinedType.FullyQualifiedName))
                        udtsToRebuild.Add(targetUserDefinedType.FullyQualifiedName, targetUserDefinedType);
                }
            }
            return udtsToRebuild;
        }

        private void DropOrRebuildStoredProcedures(ClrAssembly targetAssembly, bool rebuild)
        {
            foreach (StoredProcedure targetStoredProcedure in targetAssembly.Database.StoredProcedures)
            {
                if (targetStoredProcedure.CLRObject && targetStoredProcedure.Assembly != null && Utils.IdenticalStrings(targetAssembly.FullyQualifiedName, targetStoredProcedure.Assembly.FullyQualifiedName, m_Options))
                {
                    m_StoredProcedureChangesCalculator.QueueObjectForDrop(targetStoredProcedure);

                    m_DependenciesCollector.AddDependencyForUi(targetStoredProcedure, targetAssembly);
                    // A plain drop stops here; only a rebuild looks for something to re-create.
                    if (!rebuild) continue;
                    var sourceStoredProcedure = m_GetObjectFromOtherDB(targetStoredProcedure) as StoredProcedure;
                    if (sourceStoredProcedure != null)
                        m_StoredProcedureChangesCalculator.QueueObjectForCreate(sourceStoredProcedure);
                    else if (!m_ObjectIsSelected(targetStoredProcedure))
                        m_StoredProcedureChangesCalculator.QueueObjectForNonSelectedRebuild(targetStoredProcedure);
                }
            }
        }

        private void DropOrRebuildDdlTriggers(ClrAssembly targetAssembly, bool rebuild)
        {
            foreach (DdlTrigger targetDdlTriggers in targetAssembly.Database.DdlTriggers)
            {
                if (targetDdlTriggers.CLRObject && targetDdlTriggers.Assembly != null && Utils.IdenticalStrings(targetAssembly.FullyQualifiedName, targetDdlTriggers.Assembly.FullyQualifiedName, m_Options))
                {
                    m_DependenciesCollector.AddDependencyForUi(targetDdlTriggers, targetAssembly);
                    // Without rebuild the trigger is only dropped. With rebuild and a counterpart,
                    // only the create is queued here. An unselected trigger without a counterpart
                    // is dropped and re-created from its target definition, and a selected one
                    // without a counterpart gets nothing queued.
                    if (!rebuild)
                        m_DdlTriggersChangeCalculator.QueueObjectForDrop(targetDdlTriggers);
                    else
                    {
                        var sourceDdlTriggers = m_GetObjectFromOtherDB(targetDdlTriggers) as DdlTrigger;
                        if (sourceDdlTriggers != null)
                            m_DdlTriggersChangeCalculator.QueueObjectForCreate(sourceDdlTriggers);
                        else if (!m_ObjectIsSelected(targetDdlTriggers))
                        {
                            m_DdlTriggersChangeCalculator.QueueObjectForDrop(targetDdlTriggers);
                            m_DdlTriggersChangeCalculator.QueueObjectForCreate(targetDdlTriggers);
                        }
                    }
                }
            }
        }

        private void DropOrRebuildDmlTriggers(ClrAssembly targetAssembly, bool rebuild)
        {
            // Tables and views are walked together through their shared base type, so their
            // triggers go through one loop.
            foreach (var dependentObject in targetAssembly.Database.Tables.Union<ViewTableSuperClass>(targetAssembly.Database.Views.Cast<ViewTableSuperClass>()))
            {
                foreach (Trigger targetTrigger in dependentObject.Triggers)
                {
                    if (targetTrigger.CLRObject && targetTrigger.Assembly != null && Utils.IdenticalStrings(targetAssembly.FullyQualifiedName, targetTrigger.Assembly.FullyQualifiedName, m_Options))
                    {
                        // The UI dependency is recorded on the owning table or view, not on the
                        // trigger.
                        m_DependenciesCollector.AddDependencyForUi(dependentObject, targetAssembly);
                        m_DmlTriggerChangesCalculator.QueueObjectForDrop(targetTrigger);
                        if (!rebuild) continue;
                        // For a selected table or view, the trigger is re-created from the
                        // same-named trigger on its counterpart, and only if both exist. For an
                        // unselected one, the target trigger itself is re-created.
                        if (m_ObjectIsSelected(dependentObject))
                        {
                            ViewTableSuperClass targetObject = m_GetObjectFromOtherDB(dependentObject) as ViewTableSuperClass;
                            if (targetObject != null)
                            {
                                Trigger trigger = targetObject.Triggers[targetTrigger.FullyQualifiedName];
                                if (trigger != null)
                                    m_DmlTriggerChangesCalculator.QueueObjectForCreate(trigger);
                            }
                        }
                        else
                        {
                            m_DmlTriggerChangesCalculator.QueueObjectForCreate(targetTrigger);
                        }
                    }
                }
            }
        }
    }
}
