/*
 * Sorts a source/target asymmetric key pair into drop, create or alter work in the shared
 * AsymmetricKeysChanges, unless certificates and crypto keys are ignored. A missing source drops
 * the target key, and a missing target queues a create together with a severe warning. When both
 * exist, the keys are compared and their permissions are then passed to
 * PermissionChangesCalculator.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
	internal class AsymmetricKeyChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly AsymmetricKeysChanges m_AsymmetricKeysChanges;

		public AsymmetricKeyChangesCalculator(Messages warnings, PermissionChangesCalculator permissionChangesCalculator, AsymmetricKeysChanges asymmetricKeysChanges)
		{
			m_AsymmetricKeysChanges = asymmetricKeysChanges;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_Warnings = warnings;
		}

		public void CalculateWork(AsymmetricKey asymmetricKey, AsymmetricKey targetAsymmetricKey, Options options)
		{
			if (options.AreAnyEnabled(Options.IgnoreCertificatesAndCryptoKeys))
				return;
			if (asymmetricKey == null)
			{
						m_AsymmetricKeysChanges.AsymmetricKeysToDrop.AddIfNotExists(targetAsymmetricKey);
			}
			else if (targetAsymmetricKey == null)
			{
				m_AsymmetricKeysChanges.AsymmetricKeysToCreate.AddIfNotExists(asymmetricKey);

				const WarningSeverity newBadness = WarningSeverity.Severe;
				m_Warnings.Add(new Message("AsymmetricKeyCannotBeRecreated", asymmetricKey, newBadness,
				                           "The asymmetric key [{0}] cannot be recreated. The script may fail.",
				                           asymmetricKey.Name));
			}
			else
			{
				// Permissions and owners are left out of this check. A match maps the key to its
				// target and queues an alter; any other difference only adds the severe warning
				// and queues nothing.
				if (asymmetricKey.Equals(targetAsymmetricKey, options.Plus(Options.IgnorePermissions, Options.IgnoreOwners)))
				{
				    m_AsymmetricKeysChanges.AsymmKeyTargets[asymmetricKey] = targetAsymmetricKey;
				    m_AsymmetricKeysChanges.AsymmetricKeysToAlter.AddIfNotExists(asymmetricKey);
					
				}
			    else
				{
					const WarningSeverity newBadness = WarningSeverity.Severe;
					m_Warnings.Add(new Message("AsymmetricKeyCannotBeRecreated", asymmetricKey, newBadness,
							   "The asymmetric key [{0}] cannot be recreated. The script may fail.",
							   asymmetricKey.Name));
				}
				
				// Runs for every pair where both keys exist, whatever the comparison above
				// decided.
				m_PermissionChangesCalculator.AlterPermissions(asymmetricKey, targetAsymmetricKey, options);
			}
		}
	}
}
