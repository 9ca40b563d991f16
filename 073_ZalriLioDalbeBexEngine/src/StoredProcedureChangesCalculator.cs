/*
 * Turns one source/target stored procedure pair into planned work in the shared
 * StoredProceduresChanges. It queues drops, creates or alters, records each procedure's target,
 * and adds warnings for unreadable content or for types the target may not hold. Permission,
 * extended-property and authorization differences go to the injected calculators. The target side
 * is set to null whenever the procedure is rebuilt instead of altered. In this file, creations are
 * queued only through PrepareProcedureForCreate. CalculateWork calls itself once per side when
 * ViewChangesCalculator.ForceDropCreate demands a drop and create.
 */
using System;
using System.Linq;
using ZalriLio.Legacy;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class StoredProcedureChangesCalculator
    {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly DatatypeMigrationWarningsCalculator m_DatatypeMigrationWarningsCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly StoredProceduresChanges m_StoredProceduresChanges;

        public StoredProcedureChangesCalculator(
            Messages warnings,
            DatatypeMigrationWarningsCalculator datatypeMigrationWarningsCalculator,
            PermissionChangesCalculator permissionChangesCalculator,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator,
            StoredProceduresChanges storedProceduresChanges)
        {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_DatatypeMigrationWarningsCalculator = datatypeMigrationWarningsCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_StoredProceduresChanges = storedProceduresChanges;
            m_Warnings = warnings;
        }

        /// <summary>
        /// A null procedure means it exists only in the target, and a null targetProcedure means it
        /// exists only in the source. mustRebuild lets the caller force a drop and create, but it
        /// is cleared for script-folder targets.
        /// </summary>
        public void CalculateWork(StoredProcedure procedure, StoredProcedure targetProcedure, 
            IDatabase sourceDatabase, IDatabase targetDatabase, Options options, bool mustRebuild)
        {
            IFeatureChecker sourceFeatures = sourceDatabase.GetSupportedFeatures();
            IFeatureChecker targetFeatures = targetDatabase.GetSupportedFeatures();

            // When a drop and create is forced, the pair is split into a create-only call and, if
            // a target exists, a drop-only call. Both calls pass options without
            // DropAndCreateInsteadOfAlter and with mustRebuild false. Nothing else is done for the
            // pair.
            if (ViewChangesCalculator.ForceDropCreate(procedure, targetDatabase, options))
            {
                CalculateWork(procedure, null, sourceDatabase, targetDatabase, options.Except(Options.DropAndCreateInsteadOfAlter), false); // Handle the created procedure
                // The drop pass runs only when the procedure exists in the target.
                if (targetProcedure != null)
                    CalculateWork(null, targetProcedure, sourceDatabase, targetDatabase, options.Except(Options.DropAndCreateInsteadOfAlter), false); // Handle the procedure to be dropped
                return;
            }

            StoredProcedures procsToDrop = m_StoredProceduresChanges.ProceduresToDrop;
            if (procedure == null)
            {
                // On this path targetProcedure is dereferenced below, so at least one side must be
                // non-null.
                procsToDrop.AddIfNotExists(targetProcedure);
                // The dependency warning needs IncludeDependencies, because unreadable content
                // leaves the dropped procedure's dependencies unidentified.
                if (targetProcedure.HasNonRecoverableContent && options.AreAnyEnabled(Options.IncludeDependencies))
                {
                    m_Warnings.Add(new Message("NondecryptableProcedureDeps", targetProcedure, WarningSeverity.Medium,
                                               "The procedure {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
                                               targetProcedure.FullyQualifiedName));
                }
            }
            else
            {
                // for a parameter of variable size, see if the target can hold as much as we can.
                foreach (Parameter sourceParameter in procedure.Parameters)
                {
                    // Each parameter's SQL type and defined size is checked against the target's
                    // features. This runs for creates and alters alike, before any early return
                    // below.
                    m_DatatypeMigrationWarningsCalculator.CalculateWorkCheckDatatypeMigration(procedure, sourceParameter.SqlType,
                        sourceParameter.DefinedSize, targetDatabase.GetSupportedFeatures());
                }

                if (targetProcedure == null)
                {
                    // With IncludeDependencies on, an unreadable new procedure gets both warnings
                    // and is never queued for creation. With it off, the procedure is created
                    // without a warning.
                    if (procedure.HasNonRecoverableContent && options.AreAnyEnabled(Options.IncludeDependencies))
                    {
                        m_Warnings.Add(new Message("NondecryptableProcedure", procedure, WarningSeverity.High,
                                                   "The procedure {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
                                                   procedure.FullyQualifiedName));
                        m_Warnings.Add(new Message("NondecryptableProcedureDeps", procedure, WarningSeverity.Medium,
                                                   "The procedure {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
                                                   procedure.FullyQualifiedName));
                        return;
                    }
                    PrepareProcedureForCreate(procedure, options, sourceDatabase.GetSupportedFeatures(), targetDatabase.GetSupportedFeatures());
                }
                else
                {
                    bool targetDatabaseIsScriptFolder = targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder;
                    // Script-folder targets are never rebuilt. Clearing mustRebuild here also
                    // makes the rebuild test below false for them, so every difference becomes an
                    // alter.
                    if (targetDatabaseIsScriptFolder)
                    {
                        mustRebuild = false;
                    }
                    // A procedure already queued for creation gets no alter, permission,
                    // extended-property or authorization work from this call.
                    if (m_StoredProceduresChanges.ProceduresToCreate.Contains(procedure))
                    {
                        return;
                    }
                    var procTargets = m_StoredProceduresChanges.StoredProcTargets;
                    /* Handle lacking programmability rights or unsupported objects */
                    if (procedure.HasNonRecoverableContent || targetProcedure.HasNonRecoverableContent)
                    {
                        // When either side is unreadable, the contents are not compared and no
                        // drop, create or alter is queued, only warnings. Permissions, properties
                        // and authorization are still compared below unless mustRebuild is set.
                        m_Warnings.Add(new Message("NondecryptableProcedure", procedure, WarningSeverity.High,
                                                   "The procedure {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
                                                   procedure.FullyQualifiedName));
                        if (options.AreAnyEnabled(Options.IncludeDependencies))
                            m_Warnings.Add(new Message("NondecryptableProcedureDeps", procedure,
                                                       WarningSeverity.Medium,
                                                       "The procedure {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
                                                       procedure.FullyQualifiedName));
                    }
                    else if (mustRebuild ||
                             !procedure.Equals(targetProcedure,
                                               options.Plus(
                                                   new[]
                                                       {
                                                           Options.IgnorePermissions, Options.IgnoreExtendedProperties,
                                                           Options.IgnoreSchemaObjectAuthorization
                                                       })))
                    {
                        // A rebuild happens for a live target when either side is natively
                        // compiled, when the CLR flags differ (the XOR), or when the caller asked
                        // for one. Example: a CLR source against a plain target gives true ^ false
                        // = true, so the target is dropped and the source created. Two plain
                        // procedures with changed bodies are altered instead.
                        if (((procedure.NativelyCompiled || targetProcedure.NativelyCompiled) && !targetDatabaseIsScriptFolder) ||
                            (!targetDatabaseIsScriptFolder && ((targetProcedure.CLRObject ^ procedure.CLRObject) | mustRebuild)))
                        {
                            // modifying a natively compiled procedure or changing between CLR and non-CLR
                            // must rebuild it. Otherwise, we can alter it
                            procsToDrop.AddIfNotExists(targetProcedure);
                            PrepareProcedureForCreate(procedure, options, sourceDatabase.GetSupportedFeatures(), targetDatabase.GetSupportedFeatures());
                            // Setting the flag sends control to the rebuilt-object branch below,
                            // so properties and authorization are compared against null instead of
                            // against the dropped procedure.
                            mustRebuild = true;
                        }
                        else
                        {
                            procTargets[procedure] = targetProcedure;
                            m_StoredProceduresChanges.ProceduresToAlter.Add(procedure);
                        }
                    }

                    // This is the in-place path, reached for alters, for equal bodies and for
                    // unreadable pairs. The permission sets are paired and queued only when they
                    // differ under the options. The target pairing is recorded even when no alter
                    // was queued.
                    if (!mustRebuild)
                    {
                        if (!procedure.Permissions.Equals(targetProcedure.Permissions, options))
                        {
                            m_PermissionChangesCalculator.AddTarget(procedure.Permissions, targetProcedure.Permissions);
                            m_PermissionChangesCalculator.AddAlterPermission(procedure.Permissions);
                        }
                        procTargets[procedure] = targetProcedure;

                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(procedure.ExtendedProperties,
                                                                                      targetProcedure.ExtendedProperties,
                                                                                      options, targetProcedure,
                                                                                      targetProcedure.Database.
                                                                                          GetSupportedFeatures());
                        m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(procedure, targetProcedure,
                                                                                        options);
                    }
                    else
                    {
                        // A rebuilt procedure has its extended properties and authorization
                        // compared against null, as for a new object, using the target database's
                        // features.
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(procedure.ExtendedProperties,
                                                                                      null, options,
                                                                                      null, targetFeatures);
                        m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(procedure, null, options);
                    }
                }
            }
        }

        /// <summary>
        /// Queues a procedure for creation at most once. A second call for the same procedure
        /// returns before any warning, permission or property work is repeated.
        /// </summary>
        public void PrepareProcedureForCreate(StoredProcedure procedure, Options options, IFeatureChecker sourceFeatures, IFeatureChecker targetFeatures)
        {
            StoredProcedures procsToCreate = m_StoredProceduresChanges.ProceduresToCreate;
            if (procsToCreate.Contains(procedure))
                return;
            // A natively compiled procedure is still queued when the target lacks memory-optimized
            // support. The high-severity warning is the only consequence.
            if (procedure.NativelyCompiled && !targetFeatures.SupportsMemoryOptimizedFeatures)
                m_Warnings.Add(new Message("TargetDatabaseUnsupportedNativelyCompiledStoredProcedures", procedure,
                                           WarningSeverity.High,
                                           "The natively compiled stored procedure {0} is not supported in database versions older than SQL Server 2014 or in Microsoft Azure SQL Databases.",
                                           procedure.FullyQualifiedName));
            procsToCreate.AddIfNotExists(procedure);
            // Only a procedure that carries permissions has them passed on for alteration.
            if (procedure.Permissions.Any())
                m_PermissionChangesCalculator.AddAlterPermission(procedure.Permissions);

            // Extended-property alters already queued for this procedure are first converted to
            // deletes. Then all of its properties are compared against null as if newly added.
            m_ExtendedPropertyChangesCalculator.ConvertAltersToDeletesForSpecifiedObject(procedure, options);
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(procedure.ExtendedProperties, null, options,
                                                                          null, targetFeatures);
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(procedure, null, options);
        }
    }
}
