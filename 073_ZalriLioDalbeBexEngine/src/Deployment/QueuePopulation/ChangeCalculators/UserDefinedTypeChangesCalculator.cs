/*
 * Decides the deployment work for pairs of user-defined types. When the definitions differ, it
 * always drops and recreates instead of altering. A drop can cascade: non-CLR table fields using
 * the type are recorded for unbinding, and dependent procedures and functions are queued for drop
 * through their calculators. When the drop is part of a rebuild, those fields are also recorded
 * for rebinding and the procedures and functions are recreated from the other database. A create
 * re-runs CalculateWork for every dependent type that is selected or included as a dependency.
 * Rule and default bindings, permissions, extended properties and authorization are sent to their
 * own calculators, and the shared TypesChanges lists stop the same type being queued twice.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class UserDefinedTypeChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly TypesChanges m_TypesChanges;
		/// <summary>
		/// Fields to bind back to the type once it has been recreated. These are filled only when a
		/// drop is part of a rebuild.
		/// </summary>
		private readonly FieldBindings m_UdTsToRebindToFields;
		/// <summary>
		/// Fields that must be unbound from a type before it is dropped.
		/// </summary>
		private readonly FieldBindings m_UdTsToRemoveFromFields;
		private readonly DatatypeMigrationWarningsCalculator m_DatatypeMigrationWarningsCalculator;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
		private readonly DefaultChangesCalculator m_DefaultChangesCalculator;
		private readonly RuleChangesCalculator m_RuleChangesCalculator;
		private readonly FunctionChangesCalculator m_FunctionChangesCalculator;
		private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;
		private readonly DependenciesCollector m_DependenciesCollector;
		/// <summary>
		/// Reports whether the user selected an object. This is used, together with
		/// IncludeDependencies, to decide whether dependents are pulled in.
		/// </summary>
		private readonly Func<IDatabaseObject, bool> m_ObjectIsSelected;
		/// <summary>
		/// Finds an object's counterpart in the other database, or returns null if there is none.
		/// Its result is cast to a procedure, function or type and checked for null.
		/// </summary>
		private readonly Func<IDatabaseObject, IDatabaseObject> m_GetObjectFromOtherDb;
		private readonly Model.SqlServerVersioning.IFeatureChecker m_TargetFeatures;
		private readonly bool m_GeneratingScriptActions;
		private readonly Options m_Options;

		public UserDefinedTypeChangesCalculator(Messages warnings, TypesChanges typesChanges, FieldBindings udTsToRemoveFromFields, FieldBindings udTsToRebindToFields, DatatypeMigrationWarningsCalculator datatypeMigrationWarningsCalculator, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, DefaultChangesCalculator defaultChangesCalculator, RuleChangesCalculator ruleChangesCalculator, FunctionChangesCalculator functionChangesCalculator, StoredProcedureChangesCalculator storedProcedureChangesCalculator, DependenciesCollector dependenciesCollector, Func<IDatabaseObject, bool> objectIsSelected, Func<IDatabaseObject, IDatabaseObject> getObjectFromOtherDb, Options options, Model.SqlServerVersioning.IFeatureChecker targetFeatures, bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_TypesChanges = typesChanges;
			m_UdTsToRebindToFields = udTsToRebindToFields;
			m_UdTsToRemoveFromFields = udTsToRemoveFromFields;
			m_DatatypeMigrationWarningsCalculator = datatypeMigrationWarningsCalculator;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
			m_RuleChangesCalculator = ruleChangesCalculator;
			m_DefaultChangesCalculator = defaultChangesCalculator;
			m_FunctionChangesCalculator = functionChangesCalculator;
			m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
			m_DependenciesCollector = dependenciesCollector;
			m_ObjectIsSelected = objectIsSelected;
			m_GetObjectFromOtherDb = getObjectFromOtherDb;
			m_Options = options;
			m_TargetFeatures = targetFeatures;
			m_GeneratingScriptActions = generatingScriptActions;
		}

		#region IChangesCalculator Members

		/// <summary>
		/// The third parameter is not used: whether a type needs rebuilding comes only from the
		/// comparison below.
		/// </summary>
		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourceType = sourceObject as UserDefinedType;
			var targetType = targetObject as UserDefinedType;

			if (sourceType == null && targetType == null)
			{
				throw new DalbeBexException("Calculate Work: both compared items are null.");
			}
			if (sourceType == null)
			{
				QueueObjectForDrop(targetType);
				return;
			}
			if (targetType == null)
			{
				QueueObjectForCreate(sourceType);
				return;
			}

			// Bindings, extended properties, permissions and authorization are left out, so a pair
			// differing only in these is handled without a rebuild.
			bool hasRealDifferences = !sourceType.Equals(targetType,
			                                             m_Options.Plus(Options.IgnoreBindings,
			                                                          Options.IgnoreExtendedProperties,
			                                                          Options.IgnorePermissions, Options.IgnoreSchemaObjectAuthorization));
			if (hasRealDifferences)
			{
				// Types have no alter path, so any real difference means drop and create.
				QueueObjectForRebuild(sourceType, targetType);
			}
			else
			{
				HandleSubObjectsForRebuildOrAlter(sourceType, targetType, false);
			}
		}

		#endregion

		/// <summary>
		/// A non-null sourceType marks the drop as the first step of a rebuild. A plain drop passes
		/// only the target.
		/// </summary>
		internal void QueueObjectForDrop(UserDefinedType targetType, UserDefinedType sourceType = null)
		{
			if (m_TypesChanges.TypesToDrop.Contains(targetType))
			{
				return;
			}
			//The recursive call may produce a stack overflow if the alter chain is to long
			//the rebuild logic use the drop logic and is recurisve ( a drop can cause a rebuild, which cause a drop, that can cause a rebuild, that can cause a drop... for  6000 level)
			//this doesn't seem to occur anymore, but if overflow occurs again we should find a better way to handle this
			//The use of the recursive call is necessary though
			//If the rebuild of a type may cause an object to be reconsidered

			var isPartOfRebuild = sourceType != null;
			
			// Field unbinding and the drop of dependent procedures and functions happen only when
			// not generating script actions.
			if (!m_GeneratingScriptActions)
			{
				CalculateWorkUDTDoDependentBindings(targetType, isPartOfRebuild);
			}

			// Added after the dependent bindings have been handled.
			m_TypesChanges.TypesToDrop.AddIfNotExists(targetType);

			if (!isPartOfRebuild && m_GeneratingScriptActions)
			{
				//only log warning about drop if the generate script will not compare who objects and therefore will not generate update or rebuild for UDTs.
				m_Warnings.Add(new Message("UdtDrop",
					"User-defined type drop",
					targetType,
					WarningSeverity.Medium,
					"Dropping a user defined type is a potentially dangerous operation. " +
					"Dependencies for the {0} type are not selected automatically. " +
					"If you are sure you want to drop this user defined type please " +
					"select the objects that belong to this user defined type manually.",
					targetType.FullyQualifiedName));
			}

			// Add target attached properties as deletes
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(null, targetType.ExtendedProperties,
			                                                              targetType);

			// For a plain drop the source is null, so existing rules and defaults are unbound. For
			// a rebuild the old bindings are treated as absent, so only the source's rules and
			// defaults are bound.
			RebindRulesAndDefaults(sourceType, targetType, isPartOfRebuild);
			// sourceType is null for a plain drop.
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceType, targetType);
		}

		/// <summary>
		/// A non-null targetType marks the create as part of a rebuild. Warnings raised below never
		/// stop the type from being queued.
		/// </summary>
		internal void QueueObjectForCreate(UserDefinedType sourceType, UserDefinedType targetType = null)
		{
			if (m_TypesChanges.TypesToCreate.Contains(sourceType))
			{
				return;
			}

			bool isPartOfRebuild = targetType != null;

			// Set when the memory-optimized warning is raised, so the index warning below is not
			// added for the same type.
			bool unsupportedTableType = false;
			if (sourceType.TypeTable != null && sourceType.TypeTable.IsMemoryOptimized)
			{
				if (!m_TargetFeatures.SupportsMemoryOptimizedFeatures)
				{
					m_Warnings.Add(new Message("TargetUnsupportedMemoryOptimizedUserDefinedTableTypes",
					                           "Memory optimized user defined type not supported",
					                           sourceType,
					                           WarningSeverity.High,
					                           "The memory-optimized user-defined table type {0} is not supported in the target database version.", sourceType.FullyQualifiedName));
					unsupportedTableType = true;
				}
			}
			// Decides, for these options and target features, which indexes can be deployed on a
			// table type.
			var inlineRules = InlineRules.Create(m_Options, m_TargetFeatures);
			if (sourceType.TypeTable != null && sourceType.TypeTable.Indexes.Any(index => !inlineRules.IndexCanBeDeployedOnType(index)) && !unsupportedTableType)
			{
				m_Warnings.Add(new Message("TargetUnsupportedTypeIndex",
				                           "User types with indexes not supported",
				                           sourceType,
				                           WarningSeverity.High,
				                           "The user type {0} can't have indexes in database versions older than SQL Server 2014.",
				                           sourceType.FullyQualifiedName));
			}

			m_TypesChanges.TypesToCreate.AddIfNotExists(sourceType);

			// During a rebuild, permissions are queued later by
			// HandlePermissionsForRebuildOrAlter. Queuing them here as well would add them twice.
			if (!isPartOfRebuild)
			{
				m_PermissionChangesCalculator.AddAlterPermission(sourceType.Permissions);
			}

			// Deal with extended properties - this might need to create extra "update" types
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceType.ExtendedProperties, null,
			                                                              targetType);

			m_DatatypeMigrationWarningsCalculator.AddUnsupportedDataTypeWarning(sourceType, sourceType.SqlType, sourceType.Length, m_TargetFeatures);
			// Types that depend on this one are recalculated against the other database's
			// counterpart of each dependent type. They are recalculated only when dependencies are included
			// or the type is selected.
			foreach (UserDefinedType dependantUserDefinedType in sourceType.DependentTypes)
			{
				if(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(dependantUserDefinedType))
				{
					m_DependenciesCollector.AddDependencyForUi(dependantUserDefinedType, sourceType);
					// Dependent types are recursed into. If a dependent type has no counterpart,
					// the call queues it for create. The TypesToCreate guard stops a type that is
					// already queued from being processed again.
					CalculateWork(dependantUserDefinedType, m_GetObjectFromOtherDb(dependantUserDefinedType));
				}
			}

			// targetType != null has the same value as isPartOfRebuild. A rebuild therefore binds
			// only the source's rules and defaults here.
			RebindRulesAndDefaults(sourceType, targetType, targetType != null);
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceType, targetType);
		}

		/// <summary>
		/// Drop runs first with the source so it takes the rebuild path. Create then gets the
		/// target so it skips permissions. Sub-objects are then handled with hasRealDifferences set
		/// to true.
		/// </summary>
		private void QueueObjectForRebuild(UserDefinedType sourceType, UserDefinedType targetType)
		{
			QueueObjectForDrop(targetType, sourceType);
			QueueObjectForCreate(sourceType, targetType);
			HandleSubObjectsForRebuildOrAlter(sourceType, targetType, true);
		}

		/// <summary>
		/// Schedules recreation of all targetType sub-objects (matched by name) using
		/// equivalent sub-objects (through types) from the other database
		/// </summary>
		private void HandleSubObjectsForRebuildOrAlter(UserDefinedType sourceType, UserDefinedType targetType, bool hasRealDifferences)
		{
			// The old bindings are compared here. For example, source default D1 and target
			// default D2 unbind D2 and bind D1. If both sides name the same default, nothing is
			// queued.
			RebindRulesAndDefaults(sourceType, targetType, false);
			HandlePermissionsForRebuildOrAlter(sourceType, targetType, hasRealDifferences);

			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceType.ExtendedProperties, targetType.ExtendedProperties, targetType);
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceType, targetType);
		}

		/// <summary>
		/// When rebuild is true, the target's default and rule are ignored, as if the target had
		/// none. Either type may be null, and then its side counts as having no default or rule.
		/// </summary>
		private void RebindRulesAndDefaults(UserDefinedType sourceType, UserDefinedType targetType, bool rebuild)
		{
			var newDefault = sourceType == null ? null : sourceType.Default;
			var newRule = sourceType == null ? null : sourceType.Rule;

			Default oldDefault = rebuild ? null : (targetType == null ? null : targetType.Default);
			Rule oldRule = rebuild ? null : (targetType == null ? null : targetType.Rule);

			if (newDefault != null && oldDefault == null)
			{
				m_DependenciesCollector.AddDependencyForUi(newDefault, sourceType);
				m_DefaultChangesCalculator.QueueObjectForBind(new UDTBinding(sourceType, newDefault.FullyQualifiedName));
			}
			if (oldDefault != null && newDefault == null)
			{
				m_DependenciesCollector.AddDependencyForUi(oldDefault, targetType);
				m_DefaultChangesCalculator.QueueObjectForUnbind(new UDTBinding(targetType, oldDefault.FullyQualifiedName));
			}
			if (newDefault != null && oldDefault != null)
			{
				// Bindings are matched by fully qualified name with ordinal string inequality, so
				// names that differ only in case count as different.
				if (newDefault.FullyQualifiedName != oldDefault.FullyQualifiedName)
				{
					m_DefaultChangesCalculator.QueueObjectForUnbind(new UDTBinding(targetType, oldDefault.FullyQualifiedName));
					m_DefaultChangesCalculator.QueueObjectForBind(new UDTBinding(sourceType, newDefault.FullyQualifiedName));
				}
			}

			// Rules follow the same three cases as defaults: new only binds, old only unbinds, and
			// both with different names unbinds and then binds.
			if (newRule != null && oldRule == null)
			{
				m_DependenciesCollector.AddDependencyForUi(newRule, sourceType);
				m_RuleChangesCalculator.QueueObjectForBind(new UDTBinding(sourceType, newRule.FullyQualifiedName));
			}
			if (oldRule != null && newRule == null)
			{
				m_DependenciesCollector.AddDependencyForUi(oldRule, targetType);
				m_RuleChangesCalculator.QueueObjectForUnbind(new UDTBinding(targetType, oldRule.FullyQualifiedName));
			}
			if (newRule != null && oldRule != null)
			{
				if (newRule.FullyQualifiedName != oldRule.FullyQualifiedName)
				{
					m_RuleChangesCalculator.QueueObjectForUnbind(new UDTBinding(targetType, oldRule.FullyQualifiedName));
					m_RuleChangesCalculator.QueueObjectForBind(new UDTBinding(sourceType, newRule.FullyQualifiedName));
				}
			}
		}

		private void HandlePermissionsForRebuildOrAlter(UserDefinedType sourceType, UserDefinedType targetType, bool rebuild)
		{
			// Skipped only when every IgnorePermissions flag is enabled.
			if (!m_Options.AreAllEnabled(Options.IgnorePermissions))
			{
				if (m_GeneratingScriptActions)
				{
					m_PermissionChangesCalculator.ProcessPermissions(sourceType, targetType, m_Options);

				}
				else if (rebuild && sourceType.Permissions.Any())
				{
					m_PermissionChangesCalculator.AddAlterPermission(sourceType.Permissions);
				}
				else
				{
					m_PermissionChangesCalculator.AddTarget(sourceType.Permissions, targetType.Permissions);
					m_PermissionChangesCalculator.AddAlterPermission(sourceType.Permissions);
				}
			}
		}

		/// <summary>
		/// Clears the way for dropping a type: fields that use it are unbound, and dependent
		/// procedures and functions are dropped. When rebuild is true they are also set up to be
		/// rebound or recreated.
		/// </summary>
		private void CalculateWorkUDTDoDependentBindings(UserDefinedType targetType, bool rebuild)
		{
			var typeName = targetType.Name.ToUpper();
			// Chooses how field types are matched below: exactly, or after converting both sides
			// to upper case.
			var compareStringsCaseSensitive = m_Options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
			// Step 1 - Unbind any dependent fields

			if (!targetType.CLRObject)
			{
				foreach (Table table in targetType.DependentTables)
				{
					if (m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(table))
					{
						foreach (IField targetField in table.Fields)
						{
							// Computed columns are skipped and never unbound.
							if (!targetField.Computed)
							{
								// For example, a field with type PHONE in schema DBO matches type
								// Phone owned by dbo only when case-sensitive definition
								// comparison is off.
								var typesMatch = (compareStringsCaseSensitive && targetField.TypeName == targetType.Name && targetField.TypeSchemaName == targetType.Owner) ||
								                 ((!compareStringsCaseSensitive) && targetField.TypeName.ToUpper() == typeName && targetField.TypeSchemaName.ToUpper() == targetType.Owner.ToUpper());
								
								if (typesMatch)
								{
									// Every matching field gets an unbind entry. A rebind entry is
									// added only when rebuilding.
									m_UdTsToRemoveFromFields.Add(new FieldBinding(targetField, targetType.FullyQualifiedName));
									if (rebuild)
									{
										m_UdTsToRebindToFields.Add(new FieldBinding(targetField, targetType.FullyQualifiedName));
									}
								}
							}
						}
					}
				}
			}
			else if (!rebuild)
			{
				// If there are not other changes running on it, the only thing we can do is drop and re-create, and the
				// script will apparently fail. Although, if everything's running on the table, then it will work out.

				m_Warnings.Add(new Message("ClrTypeUnbindNotPossible",
					"Cannot unbind CLR type",
					targetType,
					WarningSeverity.High,
					"The CLR type {0} needs to be unbound from dependent "
					+ "tables, but this is not possible without data loss. "
					+ "If the tables in question are not selected "
					+ "explicitly the script may fail.",
					targetType.FullyQualifiedName));
			}

			// Step 2 - Drop and re-create dependent procedures
			// We need to drop procedures dependent on the UDT regardless of whether the procedure has different text in each DB
			// i.e. Even if procedures are rebuilt during this UDT change, there are text changes (e.g. statement format changes) that can cause build-time errors
			foreach (StoredProcedure proc in targetType.DependentProcedures)
			{
				if (m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(proc))
				{
					m_DependenciesCollector.AddDependencyForUi(proc, targetType);
					// Drop is queued before any recreate. If the procedure exists only in the
					// target, the other-database lookup returns null and the procedure is dropped
					// but not recreated.
					m_StoredProcedureChangesCalculator.QueueObjectForDrop(proc);
					if (rebuild)
					{
						var sourceProcedure = m_GetObjectFromOtherDb(proc) as StoredProcedure;
						if (sourceProcedure != null)
						{
							// Putting the procedure in ProceduresToCreate makes
							// StoredProcedureChangesCalculator.CalculateWork return early for this
							// pair later, so it is not also altered.
							m_StoredProcedureChangesCalculator.QueueObjectForCreate(sourceProcedure);
							m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceProcedure.ExtendedProperties, null, null);
						}
					}
				}
			}

			// Step 3 - Drop and re-create dependent functions
			foreach (Function function in targetType.DependentFunctions)
			{
				if (m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(function))
				{
					m_DependenciesCollector.AddDependencyForUi(function, targetType);
					// Functions follow the same pattern as procedures: they are queued for drop
					// first, and are recreated only on a rebuild when a counterpart exists in the
					// other database.
					m_FunctionChangesCalculator.QueueObjectForDrop(function);
					if (rebuild)
					{
						var sourceFunction = m_GetObjectFromOtherDb(function) as Function;
						if (sourceFunction != null)
						{
							m_FunctionChangesCalculator.QueueObjectForCreate(sourceFunction);
							m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceFunction.ExtendedProperties, null, null);
						}
					}
				}
			}
		}
	}
}
