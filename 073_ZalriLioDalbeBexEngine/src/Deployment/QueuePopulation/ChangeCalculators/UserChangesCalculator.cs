/*
 * Decides drop, create or alter work for each pair of source and target database users and records
 * warnings about them in the shared message list. Warnings about missing logins and unsupported
 * user types are added first and never stop processing. A user is created when the target lacks
 * it, or in script mode when the target user has no ScriptSource; a drop is always queued with a
 * warning. An alter compares extended properties, then user properties and permissions unless
 * options ignore them; differences that cannot be synchronized only produce a severe warning,
 * while default schema and database-level permission differences queue the user for alter with its
 * target recorded in UserTargets.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class UserChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly UsersChanges m_UsersChanges;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
		private readonly Options m_Options;
		private readonly IFeatureChecker m_TargetFeatures;
		private readonly bool m_GeneratingScriptActions;

		public UserChangesCalculator(Messages warnings, UsersChanges usersChanges, PermissionChangesCalculator permissionChangeCalculator,
		                             ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options, IFeatureChecker targetFeatures, bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_UsersChanges = usersChanges;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_PermissionChangeCalculator = permissionChangeCalculator;
			m_Options = options;
			m_TargetFeatures = targetFeatures;
			m_GeneratingScriptActions = generatingScriptActions;
		}

		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourceUser = sourceObject as User;
			var targetUser = targetObject as User;

			// Warnings are checked for both sides before the action is chosen, so they appear
			// whichever branch runs.
			AddUserWarnings(sourceUser, targetUser);
			if (sourceUser == null) QueueObjectForDrop(targetUser);
			else if (targetUser == null || (m_GeneratingScriptActions && targetUser.ScriptSource == null)) QueueObjectForCreate(sourceUser);
			else QueueObjectForAlter(sourceUser, targetUser);
		}

		private void QueueObjectForDrop(User targetUser)
		{
			// The message warns that owned objects are not selected automatically; only the user
			// itself is queued here.
			m_Warnings.Add(new Message("UserDrop", "User drop", targetUser, WarningSeverity.Warning, "Dropping a user is a potentially dangerous operation. Dependencies for the {0} user are not selected automatically. If you are sure you want to drop this user please select the objects that belong to this user manually.", targetUser.FullyQualifiedName));
			m_UsersChanges.UsersToDrop.AddIfNotExists(targetUser);
		}

		private void QueueObjectForCreate(User sourceUser)
		{
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceUser.ExtendedProperties, null, null);
			m_UsersChanges.UsersToCreate.AddIfNotExists(sourceUser);
			// Permissions for a new user are skipped when IgnoreUsers is enabled.
			if (!m_Options.AreAllEnabled(Options.IgnoreUsers)) m_PermissionChangeCalculator.AlterPermissionsAfterCreate(sourceUser);
		}

		private void QueueObjectForAlter(User sourceUser, User targetUser)
		{
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceUser.ExtendedProperties, targetUser.ExtendedProperties, targetUser);
			if (!m_Options.AreAllEnabled(Options.IgnoreUserProperties))
			{
				// A change of user type, or a different certificate or asymmetric key between
				// users of the same kind, cannot be synchronized; for example, a CertificateUser
				// in the source and an AsymmetricKeyUser in the target only raise this severe
				// warning and queue nothing.
				if (sourceUser.UserType != targetUser.UserType ||
				    (sourceUser.UserType == UserType.AsymmetricKeyUser && targetUser.UserType == UserType.AsymmetricKeyUser && !Utils.IdenticalStrings(sourceUser.AsymmetricKey, targetUser.AsymmetricKey, m_Options)) ||
				    (sourceUser.UserType == UserType.CertificateUser && targetUser.UserType == UserType.CertificateUser && !Utils.IdenticalStrings(sourceUser.Certificate, targetUser.Certificate, m_Options)))
					m_Warnings.Add(new Message("UserWithUnsyncableDiffs", "Invalid user properties", sourceUser, WarningSeverity.Severe, "The user {0} has properties that cannot be synchronized.", sourceUser.Name));
				// A default schema change is queued only when both sides have one, so a schema
				// present on just one side is left alone.
				if (sourceUser.DefaultSchema != targetUser.DefaultSchema && sourceUser.DefaultSchema != null && targetUser.DefaultSchema != null)
				{
					// The target is recorded with every alter so later steps can compare against
					// it.
					m_UsersChanges.UserTargets[sourceUser] = targetUser;
					m_UsersChanges.UsersToAlter.AddIfNotExists(sourceUser);
				}
			}
			// Permissions are handled only when neither IgnorePermissions nor IgnoreUsers is
			// enabled.
			if (!m_Options.AreAllEnabled(Options.IgnorePermissions))
			{
				if (!m_Options.AreAllEnabled(Options.IgnoreUsers))
				{
					// Database-level permission differences need an alter of the user itself;
					// object permissions go to the permission calculator below.
					if (!sourceUser.DatabaseLevelPermissions.Equals(targetUser.DatabaseLevelPermissions, m_Options))
					{
						m_UsersChanges.UserTargets[sourceUser] = targetUser;
						m_UsersChanges.UsersToAlter.AddIfNotExists(sourceUser);
					}
					m_PermissionChangeCalculator.ProcessPermissions(sourceUser, targetUser);
				}
			}
		}

		private void AddUserWarnings(User sourceUser, User targetUser)
		{
			// Windows and SQL users without a login name get a severe warning; the guest user is
			// excluded, and ToUpper makes that match case-insensitive.
			if (sourceUser != null && string.IsNullOrEmpty(sourceUser.LoginName) && (sourceUser.UserType == UserType.WindowsUser || sourceUser.UserType == UserType.SqlUser) && (sourceUser.Name.ToUpper() != "GUEST"))
					m_Warnings.Add(new Message("UserWithCorruptLoginInSource", "Corrupt Login", sourceUser, WarningSeverity.Severe, "The user {0} does not have an associated login. If the user was not defined with WITHOUT LOGIN then the source database is in an inconsistent state. Please fix this by using sp_change_users_login.", sourceUser.Name));
			if (targetUser != null && string.IsNullOrEmpty(targetUser.LoginName) && (targetUser.UserType == UserType.WindowsUser || targetUser.UserType == UserType.SqlUser) && (targetUser.Name.ToUpper() != "GUEST"))
					m_Warnings.Add(new Message("UserWithCorruptLoginInTarget", "Corrupt Login", targetUser, WarningSeverity.Severe, "The user {0} does not have an associated login. If the user was not defined with WITHOUT LOGIN then the target database is in an inconsistent state. Please fix this by using sp_change_users_login.", targetUser.Name));
			// A target without non-SQL user support gets an error for each such source user,
			// naming the user type rather than the user.
			if (sourceUser != null && !m_TargetFeatures.SupportsNonSqlUsers && sourceUser.UserType != UserType.SqlUser)
				m_Warnings.Add(new Message("TargetUnsupportedUserType", "User defined type not supported", sourceUser, WarningSeverity.Error, "The user type {0} is not supported in the target database version.", System.Enum.GetName(typeof(UserType), sourceUser.UserType)));
		}
	}
}
