/*
 * Decides what deployment work a pair of matching stored procedures needs: drop, create, alter,
 * rebuild (drop plus create), or only sub-object changes (permissions, extended properties,
 * authorization). CalculateWork picks the case from which side is null, the options and the real
 * definition differences, and then calls the Queue methods. Those methods record procedures in the
 * shared StoredProceduresChanges lists and pass sub-objects to the permission, extended-property
 * and authorization calculators. QueueObjectForDrop, QueueObjectForCreate and
 * QueueObjectForNonSelectedRebuild are internal, so the user-defined type calculator can also
 * queue dependent procedures. Each of these three does nothing if the procedure is already in its
 * list.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	/// <summary>
	/// Turns one source/target procedure comparison into entries in the shared change lists and
	/// calls to the sub-object calculators.
	/// </summary>
	internal class StoredProcedureChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly StoredProceduresChanges m_StoredProceduresChanges;
		private readonly DatatypeMigrationWarningsCalculator m_DatatypeMigrationWarningsCalculator;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
		private readonly Options m_Options;
		private readonly Model.SqlServerVersioning.IFeatureChecker m_TargetFeatures;
		/// <summary>
		/// When true, rebuilds are not forced for native compilation, CLR changes or mustRebuild,
		/// and drop-and-create is not forced by the option.
		/// </summary>
		private readonly bool m_GeneratingScriptActions;

		public StoredProcedureChangesCalculator(Messages warnings, StoredProceduresChanges storedProceduresChanges, DatatypeMigrationWarningsCalculator datatypeMigrationWarningsCalculator, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, Options options, Model.SqlServerVersioning.IFeatureChecker targetFeatures, bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_StoredProceduresChanges = storedProceduresChanges;
			m_DatatypeMigrationWarningsCalculator = datatypeMigrationWarningsCalculator;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
			m_Options = options;
			m_TargetFeatures = targetFeatures;
			m_GeneratingScriptActions = generatingScriptActions;
		}

		#region IChangesCalculator Members

		/// <summary>
		/// Either argument may be null or not a StoredProcedure. The checks are ordered: forced
		/// drop-and-create first, then one-sided drops and creates, then the already-queued guard,
		/// then forced rebuild, then the difference checks.
		/// </summary>
		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool mustRebuild = false)
		{
			var sourceProcedure = sourceObject as StoredProcedure;
			var targetProcedure = targetObject as StoredProcedure;

			// With DropAndCreateInsteadOfAlter set, any procedure that exists in the source is
			// recreated rather than altered, even if it has no differences.
			if (m_Options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter) && !m_GeneratingScriptActions && sourceProcedure != null)
			{
				QueueObjectForCreate(sourceProcedure);
				QueueObjectForDrop(targetProcedure ?? sourceProcedure);
				return;
			}

			if (sourceProcedure == null)
			{
				QueueObjectForDrop(targetProcedure);
				return;
			}
			if (targetProcedure == null)
			{
				QueueObjectForCreate(sourceProcedure);
				return;
			}
			// Naive handling made to work with rebind functionality in UserDefinedTypeChangesCalculator. For cleanliness,
			// this logic should perhaps be moved into there and out of this unrelated class.
			if (m_StoredProceduresChanges.ProceduresToCreate.Contains(sourceProcedure))
			{
				// A procedure already queued for create, for example by a type rebuild that
				// recreates dependent procedures, gets no alter or sub-object work here.
				return;
			}
			if (mustRebuild && !m_GeneratingScriptActions)
			{
				QueueObjectForRebuild(sourceProcedure, targetProcedure);
				return;
			}

			// Permissions, extended properties and authorization are left out of this comparison,
			// so a pair that differs only in these counts as equal and goes to the sub-object
			// branch.
			bool hasRealDifferences = !sourceProcedure.Equals(targetProcedure, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization));
			if (hasRealDifferences)
			{
				// XOR forces a rebuild only when exactly one side is CLR. For example, source CLR
				// true and target false gives true, so the procedure is rebuilt. Both CLR gives
				// false, so an alter is allowed unless either side is natively compiled.
				bool mustRebuildProcedure = !m_GeneratingScriptActions && (sourceProcedure.NativelyCompiled || targetProcedure.NativelyCompiled || targetProcedure.CLRObject ^ sourceProcedure.CLRObject);
				if (mustRebuildProcedure)
				{
					QueueObjectForRebuild(sourceProcedure, targetProcedure);
				}
				else
				{
					QueueObjectForAlter(sourceProcedure, targetProcedure);
				}
			}
			else
			{
				// mustRebuild is true here only when generating script actions, because otherwise
				// the earlier rebuild branch returns. Sub-objects are then queued as new instead
				// of being compared.
				if (mustRebuild)
				{
					QueueSubObjectsForCreate(sourceProcedure);
				}
				else
				{
					QueueSubObjectsForAlter(sourceProcedure, targetProcedure);
				}
			}
		}
		#endregion

		/// <summary>
		/// Adds the warning about unidentifiable dependencies only on the first call for a
		/// procedure, because the Contains check returns before anything is added.
		/// </summary>
		internal void QueueObjectForDrop(StoredProcedure targetProcedure)
		{
			if (m_StoredProceduresChanges.ProceduresToDrop.Contains(targetProcedure))
			{
				return;
			}
			m_StoredProceduresChanges.ProceduresToDrop.AddIfNotExists(targetProcedure);
			if (targetProcedure.HasNonRecoverableContent && m_Options.AreAnyEnabled(Options.IncludeDependencies))
			{
				m_Warnings.Add(new Message("NondecryptableProcedureDeps",
				                           "Procedure cannot be decrypted",
				                           targetProcedure,
				                           WarningSeverity.Low,
				                           "The procedure {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
				                           targetProcedure.FullyQualifiedName));
			}
		}
		/// <summary>
		/// Skips the create entirely when the procedure's content can't be recovered. In that case
		/// AddWarnings has already logged why.
		/// </summary>
		internal void QueueObjectForCreate(StoredProcedure sourceProcedure)
		{
			if (m_StoredProceduresChanges.ProceduresToCreate.Contains(sourceProcedure))
			{
				return;
			}
			bool sourceProcedureIsNonRecoverable = AddWarnings(sourceProcedure, null);
			if (!sourceProcedureIsNonRecoverable)
			{
				m_StoredProceduresChanges.ProceduresToCreate.AddIfNotExists(sourceProcedure);
				if (sourceProcedure.Permissions.Any())
				{
					m_PermissionChangesCalculator.AddAlterPermission(sourceProcedure.Permissions);
				}
				// Called after the permissions are queued and before the extended properties are
				// processed.
				m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(sourceProcedure);

				QueueSubObjectsForCreate(sourceProcedure);
			}
		}
		/// <summary>
		/// A non-recoverable source or target stops the alter before anything is queued.
		/// </summary>
		private void QueueObjectForAlter(StoredProcedure sourceProcedure, StoredProcedure targetProcedure)
		{
			if (AddWarnings(sourceProcedure, targetProcedure))
			{
				return;
			}
			// Queue up alter - store target object for compare
			m_StoredProceduresChanges.StoredProcTargets[sourceProcedure] = targetProcedure;
            m_StoredProceduresChanges.ProceduresToAlter.Add(sourceProcedure);

            QueueSubObjectsForAlter(sourceProcedure, targetProcedure);
		}
		/// <summary>
		/// Drop runs before create. The final sub-object call runs even if QueueObjectForCreate
		/// returned early because the procedure was already queued or could not be recovered.
		/// </summary>
		private void QueueObjectForRebuild(StoredProcedure sourceProcedure, StoredProcedure targetProcedure)
		{
			QueueObjectForDrop(targetProcedure);
			QueueObjectForCreate(sourceProcedure);
            QueueSubObjectsForCreate(sourceProcedure);
		}
		/// <summary>
		/// Queues a target procedure for rebuilding without comparing it to a source, so the
		/// target's own permissions, extended properties and authorization are queued again.
		/// </summary>
		internal void QueueObjectForNonSelectedRebuild(StoredProcedure targetProcedure)
		{
			if (m_StoredProceduresChanges.ProceduresToRebuild.Contains(targetProcedure))
			{
				return;
			}
			// Queue object to have sub-objects created later.
			m_StoredProceduresChanges.ProceduresToRebuild.AddIfNotExists(targetProcedure);

			// Any alter permission already queued for this procedure as parent is removed before
			// the target's permissions are added back.
			m_PermissionChangesCalculator.RemoveAlterPermissionIfParentIs(targetProcedure);
			if (targetProcedure.Permissions.Any())
			{
				m_PermissionChangesCalculator.AddAlterPermission(targetProcedure.Permissions);
			}
			m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(targetProcedure);

			// Remove matching sub-objects and queue for add (if appropriate)
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(targetProcedure.ExtendedProperties, null, null);
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(targetProcedure, null);
		}

		/// <summary>
		/// Returns true if source and/or target objects is non-recoverable
		/// </summary>
		private bool AddWarnings(StoredProcedure sourceProcedure, StoredProcedure targetProcedure)
		{
			if (sourceProcedure != null)
			{
				if (sourceProcedure.HasNonRecoverableContent)
				{
					m_Warnings.Add(new Message("NondecryptableProcedure",
					                           "Procedure cannot be decrypted",
					                           sourceProcedure,
					                           WarningSeverity.High,
					                           "The procedure {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
					                           sourceProcedure.FullyQualifiedName));
					// The Low dependency warning appears only together with the High warning
					// above, and only when dependencies are included.
					if (m_Options.AreAnyEnabled(Options.IncludeDependencies))
					{
						m_Warnings.Add(new Message("NondecryptableProcedureDeps",
						                           "Procedure cannot be decrypted",
						                           sourceProcedure,
						                           WarningSeverity.Low,
						                           "The procedure {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
						                           sourceProcedure.FullyQualifiedName));
					}

					// Returning here skips the native-compilation and parameter datatype checks
					// and the target checks. If both sides are non-recoverable, only the source
					// warnings are logged.
					return true;
				}
				
				// This warning does not make the method return true, so the procedure is still
				// queued.
				if(sourceProcedure.NativelyCompiled && !m_TargetFeatures.SupportsMemoryOptimizedFeatures)
				{
					m_Warnings.Add(new Message("TargetDatabaseUnsupportedNativelyCompiledStoredProcedures",
					               		"Natively compiled stored procedures not supported",
					               		sourceProcedure,
					               		WarningSeverity.High,
					               		"The natively compiled stored procedure {0} is not supported in database versions older than SQL Server 2014 or in Microsoft Azure SQL Databases.",
					               		sourceProcedure.FullyQualifiedName));
				}
				// Each parameter's type and size are checked against the target's features. Any
				// warnings are left to the datatype calculator.
				foreach (Parameter parameter in sourceProcedure.Parameters)
				{
					m_DatatypeMigrationWarningsCalculator.AddUnsupportedDataTypeWarning(sourceProcedure, parameter.SqlType, parameter.DefinedSize, m_TargetFeatures);
				}
			}
			// The target is checked only when the source is null or recoverable.
			// QueueObjectForCreate passes a null target, so only the source matters there.
			if (targetProcedure != null && targetProcedure.HasNonRecoverableContent)
			{
				m_Warnings.Add(new Message("NondecryptableProcedure",
				                           "Procedure cannot be decrypted",
				                           targetProcedure,
				                           WarningSeverity.High,
				                           "The procedure {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
				                           targetProcedure.FullyQualifiedName));
				if (m_Options.AreAnyEnabled(Options.IncludeDependencies))
				{
					m_Warnings.Add(new Message("NondecryptableProcedureDeps",
					                           "Procedure cannot be decrypted",
					                           targetProcedure,
					                           WarningSeverity.Low,
					                           "The procedure {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
					                           targetProcedure.FullyQualifiedName));
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Null is passed for the target side, so there are no target extended properties or
		/// authorization to compare against.
		/// </summary>
		private void QueueSubObjectsForCreate(StoredProcedure sourceProcedure)
		{
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceProcedure.ExtendedProperties, null, null);
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceProcedure, null);
		}

		/// <summary>
		/// Schedules recreation of all targetProcedure sub-objects (matched by name) using
		/// equivalent sub-objects (through procedures) from the other database
		/// </summary>
		private void QueueSubObjectsForAlter(StoredProcedure sourceProcedure, StoredProcedure targetProcedure)
		{
			// Process permissions
			if (!sourceProcedure.Permissions.Equals(targetProcedure.Permissions, m_Options))
			{
				m_PermissionChangesCalculator.AddTarget(sourceProcedure.Permissions, targetProcedure.Permissions);
				m_PermissionChangesCalculator.AddAlterPermission(sourceProcedure.Permissions);
			}

			// The indexer overwrites any earlier entry, so reaching this after QueueObjectForAlter
			// stores the same pair again.
			m_StoredProceduresChanges.StoredProcTargets[sourceProcedure] = targetProcedure;

			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceProcedure.ExtendedProperties, targetProcedure.ExtendedProperties, targetProcedure);
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceProcedure, targetProcedure);
		}
	}
}
