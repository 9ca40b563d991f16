/*
 * Classifies one synonym as dropped, created, recreated or unchanged, and queues the matching
 * permission, owner and extended property work. A synonym that exists only in the target is
 * dropped. One that exists only in the source is created, with its permissions, properties and
 * owner applied from scratch. When both exist and their definitions differ, the target is dropped
 * and the source recreated; otherwise the three aspects are compared in place. Create and compare
 * paths both warn when the target cannot handle a reference to a three or four part name.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class SynonymChangesCalculator
    {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
        private readonly SynonymsChanges m_SynonymsChanges;

        public SynonymChangesCalculator(Messages warnings, PermissionChangesCalculator permissionChangeCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,   SynonymsChanges synonymsChanges)
        {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangeCalculator = permissionChangeCalculator;
            m_SynonymsChanges = synonymsChanges;
            m_Warnings = warnings;
        }

        public void CalculateWork(Synonym synonym, Synonym targetSynonym, Options options, IFeatureChecker targetFeatures)
        {
            Synonyms missingSynonyms = m_SynonymsChanges.SynonymsToDrop;
            // With no source synonym, the target is only dropped; no warnings or permission work
            // follow.
            if (synonym == null)
            {
                missingSynonyms.AddIfNotExists(targetSynonym);
                return;
            }

            Synonyms changedSynonyms = m_SynonymsChanges.SynonymsToCreate;
            if (targetSynonym == null)
            {
                changedSynonyms.AddIfNotExists(synonym);
                m_PermissionChangeCalculator.AlterPermissionsAfterCreate(synonym, options);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(synonym.ExtendedProperties, null, options, null, targetFeatures);
                m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(synonym, null, options);

                // The same multipart-name check runs again at the end of the other branch, so each
                // path that keeps a synonym is checked.
                if (!targetFeatures.SupportsMultipartNamesInSynonyms && IsMoreThanTwoPartName(synonym.ReferencedName))
                {
                    m_Warnings.Add(new Message("TargetUnsupportedMultiPartName", synonym, WarningSeverity.Error,
                                        "The synonym {0} references a 3 or 4 part name which is not supported in the target database version.",
                                        synonym.FullyQualifiedName));
                }
            }
            else
            {
                // The definition comparison ignores permissions, extended properties and owner,
                // which their own calculators handle. A difference leads to a drop of the target
                // followed by a create of the source.
                if (!synonym.Equals(targetSynonym, options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization)))
                {
                    m_SynonymsChanges.SynonymTargets[synonym] = targetSynonym;
                    missingSynonyms.AddIfNotExists(targetSynonym);
                    changedSynonyms.AddIfNotExists(synonym);
                    // After a recreate, the target's extended properties, owner and permissions
                    // are gone, so they are applied as if the synonym were new.
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(synonym.ExtendedProperties, null, options, null, targetFeatures);
                    m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(synonym, null, options);
                    m_PermissionChangeCalculator.AlterPermissionsAfterCreate(synonym, options);

                }
                else
                {
                    // For an unchanged synonym, properties, owner and permissions are compared
                    // with the target, taking property support from the target synonym's database.
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(synonym.ExtendedProperties, targetSynonym.ExtendedProperties, options, targetSynonym, targetSynonym.Database.GetSupportedFeatures());
                    m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(synonym, targetSynonym, options);
                    m_PermissionChangeCalculator.AlterPermissions(synonym, targetSynonym, options);

                }

                if (!targetFeatures.SupportsMultipartNamesInSynonyms && IsMoreThanTwoPartName(synonym.ReferencedName))
                {
                    m_Warnings.Add(new Message("TargetUnsupportedMultiPartName", synonym, WarningSeverity.Error,
                                        "The synonym {0} references a 3 or 4 part name which is not supported in the target database version.",
                                        synonym.FullyQualifiedName));
                }
            }
        }

        /// <summary>
        /// Counts opening brackets to estimate the name's parts. [srv].[db].[dbo].[t] has four and
        /// [dbo].[t] has two, so only the first is more than two parts. A name written without
        /// brackets counts zero and returns false, and so does null.
        /// </summary>
        private static bool IsMoreThanTwoPartName(string name)
        {
            if (name == null)
                return false;

            return (name.Length - name.Replace("[", "").Length) > 2;
        }
    }
}
