/*
 * Decides how each source/target function pair becomes create, alter, drop or drop-and-recreate
 * work, recorded in the shared FunctionsChanges and the other injected change collections.
 * CalculateWork is the entry point. It calls itself with one side null to split a forced
 * drop/create into separate create and drop passes, and delegates permissions, extended
 * properties, authorization, schema bindings and datatype warnings to the injected calculators.
 * When a function is recreated, PrepareFunctionDependenciesForReCreate finds target tables whose
 * computed columns, defaults or check constraints reference it, and queues those for stripping,
 * recreation or a table rebuild. Results accumulate across calls in the injected collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
    internal class FunctionChangesCalculator
    {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        /// <summary>
        /// Check constraints on tables that reference a recreated function: target checks to drop
        /// and the matching source checks to create.
        /// </summary>
        private readonly CheckConstraints m_CheckConstraintsToCreate;
        private readonly CheckConstraints m_CheckConstraintsToDrop;
        private readonly DatatypeMigrationWarningsCalculator m_DatatypeMigrationWarningsCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly SchemaBindingsToUnbindCalculator m_SchemaBindingsToUnbindCalculator;
        private readonly TableChangesCalculator m_TableChangesCalculator;
        /// <summary>
        /// Computed target fields whose expression calls a function being recreated.
        /// </summary>
        private readonly TableFields m_FieldsToStripFunctionsAndComputedUdTsFrom;
        private readonly DRIDefaultsChanges m_DriDefaultsChanges;
        private readonly FunctionsChanges m_FunctionsChanges;

        public FunctionChangesCalculator(Messages warnings, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator,
                                         ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, PermissionChangesCalculator permissionChangesCalculator,
                                         TableFields fieldsToStripFunctionsAndComputedUdTsFrom, CheckConstraints checkConstraintsToDrop, CheckConstraints checkConstraintsToCreate,
                                         DependenciesCollector dependenciesCollector, Differences differences, SchemaBindingsToUnbindCalculator schemaBindingsToUnbindCalculator,
                                         DatatypeMigrationWarningsCalculator datatypeMigrationWarningsCalculator, TableChangesCalculator tableChangesCalculator,
                                         DRIDefaultsChanges driDefaultsChanges, FunctionsChanges functionsChanges)

        {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_CheckConstraintsToCreate = checkConstraintsToCreate;
            m_CheckConstraintsToDrop = checkConstraintsToDrop;
            m_DatatypeMigrationWarningsCalculator = datatypeMigrationWarningsCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_DriDefaultsChanges = driDefaultsChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_FieldsToStripFunctionsAndComputedUdTsFrom = fieldsToStripFunctionsAndComputedUdTsFrom;
            m_FunctionsChanges = functionsChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_SchemaBindingsToUnbindCalculator = schemaBindingsToUnbindCalculator;
            m_TableChangesCalculator = tableChangesCalculator;
            m_Warnings = warnings;
        }

        /// <summary>
        /// Rejects a call where both functions are null. A null target means create and a null
        /// source means drop. functionMustRebuild requests drop and recreate, and it takes effect
        /// only when the target is not a script folder.
        /// </summary>
        public void CalculateWork(Function function, Function targetFunction, Database sourceDatabase, Database targetDatabase, Options options, bool functionMustRebuild)
		{
			if (function == null && targetFunction == null)
				throw new ArgumentException("Calculate Work: both compared items are null.");

			var sourceFeatures = DatabaseExtensions.GetSupportedFeatures(sourceDatabase);
			var targetFeatures = DatabaseExtensions.GetSupportedFeatures(targetDatabase);
			var functionsToDrop = m_FunctionsChanges.FunctionsToDrop;

			// Forced drop/create processes the function as a pure create and the target as a pure
			// drop. Both recursive calls run without DropAndCreateInsteadOfAlter, so they cannot
			// come back into this branch.
			if (ViewChangesCalculator.ForceDropCreate(function, targetDatabase, options))
			{
                CalculateWork(function, null, sourceDatabase, targetDatabase, options.Except(Options.DropAndCreateInsteadOfAlter), false);
			    
                // With no target, the source function itself is also put on the drop list.
                if (targetFunction == null)
				{
					functionsToDrop.AddIfNotExists(function);
				}
				else
				{
                    CalculateWork(null, targetFunction, sourceDatabase, targetDatabase, options.Except(Options.DropAndCreateInsteadOfAlter), false);
				}

			    // Source-table defaults that depend on the function are queued for recreation,
			    // with rebuilding always allowed.
			    CalculateWorkCheckForDependentDefaultsToDropAndRecreate(function, sourceDatabase, targetDatabase, true);
			    return;
            }
            else
            {
                // Copies the caller's flag, so the copy can be cleared for script folders while
                // functionMustRebuild keeps its given value.
                var forceFunctionRebuild = functionMustRebuild;

                #region dependency warnings

                // Drop path: the target is queued for drop, with a dependency warning if its body
                // is unreadable and dependencies are included. Execution then continues into the
                // alter section below.
                if (function == null)
				{
					functionsToDrop.AddIfNotExists(targetFunction);

					if (targetFunction.HasNonRecoverableContent && options.AreAnyEnabled(Options.IncludeDependencies))
				    {
						const WarningSeverity newBadness = WarningSeverity.Moderate;
						m_Warnings.Add(new Message("NondecryptableFunctionDeps", targetFunction, newBadness,
                                                   "The function {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
                                                   targetFunction.FullyQualifiedName));
					}
				}
				else
				{
					
					// Datatype migration warnings are checked for the return type and for every
					// parameter against the target's features.
					if (function.ReturnParameter != null) {
						m_DatatypeMigrationWarningsCalculator.CalculateWorkCheckDatatypeMigration(function, function.ReturnParameter.SqlType, function.ReturnParameter.DefinedSize, targetFeatures);
					}

					foreach (var param in function.Parameters) {
						m_DatatypeMigrationWarningsCalculator.CalculateWorkCheckDatatypeMigration(function, param.SqlType, param.DefinedSize, targetFeatures);
					}
				}

                #endregion

                #region create function

                // Create path: an unreadable body gets a severe warning, and its properties and
                // permissions are skipped. The function is queued for creation either way.
                // Returning here skips the final authorization comparison.
                if (targetFunction == null)
				{
					if (function.HasNonRecoverableContent)
					{
						const WarningSeverity newBadness = WarningSeverity.Severe;
						m_Warnings.Add(new Message("NondecryptableFunction", function, newBadness,
									   "The function {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
									   function.FullyQualifiedName));
					}
					else
					{
						m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(function.ExtendedProperties, null, options, null, targetFeatures);

						if (function.Permissions.Any())
						{
							m_PermissionChangesCalculator.AddAlterPermission(function.Permissions);
						}
					}
					m_FunctionsChanges.FunctionsToCreate.AddIfNotExists(function);

					m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(function, null, options);
					return;
				}
				#endregion

				#region alter function

				// Target schema bindings go to the unbind calculator on every drop or alter pass,
				// before the kind of change is decided.
				m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetFunction, options);

				// Permissions, extended properties and authorization are excluded here because
				// each is compared separately further down.
				var functionIsDifferent = function != null && !function.Equals(targetFunction, options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization));
				
				// When the target is a script folder, forced rebuilds are turned off and none of
				// the drop/recreate branches below apply.
				var thisCalculationIntendedToBuildAScript = targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder;

				if (!thisCalculationIntendedToBuildAScript)
				{
					forceFunctionRebuild = false;
				}

				if (function == null || forceFunctionRebuild || functionIsDifferent)
				{
					if (function != null)
					{
						// If either side is unreadable, only warnings are raised and no create,
						// alter or drop is queued for the function.
						if (function.HasNonRecoverableContent || targetFunction.HasNonRecoverableContent)
						{
							const WarningSeverity newBadness = WarningSeverity.Severe;
							m_Warnings.Add(new Message("NondecryptableFunction", function, newBadness,
										   "The function {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
										   function.FullyQualifiedName));

							if (options.AreAnyEnabled(Options.IncludeDependencies))
							{
								const WarningSeverity newPokIdea = WarningSeverity.Moderate;
								m_Warnings.Add(new Message("NondecryptableFunctionDeps",
                                                           function, newPokIdea, "The function {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
												   function.FullyQualifiedName));
							}
						}
						else
						{
							// Drops and recreates when both types are known and differ, when the
							// function is an aggregate or recursive, or when a rebuild was
							// requested. Example: a target typed Table with a source of another
							// known type. Setting functionMustRebuild makes the extended
							// properties be recreated afterwards.
							if (thisCalculationIntendedToBuildAScript &&
								((targetFunction.FunctionType != FunctionType.Unknown &&
								  function.FunctionType != FunctionType.Unknown &&
								  function.FunctionType != targetFunction.FunctionType) ||
								 function.FunctionType == FunctionType.Aggregate || function.Recursive || functionMustRebuild))
							{
								functionsToDrop.AddIfNotExists(targetFunction);
								PrepareFunctionForCreate(function, sourceDatabase, options, sourceFeatures, targetFeatures);
								functionMustRebuild = true;

								const WarningSeverity newPokIdea = WarningSeverity.Minor;
								m_Warnings.Add(new Message("FunctionReturnTypeChange", function, newPokIdea,
										   "The function {0} has changed its type. It must be dropped and recreated.",
										   function.FullyQualifiedName));
							}
							else if (thisCalculationIntendedToBuildAScript && targetFunction.CLRObject != function.CLRObject)
							{
								// alter not possible between CLR and non-CLR versions
								functionsToDrop.AddIfNotExists(targetFunction);
								PrepareFunctionForCreate(function, sourceDatabase, options, sourceFeatures, targetFeatures);
								functionMustRebuild = true;
							}
							else if (thisCalculationIntendedToBuildAScript &&
								targetFunction.FunctionType == FunctionType.Table &&
								Function.CheckIfFunctionTableColumnsNeedRebuild(function, targetFunction))
							{
								// alter not possible in this case
								functionsToDrop.AddIfNotExists(targetFunction);
								PrepareFunctionForCreate(function, sourceDatabase, options, sourceFeatures, targetFeatures);
								functionMustRebuild = true;
							}
							else
							{
								// Plain alter: the function is mapped to its target, and defaults
								// that depend on it are queued for recreation when building a
								// script.
								m_FunctionsChanges.FunctionsToAlter.AddIfNotExists(function);
								m_FunctionsChanges.FunctionTargets[function] = targetFunction;

								CalculateWorkCheckForDependentDefaultsToDropAndRecreate(function, sourceDatabase,
											 targetDatabase, thisCalculationIntendedToBuildAScript);
							}
						}
						// Raised for an unreadable target whichever branch ran above, so the
						// function and its target can each add a dependency warning.
						if (targetFunction.HasNonRecoverableContent && options.AreAnyEnabled(Options.IncludeDependencies))
						{
							const WarningSeverity newPokIdea = WarningSeverity.Moderate;
							m_Warnings.Add(new Message("NondecryptableFunctionDeps",
											   targetFunction, newPokIdea, "The function {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
									   targetFunction.FullyQualifiedName));
						}
					}

					// Only calculate dependencies if we are trying to recreate to ensure
					// that references to the function are fine
					if (thisCalculationIntendedToBuildAScript)
					{
						// Receives forceFunctionRebuild, which decides which referencing columns
						// force a table rebuild.
						PrepareFunctionDependenciesForReCreate(targetFunction, sourceDatabase, options,
														forceFunctionRebuild, targetFeatures);
					}
				}

				if (thisCalculationIntendedToBuildAScript && functionMustRebuild)
				{
					// if we are going to delete and recreate the function
					// ensure that no changes are necessary to the extended properties
					m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(function.ExtendedProperties, null, options, null, targetFeatures);
				}
				else if (function != null && targetFunction != null && !function.HasNonRecoverableContent && !targetFunction.HasNonRecoverableContent)
				{
					// only compare permissions if there are no decryption issues
					if (!function.Permissions.Equals(targetFunction.Permissions, options))
					{
						// The target permission set is registered with the calculator before the
						// source set is queued for altering.
						m_PermissionChangesCalculator.AddTarget(function.Permissions, targetFunction.Permissions);
						m_PermissionChangesCalculator.AddAlterPermission(function.Permissions);
					}
					// Extended properties are compared with the target function as parent, using
					// the features of the target function's own database.
					m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(function.ExtendedProperties, targetFunction.ExtendedProperties, options, targetFunction, DatabaseExtensions.GetSupportedFeatures(targetFunction.Database));
				}

				#endregion
            }
			// Reached for drops, alters and rebuilds; with a null function,
			// CompareAlterAuthorization returns at once.
			m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(function, targetFunction, options);
		}

		/// <summary>
		/// Finds source tables that depend on the function. For each field whose DRI default is
		/// also a dependent, it queues the source default for creation and the target field's
		/// default, if present, for drop. Example: table ID 10 and default ID 42 both among the
		/// parents give one create, plus one drop if the target field has a default. Nothing
		/// happens when canRebuild is false or there are no parents.
		/// </summary>
		private void CalculateWorkCheckForDependentDefaultsToDropAndRecreate(Function function, Database sourceDatabase, Database targetDatabase, bool canRebuild)
		{
			var parents = sourceDatabase.Dependencies.GetParents(function.ID);
			if (canRebuild && parents.Count > 0)
			{
				foreach (var table in sourceDatabase.Tables)
				{
					if (parents.Contains(table.ID))
					{
						foreach (IField field in table.Fields)
						{
							if (field.DRIDefaultID > 0 && parents.Contains(field.DRIDefaultID))
							{
								m_DriDefaultsChanges.DRIDefaultsToCreate.AddIfNotExists(new FieldBinding(field, field.DRIDefault));

								Table targetTable = targetDatabase.Tables[field.Table.FullyQualifiedName];
								if (targetTable != null)
								{
									IField targetField = targetTable.Fields[field.Name];
									if (targetField != null && targetField.DRIDefaultID > 0)
									{
										m_DriDefaultsChanges.DRIDefaultsToDrop.AddIfNotExists(new FieldBinding(targetField, targetField.DRIDefault));
									}

								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For each target table that depends on the function, records a table-to-function
		/// dependency. Then, when dependencies are included or the table is selected, it scans the
		/// table's computed columns, defaults and check constraints for calls to the function.
		/// </summary>
		public void PrepareFunctionDependenciesForReCreate(Function targetFunction, Database sourceDatabase, Options options, bool functionMustRebuild4Refactoring, IFeatureChecker targetFeatures)
		{
			foreach (Table c in targetFunction.ParentTables)
			{
                var functionDifference = m_Differences.GetDifferenceFromObject(targetFunction);
                var tableDifference = m_Differences.GetDifferenceFromObject(c);
			    m_DependenciesCollector.AddDependency(tableDifference, functionDifference, false);

				if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(c))
				{
					bool tableComponentReferencesFuncWithUdt = false;
					foreach (IField field in c.Fields)
					{
						if (field.Computed || !string.IsNullOrEmpty(field.DefaultText))
						{
							Stack<string[]> stack;
							if (field.Computed)
							{
								stack = DependenciesHelper.GetDependenciesFromExpression(field.ComputedText);
							}
							else
							{
								stack = DependenciesHelper.GetDependenciesFromExpression(field.DefaultText);
							}

							// Each parsed reference holds a name in slot 0 and an optional schema
							// in slot 1. An empty schema matches any owner.
							foreach (string[] part in stack)
							{
								//if has a schema specified then owner should = same schema 
								if (string.IsNullOrEmpty(part[1]) || Utils.IdenticalStrings(targetFunction.Owner, part[1], options))
								{
									if (Utils.IdenticalStrings(targetFunction.Name, part[0], options))
									{
										if (field.Computed)
										{
											m_FieldsToStripFunctionsAndComputedUdTsFrom.AddIfNotExists(field);
										}

										// When rebuilding for refactoring, only persisted computed
										// columns force a table rebuild; otherwise any matching
										// computed column or default does.
										if (functionMustRebuild4Refactoring)
										{
											if (field.Computed && field.Persisted)
											{
												tableComponentReferencesFuncWithUdt = true;
											}
										}
										else
										{
											tableComponentReferencesFuncWithUdt = true;
										}
									}
								}
							}
						}
					}
					foreach (CheckConstraint check in c.CheckConstraints)
					{
						Stack<string[]> stack = DependenciesHelper.GetDependenciesFromBoolean(check.Text);
						foreach (string[] part in stack)
						{
							//if has a schema specified then owner should = same schema 
							if (string.IsNullOrEmpty(part[1]) || Utils.IdenticalStrings(targetFunction.Owner, part[1], options))
							{
								if (Utils.IdenticalStrings(targetFunction.Name, part[0], options))
								{
									// A matching target check is dropped, and the same-named check
									// from the source table, if one exists, is recreated.
									m_CheckConstraintsToDrop.AddIfNotExists(check);
									Table sourceTable = sourceDatabase.Tables[c.FullyQualifiedName];
									if (sourceTable != null)
									{
										CheckConstraint sourceCheck = sourceTable.CheckConstraints[check.Name];
										if (sourceCheck != null)
										{
											m_CheckConstraintsToCreate.AddIfNotExists(sourceCheck);
										}
									}
								}
							}
						}
					}
					// The table is rebuilt from its source version with a fresh ComparisonContext;
					// a table absent from the source is left alone.
					if (tableComponentReferencesFuncWithUdt)
					{
						Table sourceTable = sourceDatabase.Tables[c.FullyQualifiedName];
						if (sourceTable != null)
						{
					        var context = new ComparisonContext(options, null);
							m_TableChangesCalculator.CalculateNecessaryWorkForRebuild(sourceTable, c, sourceDatabase, options, targetFeatures, context);
						}
					}
				}
			}
		}

		/// <summary>
		/// Queues a function for creation at most once. On the first call it also queues its
		/// permissions, removes pending extended property alters for it, queues all its extended
		/// properties as creates and compares its authorization against no target.
		/// </summary>
		public void PrepareFunctionForCreate(Function function, IDatabase sourceDatabase, Options options, IFeatureChecker sourceFeatures, IFeatureChecker targetFeatures)
		{
			var createdFunctions = m_FunctionsChanges.FunctionsToCreate;
			if (createdFunctions.Contains(function))
			{
				return;
			}
			createdFunctions.Add(function);

			if (function.Permissions.Any())
			{
				m_PermissionChangesCalculator.AddAlterPermission(function.Permissions);
			}
			m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(function, options);
			m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(function.ExtendedProperties, null, options, null, targetFeatures);

			m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(function, null, options);
		}
	}
}
