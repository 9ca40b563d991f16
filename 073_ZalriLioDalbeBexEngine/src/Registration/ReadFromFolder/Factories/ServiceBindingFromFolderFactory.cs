using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	/// <summary>
	/// Factory for creation of <see cref="ServiceBinding"/> from a file within a given folder
	/// </summary>
	/// <remarks>
	/// Naming pattern is "FromXXX" where XXX is the file it reads from.
	/// </remarks>
	internal sealed class ServiceBindingFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;
		private readonly string m_DefaultUser;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceBindingFromFolderFactory"/> class.
		/// </summary>
		/// <param name="caseSensitive">If set to <c>true</c> [case sensitive].</param>
		/// <param name="database">The database.</param>
		/// <param name="defaultUser">The default user.</param>
		public ServiceBindingFromFolderFactory(bool caseSensitive, Database database, string defaultUser)
		{
			m_CaseSensitive = caseSensitive;
			m_Database = database;
			m_DefaultUser = defaultUser;
		}

		/// <summary>
		/// Creates the <see cref="ServiceBinding"/>
		/// </summary>
		public ServiceBinding CreateServiceBinding(RemoteServiceBinding rsbStatement, ScriptSource scriptSource)
		{
			var serviceBinding = new ServiceBinding(m_CaseSensitive)
				                     {
					                     Database = m_Database,
					                     Name = rsbStatement.NewObjectNode.Object,
				                     };
			// Without an explicit owner the binding belongs to the default user.
			if (rsbStatement.Owner == null)
			{
				serviceBinding.Owner = m_DefaultUser;
			}
			else
			{
				serviceBinding.Owner = rsbStatement.Owner;
			}
			serviceBinding.RemoteService = rsbStatement.Service;
			serviceBinding.UserName = rsbStatement.UserName;
			serviceBinding.Anonymous = rsbStatement.Anonymous;
			serviceBinding.ScriptSource = scriptSource;
			return serviceBinding;
		}
	}
}
