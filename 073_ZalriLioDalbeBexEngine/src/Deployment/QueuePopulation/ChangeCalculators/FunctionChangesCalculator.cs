/*
 * Decides, for each compared pair of functions, whether the deployment drops, creates, alters or
 * rebuilds the function, and records that choice in the shared FunctionsChanges lists.
 * CalculateWork picks the path. The QueueObjectFor methods add the function to the matching list
 * and pass its permissions, extended properties and authorization to the sub-object calculators,
 * while GenerateWarnings adds encryption, natively-compiled and data type messages to the shared
 * message list. When a target function is dropped or altered, each table that uses it is scanned,
 * so dependent computed fields, defaults, check constraints and whole tables are queued for
 * stripping, drop, recreation or rebuild. Contains checks and AddIfNotExists keep each function to
 * one entry per list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using WarningSeverity = ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class FunctionChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly FunctionsChanges m_FunctionsChanges;
        private readonly DRIDefaultsChanges m_DriDefaultsChanges;
        /// <summary>
        /// Shared list filled by PrepareTablesForFunctionDropOrAlter with every computed field
        /// whose expression names a function that is being dropped or altered.
        /// </summary>
        private readonly TableFields m_FieldsToStripFunctionsAndComputedUdTsFrom;

        private readonly DatatypeMigrationWarningsCalculator m_DatatypeMigrationWarningsCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly CheckConstraintChangesCalculator m_CheckConstraintChangesCalculator;
        private readonly SchemaBindingsToUnbindCalculator m_SchemaBindingsToUnbindCalculator;
        private readonly TableChangesCalculator m_TableChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;

        /// <summary>
        /// Tells whether the user selected an object; a parent table that is not selected is only
        /// scanned for dependants when the IncludeDependencies option is on.
        /// </summary>
        private readonly Func<IDatabaseObject, bool> m_ObjectIsSelected;
        /// <summary>
        /// Maps an object to its counterpart in the other database; callers cast the result to
        /// Table and treat a null result as having no counterpart.
        /// </summary>
        private readonly Func<IDatabaseObject, IDatabaseObject> m_GetObjectFromOtherDb;

        private readonly Tables m_SourceTables;
        /// <summary>
        /// Source-side dependency graph; CheckForDependentDefaultsToDropAndRecreate asks it for the
        /// parents of a function by ID.
        /// </summary>
        private readonly Model.Dependencies.DependenciesGraph m_SourceDependenciesGraph;

        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;
        /// <summary>
        /// True while script actions are generated. In that mode the drop-and-create branch is
        /// skipped, the refactor flag is cleared, the type-change message and natively-compiled
        /// trigger are not applied, and table preparation after alter or rebuild is not done.
        /// </summary>
        private readonly bool m_GeneratingScriptActions;

        public FunctionChangesCalculator(
            Messages warnings, FunctionsChanges functionsChanges, DRIDefaultsChanges driDefaultsChanges,
            TableFields fieldsToStripFunctionsAndComputedUdTsFrom, DatatypeMigrationWarningsCalculator datatypeMigrationWarningsCalculator,
            PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, CheckConstraintChangesCalculator checkConstraintChangesCalculator,
            SchemaBindingsToUnbindCalculator schemaBindingsToUnbindCalculator, TableChangesCalculator tableChangesCalculator,
            DependenciesCollector dependenciesCollector, Func<IDatabaseObject, bool> objectIsSelected, Func<IDatabaseObject, IDatabaseObject> getObjectFromOtherDb,
            Model.Dependencies.DependenciesGraph sourceDependenciesGraph, Tables sourceTables,
            Options options, IFeatureChecker targetFeatures, bool generatingScriptActions)
        {
            m_Warnings = warnings;
            m_FunctionsChanges = functionsChanges;
            m_DriDefaultsChanges = driDefaultsChanges;
            m_FieldsToStripFunctionsAndComputedUdTsFrom = fieldsToStripFunctionsAndComputedUdTsFrom;
            m_DatatypeMigrationWarningsCalculator = datatypeMigrationWarningsCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_CheckConstraintChangesCalculator = checkConstraintChangesCalculator;
            m_SchemaBindingsToUnbindCalculator = schemaBindingsToUnbindCalculator;
            m_TableChangesCalculator = tableChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_ObjectIsSelected = objectIsSelected;
            m_GetObjectFromOtherDb = getObjectFromOtherDb;
            m_SourceDependenciesGraph = sourceDependenciesGraph;
            m_SourceTables = sourceTables;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        /// <summary>
        /// Handles one compared pair, where either object may be null but not both. A true
        /// functionRebuildDueToRefactor makes CanAlterFunction return false, so the pair is
        /// rebuilt, except while generating script actions, where the flag is cleared first.
        /// </summary>
        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool functionRebuildDueToRefactor = false)
        {
            var sourceFunction = sourceObject as Function;
            var targetFunction = targetObject as Function;

            if (sourceFunction == null && targetFunction == null)
                throw new ArgumentException("Calculate Work: both compared items are null.");

            // With the drop-and-create option on and a source present, the function is queued for
            // both create and drop and the alter decision below is never reached; this branch is
            // not taken while script actions are generated.
            if (m_Options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter) && sourceFunction != null && !m_GeneratingScriptActions)
            {
                //queue for create to run in create queue
                QueueObjectForCreate(sourceFunction);

                //queue for drop in drop & create queue. do not execute now. - don't add warnings
                if (targetFunction == null)
                    m_FunctionsChanges.FunctionsToDrop.AddIfNotExists(sourceFunction);
                else
                    QueueObjectForDrop(targetFunction);

                //Add dependent defaults to drop in drop & create queue, and to recreate
                CheckForDependentDefaultsToDropAndRecreate(sourceFunction, true);

                // Returning here also skips the schema binding removal below.
                return;
            }

            // Present only in the source, so it is created with no target to compare sub-objects
            // against.
            if (targetFunction == null)
            {
                QueueObjectForCreate(sourceFunction);
                return;
            }

            // Present only in the target; no source is passed on, so only target-side encryption
            // warnings can be raised for it.
            if (sourceFunction == null)
            {
                QueueObjectForDrop(targetFunction);
                return;
            }

            // Both the alter path and the rebuild path need the target's schema bindings queued
            // for removal, so this is done once before the choice.
            m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetFunction);

            if (m_GeneratingScriptActions)
                functionRebuildDueToRefactor = false; // when generating a ddl script, we alway do drop/rebuild instead of attempting alter

            // For example, two scalar functions that differ in a compared property, are neither
            // recursive nor CLR on just one side, share the natively-compiled setting and have no
            // refactor flag make CanAlterFunction return true, and an alter is queued.
            if (CanAlterFunction(sourceFunction, targetFunction, functionRebuildDueToRefactor))
                QueueObjectForAlter(sourceFunction, targetFunction);
            else
                QueueObjectForRebuild(sourceFunction, targetFunction, functionRebuildDueToRefactor);
        }

        /// <summary>
        /// Queues a target function for drop at most once. sourceFunction stays null unless a
        /// caller passes it, and then permissions, authorization and source warnings are computed
        /// against it. After schema bindings are released, the tables that use the function are
        /// prepared, so dependent fields, defaults and constraints are handled.
        /// </summary>
        internal void QueueObjectForDrop(Function targetFunction, Function sourceFunction = null)
        {
            if (m_FunctionsChanges.FunctionsToDrop.Contains(targetFunction))
                return;

            ProcessSubObjects(sourceFunction, targetFunction);
            GenerateWarnings(sourceFunction, targetFunction);

            m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetFunction);

            PrepareTablesForFunctionDropOrAlter(targetFunction);

            m_FunctionsChanges.FunctionsToDrop.AddIfNotExists(targetFunction);
        }

        /// <summary>
        /// Queues a source function for creation at most once. Pending extended-property alters for
        /// it are turned into deletes before its own properties are processed with no target side;
        /// that step is skipped when its content is non-recoverable. Permissions and authorization
        /// are queued as if no target existed.
        /// </summary>
        internal void QueueObjectForCreate(Function sourceFunction, Function targetFunction = null)
        {
            if (m_FunctionsChanges.FunctionsToCreate.Contains(sourceFunction))
                return;

            GenerateWarnings(sourceFunction, targetFunction);

            m_FunctionsChanges.FunctionsToCreate.Add(sourceFunction);

            if (sourceFunction.Permissions.Any())
                m_PermissionChangesCalculator.AddAlterPermission(sourceFunction.Permissions);

            m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(sourceFunction);

            if (!sourceFunction.HasNonRecoverableContent)
                m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceFunction.ExtendedProperties, null, null);

            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceFunction, null);
        }

        /// <summary>
        /// Alter path: sub-objects and warnings are compared against the target, and
        /// FunctionTargets records the target keyed by the source function.
        /// </summary>
        private void QueueObjectForAlter(Function sourceFunction, Function targetFunction)
        {
            ProcessSubObjects(sourceFunction, targetFunction);
            GenerateWarnings(sourceFunction, targetFunction);

            m_FunctionsChanges.FunctionsToAlter.AddIfNotExists(sourceFunction);
            m_FunctionsChanges.FunctionTargets[sourceFunction] = targetFunction;

            // When creating a script, alters are disallowed for functions, and the function will be dropped. As a result, any dependent defaults need to be recreated.
            CheckForDependentDefaultsToDropAndRecreate(sourceFunction, m_GeneratingScriptActions);

            // Script mode skips table preparation; there the call above runs with canRebuild true,
            // so dependent defaults are queued for drop and recreation instead.
            if (!m_GeneratingScriptActions)
                PrepareTablesForFunctionDropOrAlter(targetFunction);

            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceFunction.ExtendedProperties, targetFunction.ExtendedProperties, targetFunction);
        }

        /// <summary>
        /// Adds the target straight to FunctionsToDrop rather than going through
        /// QueueObjectForDrop, so no target-side permission, authorization or warning processing
        /// happens here. The refactor flag is passed on so that only persisted computed fields can
        /// force a table rebuild.
        /// </summary>
        private void QueueObjectForRebuild(Function sourceFunction, Function targetFunction, bool functionRebuildDueToRefactor = false)
        {
            m_FunctionsChanges.FunctionsToDrop.AddIfNotExists(targetFunction);

            QueueObjectForCreate(sourceFunction);

            if (!m_GeneratingScriptActions)
                PrepareTablesForFunctionDropOrAlter(targetFunction, functionRebuildDueToRefactor);
        }

        /// <summary>
        /// Handles a target function that must be rebuilt without being selected. Pending alter
        /// permissions whose parent is this function are removed first, then its own permissions,
        /// extended properties and authorization are queued again from the target.
        /// </summary>
        internal void QueueObjectForNonSelectedRebuild(Function targetFunction)
        {
            if (m_FunctionsChanges.FunctionsToRebuild.Contains(targetFunction))
                return;

            m_FunctionsChanges.FunctionsToRebuild.Add(targetFunction);

            m_PermissionChangesCalculator.RemoveAlterPermissionIfParentIs(targetFunction);
            if (targetFunction.Permissions.Any())
                m_PermissionChangesCalculator.AddAlterPermission(targetFunction.Permissions);

            m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(targetFunction);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(targetFunction.ExtendedProperties, null, null);

            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(targetFunction, null);
        }

        /// <summary>
        /// Returns true only when the function has to change and neither side has non-recoverable
        /// content. It has to change when the refactor flag is set or the pair differs beyond
        /// permissions, extended properties and schema object authorization. On top of that, either
        /// script actions are being generated or no rebuild trigger applies; it returns false in
        /// every other case.
        /// </summary>
        private bool CanAlterFunction(Function sourceFunction, Function targetFunction, bool functionRebuildDueToRefactor = false)
        {
            bool isSame = sourceFunction.Equals(targetFunction, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization));

            bool functionMustBeAltered = functionRebuildDueToRefactor || !isSame;

            if (functionMustBeAltered && !sourceFunction.HasNonRecoverableContent && !targetFunction.HasNonRecoverableContent)
            {
                // This message is informational only; the rebuild itself comes from the same type
                // comparison repeated in the condition below.
                if (!m_GeneratingScriptActions && targetFunction.FunctionType != FunctionType.None && sourceFunction.FunctionType != FunctionType.None && (sourceFunction.FunctionType != targetFunction.FunctionType))
                {
                    m_Warnings.Add(new Message("FunctionReturnTypeChange", "Function type changed", sourceFunction, WarningSeverity.Information, "The function {0} has changed its type. It must be dropped and recreated.", sourceFunction.FullyQualifiedName));
                }

                // Currently the "natively compiled" property can only be changed by dropping the function and recreating it.
                if (m_GeneratingScriptActions || (!(((targetFunction.FunctionType != FunctionType.None && sourceFunction.FunctionType != FunctionType.None) && (sourceFunction.FunctionType != targetFunction.FunctionType)) ||
                                                    sourceFunction.FunctionType == FunctionType.Aggregate || sourceFunction.Recursive || functionRebuildDueToRefactor || MustRebuildDueToNativelyCompiled(sourceFunction, targetFunction) || (targetFunction.CLRObject ^ sourceFunction.CLRObject))
                                                  && !(targetFunction.FunctionType == FunctionType.Table && Function.CheckIfFunctionTableColumnsNeedRebuild(sourceFunction, targetFunction))))
                {
                    // Rebuild triggers are: a type change between two types other than None, an
                    // aggregate or recursive source, the refactor flag, a natively-compiled
                    // mismatch, a CLR flag set on one side only, or a table-valued target whose
                    // columns need rebuilding. For example, a scalar target with a table-valued
                    // source returns false here.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Either argument may be null when called from QueueObjectForDrop; permissions are
        /// compared under the current options, authorization on both objects directly.
        /// </summary>
        private void ProcessSubObjects(Function sourceFunction, Function targetFunction)
        {
            m_PermissionChangesCalculator.ProcessPermissions(sourceFunction, targetFunction, m_Options);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceFunction, targetFunction);
        }

        /// <summary>
        /// Encryption messages are added for the source if its content is non-recoverable,
        /// otherwise for the target, so one pair yields at most one set. The natively-compiled and
        /// data type checks look at the source function only.
        /// </summary>
        private void GenerateWarnings(Function sourceFunction, Function targetFunction)
        {
            var sourceDoEncryptionWarnings = DoEncryptionWarnings(sourceFunction, m_Options);
            if (!sourceDoEncryptionWarnings)
                DoEncryptionWarnings(targetFunction, m_Options);

            if (sourceFunction != null)
            {
                if (sourceFunction.NativelyCompiled == true && !m_TargetFeatures.SupportsMemoryOptimizedFeatures)
                {
                    m_Warnings.Add(new Message("TargetDatabaseUnsupportedNativelyCompiledFunctions", "Natively compiled functions not supported", sourceFunction, WarningSeverity.Error, SqlScriptWarnings.TargetDatabaseUnsupportedNativelyCompiledFunctions, sourceFunction.FullyQualifiedName));
                }

                if (sourceFunction.ReturnParameter != null)
                    m_DatatypeMigrationWarningsCalculator.AddUnsupportedDataTypeWarning(sourceFunction, sourceFunction.ReturnParameter.SqlType, sourceFunction.ReturnParameter.DefinedSize, m_TargetFeatures);

                foreach (var param in sourceFunction.Parameters)
                    m_DatatypeMigrationWarningsCalculator.AddUnsupportedDataTypeWarning(sourceFunction, param.SqlType, param.DefinedSize, m_TargetFeatures);
            }
        }

        /// <summary>
        /// Called for either side despite the parameter name. Returns false for null or recoverable
        /// content; otherwise adds the error, plus a dependency warning when IncludeDependencies is
        /// on, and returns true.
        /// </summary>
        private bool DoEncryptionWarnings(Function targetFunction, Options options)
        {
            if (targetFunction == null || !targetFunction.HasNonRecoverableContent)
                return false;

            m_Warnings.Add(new Message("NondecryptableFunction", "Function cannot be decrypted", targetFunction, WarningSeverity.Error, "The function {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", targetFunction.FullyQualifiedName));

            if (options.AreAnyEnabled(Options.IncludeDependencies))
                m_Warnings.Add(new Message("NondecryptableFunctionDeps", "Function cannot be decrypted", targetFunction, WarningSeverity.Warning, "The function {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.", targetFunction.FullyQualifiedName));

            return true;
        }

        /// <summary>
        /// True only when both functions exist, their NativelyCompiled values differ and script
        /// actions are not being generated.
        /// </summary>
        private bool MustRebuildDueToNativelyCompiled(Function function, Function targetFunction)
        {
            if (function != null && targetFunction != null && function?.NativelyCompiled != targetFunction?.NativelyCompiled)
                return !m_GeneratingScriptActions;
            return false;
        }

        /// <summary>
        /// The IDs are the function's parents in the source graph. Each source table among them is
        /// scanned, and every field whose default constraint ID is also among them has that default
        /// queued for creation. The same-named field on the table's counterpart, if it has a
        /// default, has that default queued for drop. For example, parents {7, 12} with table 7
        /// holding a field with DRIDefaultID 12 recreate that default. Nothing is queued when
        /// canRebuild is false or the set is empty.
        /// </summary>
        private void CheckForDependentDefaultsToDropAndRecreate(Function function, bool canRebuild)
        {
            ICollection<int> currDepSet = m_SourceDependenciesGraph.GetParents(function.ID);
            if (canRebuild && currDepSet.Count > 0)
            {
                foreach (var table in m_SourceTables)
                {
                    if (currDepSet.Contains(table.ID))
                    {
                        foreach (var field in table.Fields)
                        {
                            if (field.DRIDefaultID > 0 && currDepSet.Contains(field.DRIDefaultID))
                            {
                                m_DriDefaultsChanges.DRIDefaultsToCreate.AddIfNotExists(new FieldBinding(field, field.DRIDefault));
                                var fieldPeer = m_GetObjectFromOtherDb(field.Table) as Table;
                                var constraints = fieldPeer?.Fields[field.Name];
                                if (constraints != null && constraints.DRIDefaultID > 0)
                                    m_DriDefaultsChanges.DRIDefaultsToDrop.AddIfNotExists(new FieldBinding(constraints, constraints.DRIDefault));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every table that uses the target function is recorded as a dependency for the UI; the
        /// scan of its fields and constraints runs only when IncludeDependencies is on or the table
        /// is selected.
        /// </summary>
        private void PrepareTablesForFunctionDropOrAlter(Function targetFunction, bool functionMustRebuild4Refactoring = false)
        {
            foreach (Table table in targetFunction.ParentTables)
            {
                m_DependenciesCollector.AddDependencyForUi(table, targetFunction);

                if (m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(table))
                {
                    var tableNeedsRebuilding = false;

                    foreach (IField field in table.Fields)
                    {
                        if (field.Computed || !String.IsNullOrEmpty(field.DefaultText))
                        {
                            // A computed field is checked through its computed expression, any
                            // other field through its default text.
                            Stack<string[]> deps = DependenciesHelper.GetDependenciesFromExpression(field.Computed ? field.ComputedText : field.DefaultText);
                            // Each entry holds a name at index 0 and an owner at index 1, compared
                            // under the current options. An empty owner matches any owner, so
                            // ("f", "") matches a function f in any schema, while ("f", "sales")
                            // matches only when the function's owner is sales.
                            foreach (string[] t in deps)
                                if (String.IsNullOrEmpty(t[1]) || Utils.IdenticalStrings(targetFunction.Owner, t[1], m_Options))
                                    if (Utils.IdenticalStrings(targetFunction.Name, t[0], m_Options))
                                    {
                                        if (field.Computed)
                                            // target uses the source function and all fields using a sourcefunction must be dropped.
                                            m_FieldsToStripFunctionsAndComputedUdTsFrom.AddIfNotExists(field);

                                        // In a refactor rebuild only a persisted computed field
                                        // forces a table rebuild; otherwise any matching computed
                                        // field or default does.
                                        if (functionMustRebuild4Refactoring)
                                        {
                                            if (field.Computed && field.Persisted)
                                                tableNeedsRebuilding = true;
                                        }
                                        else
                                            tableNeedsRebuilding = true;
                                    }
                        }
                    }

                    if (tableNeedsRebuilding)
                    {
                        // The rebuild is queued with the counterpart as source and this table as
                        // target; a table with no counterpart is not rebuilt.
                        var tablePeer = m_GetObjectFromOtherDb(table) as Table;
                        if (tablePeer != null)
                            m_TableChangesCalculator.QueueObjectForRebuild(tablePeer, table, null);
                    }

                    foreach (CheckConstraint constraint in table.CheckConstraints)
                    {
                        // Check constraints are scanned whether or not the table is rebuilt. Each
                        // one naming the function is dropped, then recreated from the counterpart
                        // table's same-named constraint when one exists.
                        Stack<string[]> deps = DependenciesHelper.GetDependenciesFromBoolean(constraint.Text);
                        foreach (string[] t in deps)
                            if (String.IsNullOrEmpty(t[1]) || Utils.IdenticalStrings(targetFunction.Owner, t[1], m_Options))
                                if (Utils.IdenticalStrings(targetFunction.Name, t[0], m_Options))
                                {
                                    m_CheckConstraintChangesCalculator.QueueObjectForDrop(constraint);

                                    var constraintPeer = m_GetObjectFromOtherDb(table) as Table;
                                    var constraints = constraintPeer?.CheckConstraints[constraint.Name];
                                    if (constraints != null)
                                        m_CheckConstraintChangesCalculator.QueueObjectForCreate(constraints);
                                }
                    }
                }
            }
        }
    }
}
