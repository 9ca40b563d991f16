/*
 * Supplies two per-user GUID identifiers that are kept in the current-user hive, and creates and
 * saves a new one when none is stored. Either property calls Initialize lazily on first read.
 * Initialize reads or creates the "productuser" and "featureuser" values through the registry
 * provider, then marks the instance as initialized. A registry failure is logged and leaves that
 * identifier null.
 */
namespace ZalriLio.Usage.Client.DefaultProviders
{
	using System;

	internal sealed class DefaultUserIdProvider : IUserIdProvider
	{
		private readonly IRegistryProvider m_RegistryProvider;
		private readonly IUsageLogger m_Logger;
		private bool m_Initialized;

		private string m_PurUserId;
		private string m_FurUserId;

		public DefaultUserIdProvider(IRegistryProvider registryProvider, IUsageLogger logger)
		{
			if (registryProvider == null)
				throw new ArgumentNullException(nameof(registryProvider));
			if (logger == null)
				throw new ArgumentNullException(nameof(logger));

			this.m_RegistryProvider = registryProvider;
			this.m_Logger = logger;
		}

		public string IdentifyingUserId
		{
			get
			{
				if (!this.m_Initialized)
					this.Initialize();
				return this.m_PurUserId;
			}
		}

		public string NonIdentifyingUserId
		{
			get
			{
				if (!this.m_Initialized)
					this.Initialize();
				return this.m_FurUserId;
			}
		}

		private void Initialize()
		{
			this.m_PurUserId = this.GetOrSetGuidInUserHive(@"productuser");
			this.m_FurUserId = this.GetOrSetGuidInUserHive(@"featureuser");

			// The flag is set even when a lookup failed, so a null identifier is cached and the
			// registry is not read again for this instance.
			this.m_Initialized = true;
		}

		private string GetOrSetGuidInUserHive(string keyName)
		{
			try
			{
				var userId = this.m_RegistryProvider.GetValueCurrentUser(keyName)?.Trim();
				// A value of only whitespace trims to empty and is replaced; the "D" format gives
				// 32 hex digits separated by hyphens.
				if (string.IsNullOrEmpty(userId))
				{
					userId = Guid.NewGuid().ToString(@"D");
					this.m_RegistryProvider.SetValueCurrentUser(keyName, userId);
				}

				return userId;
			}
			catch (RegistryAccessException ex)
			{
				this.m_Logger.LogRegistryAccessError(keyName, ex);
				return null;
			}
		}
	}
}
