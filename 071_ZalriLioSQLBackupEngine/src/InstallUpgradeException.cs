/*
 * Defines a family of exception types that carry a message and a separate description, with an
 * optional inner exception. InstallUpgradeException and CannotStartServiceException both derive
 * directly from DescribedException. Every other class here derives from InstallUpgradeException,
 * so one handler for that type receives all of them. Each class exposes the same three
 * constructors and forwards their arguments unchanged to its base, adding no state or behaviour of
 * its own.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// InstallUpgradeException is the shared parent for the installer, version and
	/// missing-component exceptions below, so catching it covers all of them. It does not cover
	/// CannotStartServiceException.
	/// </summary>
	public class InstallUpgradeException : DescribedException
	{
		/// <summary>
		/// The parameterless constructor implicitly runs DescribedException's parameterless
		/// constructor, so any message and description come only from what that base sets.
		/// </summary>
		public InstallUpgradeException()
		{
		}

		public InstallUpgradeException(string message, string description) : base(message, description)
		{
		}

		/// <summary>
		/// The inner exception is forwarded with message and description, so the underlying failure
		/// can be carried along with the descriptive text.
		/// </summary>
		public InstallUpgradeException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	/// <summary>
	/// CannotStartServiceException is a sibling of InstallUpgradeException, not a child. A catch
	/// for InstallUpgradeException lets it propagate, so callers must handle it separately or catch
	/// DescribedException.
	/// </summary>
	public class CannotStartServiceException : DescribedException
	{
		public CannotStartServiceException()
		{
		}

		public CannotStartServiceException(string message, string description) : base(message, description)
		{
		}

		public CannotStartServiceException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	/// <summary>
	/// When handling both, a catch for this subclass must come before a catch for
	/// InstallUpgradeException. C# rejects a catch clause that an earlier clause for a base type
	/// already covers.
	/// </summary>
	public class LocalInstallerNotFoundException : InstallUpgradeException
	{
		public LocalInstallerNotFoundException()
		{
		}

		public LocalInstallerNotFoundException(string message, string description) : base(message, description)
		{
		}

		public LocalInstallerNotFoundException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	public class LocalInstallerNoVersionInfoException : InstallUpgradeException
	{
		public LocalInstallerNoVersionInfoException()
		{
		}

		public LocalInstallerNoVersionInfoException(string message, string description) : base(message, description)
		{
		}

		public LocalInstallerNoVersionInfoException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	public class RemoteInstallerPathException : InstallUpgradeException
	{
		public RemoteInstallerPathException()
		{
		}

		public RemoteInstallerPathException(string message, string description) : base(message, description)
		{
		}

		public RemoteInstallerPathException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	public class InstallerExecutionException : InstallUpgradeException
	{
		public InstallerExecutionException()
		{
		}

		public InstallerExecutionException(string message, string description) : base(message, description)
		{
		}

		public InstallerExecutionException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	/// <summary>
	/// DllVersionException is caught by any handler for InstallUpgradeException, so a handler that
	/// needs to treat version failures differently must catch it explicitly first.
	/// </summary>
	public class DllVersionException : InstallUpgradeException
	{
		public DllVersionException()
		{
		}

		public DllVersionException(string message, string description) : base(message, description)
		{
		}

		public DllVersionException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	/// <summary>
	/// ServiceApplicationVersionException is a sibling of DllVersionException under
	/// InstallUpgradeException, so catching one never catches the other.
	/// </summary>
	public class ServiceApplicationVersionException : InstallUpgradeException
	{
		public ServiceApplicationVersionException()
		{
		}

		public ServiceApplicationVersionException(string message, string description) : base(message, description)
		{
		}

		public ServiceApplicationVersionException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	public class SqlBackupMissingException : InstallUpgradeException
	{
		public SqlBackupMissingException()
		{
		}

		public SqlBackupMissingException(string message, string description) : base(message, description)
		{
		}

		public SqlBackupMissingException(string message, string description, Exception ex) : base(message, description, ex)
		{
		}
	}

	/// <summary>
	/// This and the remaining Sqb classes split their base calls over two lines. They behave
	/// exactly like the one-line constructors above.
	/// </summary>
	public class SqbUtilityMissingException : InstallUpgradeException
	{
		public SqbUtilityMissingException()
		{
		}

		public SqbUtilityMissingException(string message, string description)
			: base(message, description)
		{
		}

		public SqbUtilityMissingException(string message, string description, Exception ex)
			: base(message, description, ex)
		{
		}
	}

	public class SqbMemoryMissingException : InstallUpgradeException
	{
		public SqbMemoryMissingException()
		{
		}

		public SqbMemoryMissingException(string message, string description)
			: base(message, description)
		{
		}

		public SqbMemoryMissingException(string message, string description, Exception ex)
			: base(message, description, ex)
		{
		}
	}

	public class SqbStatusMissingException : InstallUpgradeException
	{
		public SqbStatusMissingException()
		{
		}

		public SqbStatusMissingException(string message, string description)
			: base(message, description)
		{
		}

		public SqbStatusMissingException(string message, string description, Exception ex)
			: base(message, description, ex)
		{
		}
	}

	public class SqbDataMissingException : InstallUpgradeException
	{
		public SqbDataMissingException()
		{
		}

		public SqbDataMissingException(string message, string description)
			: base(message, description)
		{
		}

		public SqbDataMissingException(string message, string description, Exception ex)
			: base(message, description, ex)
		{
		}
	}

	/// <summary>
	/// SqbDirMissingException follows the same pattern: three constructors, no members of its own,
	/// and it is caught by handlers for InstallUpgradeException or DescribedException.
	/// </summary>
	public class SqbDirMissingException : InstallUpgradeException
	{
		public SqbDirMissingException()
		{
		}

		public SqbDirMissingException(string message, string description)
			: base(message, description)
		{
		}

		public SqbDirMissingException(string message, string description, Exception ex)
			: base(message, description, ex)
		{
		}
	}
}
