/*
 * Plans work for one database user pair. A user found only in the target is dropped with a
 * low-severity warning. A user found only in the source, or one whose script-folder counterpart
 * has no script source, is created along with its extended properties and, unless users are
 * ignored, its permissions. For a paired user, it compares extended properties, warns about
 * differences that cannot be synchronized, and queues an alter when the default schema or the
 * database-level permissions differ. UserTargets is set before each alter is queued.
 */
using System;
using ZalriLio.Legacy;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class UserChangesCalculator
    {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
        private readonly UsersChanges m_UsersChanges;

        public UserChangesCalculator(Messages warnings, PermissionChangesCalculator permissionChangeCalculator,
                                     ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
                                     UsersChanges usersChanges)
        {
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangeCalculator = permissionChangeCalculator;
            m_UsersChanges = usersChanges;
            m_Warnings = warnings;
        }

        /// <summary>
        /// The extended-property comparison for a paired user runs before the IgnoreUserProperties
        /// check, so property differences are planned even when user properties are ignored.
        /// </summary>
        public void CalculateWork(User user, User targetUser, IDatabase targetDatabase, Options options)
        {
            var targetFeatures = targetDatabase.GetSupportedFeatures();

            if (user == null)
            {
                // Dropping a user warns but selects none of its dependent objects. Those must be
                // picked by hand.
                m_Warnings.Add(new Message("UserDrop", targetUser, WarningSeverity.Low,
                                           "Dropping a user is a potentially dangerous operation. Dependencies for the {0} user are not " +
                                           "selected automatically. If you are sure you want to drop this user please select the " +
                                           "objects that belong to this user manually.",
                                           targetUser.FullyQualifiedName));

                m_UsersChanges.UsersToDrop.AddIfNotExists(targetUser);
                return;
            }

            // An unsupported user type only raises a high-severity warning. The user is still
            // created or compared below.
            if (!targetFeatures.SupportsNonSqlUsers && user.UserType != UserType.SqlUser)
            {
                m_Warnings.Add(new Message("TargetUnsupportedUserType", user, WarningSeverity.High,
                                           "The user type {0} is not supported in the target database version.",
                                           Enum.GetName(typeof(UserType), user.UserType)));
            }

            // A script-folder target user with no ScriptSource is treated like a missing one, so
            // the source user is created rather than compared.
            if (targetUser == null || (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder && targetUser.ScriptSource == null))
            {
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(user.ExtendedProperties, null, options,
                                                                              null, targetFeatures);
                m_UsersChanges.UsersToCreate.AddIfNotExists(user);
                // Permissions after creation are skipped only when IgnoreUsers is enabled.
                if (!options.AreAllEnabled(Options.IgnoreUsers))
                    m_PermissionChangeCalculator.AlterPermissionsAfterCreate(user, options);
                return;
            }

            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(user.ExtendedProperties,
                                                                          targetUser.ExtendedProperties,
                                                                          options, targetUser,
                                                                          targetUser.Database.GetSupportedFeatures());
            var userTargets = m_UsersChanges.UserTargets;
            Users usersToAlter = m_UsersChanges.UsersToAlter;
            if (!options.AreAllEnabled(Options.IgnoreUserProperties))
            {
                // A change of user type, or a different asymmetric key or certificate between
                // users of the same type, only produces a warning. None of these queue an alter.
                // For example, a certificate user against a SQL user warns and nothing more.
                if (user.UserType != targetUser.UserType
                    || ((user.UserType == UserType.AsymmetricKeyUser
                         && targetUser.UserType == UserType.AsymmetricKeyUser
                         && !Utils.IdenticalStrings(user.AsymmetricKey, targetUser.AsymmetricKey, options))
                        || (user.UserType == UserType.CertificateUser
                            && targetUser.UserType == UserType.CertificateUser
                            && !Utils.IdenticalStrings(user.Certificate, targetUser.Certificate, options))))
                {
                    m_Warnings.Add(new Message("UserWithUnsyncableDiffs", user, WarningSeverity.Medium,
                                               "The user {0} has properties that cannot be synchronized.", user.Name));
                }

                // An alter is queued only when both default schemas are set and differ. If either
                // side has no default schema, nothing is queued for it.
                if (user.DefaultSchema != targetUser.DefaultSchema && user.DefaultSchema != null &&
                    targetUser.DefaultSchema != null)
                {
                    userTargets[user] = targetUser;
                    usersToAlter.AddIfNotExists(user);
                }
            }

            // Both IgnorePermissions and IgnoreUsers must be off. Then differing database-level
            // permissions queue the user for alteration, and object permissions are compared
            // separately.
            if (!options.AreAllEnabled(Options.IgnorePermissions) && !options.AreAllEnabled(Options.IgnoreUsers))
            {
                if (!user.DatabaseLevelPermissions.Equals(targetUser.DatabaseLevelPermissions, options))
                {
                    userTargets[user] = targetUser;
                    usersToAlter.AddIfNotExists(user);
                }
                m_PermissionChangeCalculator.AlterPermissions(user, targetUser, options);
            }
        }
    }
}
