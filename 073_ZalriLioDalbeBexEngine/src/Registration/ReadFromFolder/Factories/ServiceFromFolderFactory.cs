using System.Collections.Generic;
using CreateOrAlter = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	/// <summary>
	/// Factory for creation of <see cref="Service"/> from a file within a given folder
	/// </summary>
	/// <remarks>
	/// Naming pattern is "FromXXX" where XXX is the file it reads from.
	/// </remarks>
	internal sealed class ServiceFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;
		private readonly string m_DefaultUser;
		private readonly int m_Id;
		private readonly string m_DefaultOwner;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceFromFolderFactory"/> class.
		/// </summary>
		/// <param name="caseSensitive">If set to <c>true</c> [case sensitive].</param>
		/// <param name="database">The database.</param>
		/// <param name="defaultUser">The default user.</param>
		/// <param name="id">The id.</param>
		public ServiceFromFolderFactory(bool caseSensitive, Database database, string defaultUser, int id, string defaultOwner)
		{
			m_CaseSensitive = caseSensitive;
			m_Database = database;
			m_DefaultUser = defaultUser;
			m_Id = id;
			m_DefaultOwner = defaultOwner;
		}

		/// <summary>
		/// Creates the <see cref="Service"/>
		/// </summary>
		/// <param name="serviceStatement">The create service statement.</param>
		/// <param name="scriptSource">The script source.</param>
		/// <returns>A new Service instance</returns>
		public Service CreateService(CreateOrAlter.Service serviceStatement, ScriptSource scriptSource)
		{
			var service = new Service(m_CaseSensitive)
				              {
					              Database = m_Database,
					              Name = serviceStatement.NewObjectNode.Object,
				              };
			// Without an explicit owner the service belongs to the default user, not the default
			// owner used for the queue schema.
			if (serviceStatement.Owner == null)
			{
				service.Owner = m_DefaultUser;
			}
			else
			{
				service.Owner = serviceStatement.Owner;
			}
			service.ID = m_Id;
			// Queue must not be null here, or this throws NullReferenceException.
			string queueOwner = serviceStatement.Queue.Schema;
			if (string.IsNullOrEmpty(queueOwner))
			{
				queueOwner = m_DefaultOwner;
			}
			if (serviceStatement.Contracts != null)
			{
				foreach (var contract in serviceStatement.Contracts)
				{
					// The contract list is created lazily, so a service with no contracts keeps a
					// null list rather than an empty one.
					if (service.ContractNamesFromDeserialization == null)
					{
						service.ContractNamesFromDeserialization = new List<string>();
					}
					service.ContractNamesFromDeserialization.Add(contract);
				}
			}
			// We may not have found a schema (when written, schema was optional, in the ast it defaults to 'dbo'), assume default owner if not found
			service.QueueNameFromDeserialization = Utils.BuildFullyQualifiedName(queueOwner, serviceStatement.Queue.Object);
			service.ScriptSource = scriptSource;
			return service;
		}
	}
}
