/*
 * Turns an EXEC sp_addrole statement into a database Role together with a same-named Schema owned
 * by that role. ProcessSpAddRoleParameters pulls the role name and owner name out of the call's
 * parameters. CreateRole then builds both objects only when a role name was found, and returns
 * null with a null schema otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Engine.SmartAssembly;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	/// <summary>
	/// Factory for creation of <see cref="Role"/> from a EXEC sp_addrole call
	/// </summary>
	/// <remarks>
	/// Naming pattern is "FromXXX" where XXX is the file it reads from.
	/// </remarks>
	internal sealed class SpAddRoleFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;
		private readonly SQLVersion m_MajorVersion;

		public SpAddRoleFromFolderFactory(bool caseSensitive, Database database, SQLVersion majorVersion)
		{
			m_CaseSensitive = caseSensitive;
			m_Database = database;
			m_MajorVersion = majorVersion;
		}

		public Role CreateRole(ExecuteProcedureStatement eps, out Schema schema, ScriptSource scriptSource)
		{
			IEnumerable<ExecuteProcedureParameter> parameters = eps.Parameters.Cast<ExecuteProcedureParameter>();
			string roleName;
			string ownerName;
			ProcessSpAddRoleParameters(parameters, out roleName, out ownerName);
			Role role = null;
			schema = null;
			// The owner is optional, so only the role name decides whether anything is built.
			if (roleName != null)
			{
				role = new Role(roleName, m_CaseSensitive)
					       {
						       Database = m_Database,
						       Owner = ownerName,
									    ScriptSource = scriptSource
					       };
				// The schema takes the role's name and lists the role as its owner.
				schema = new Schema(roleName, m_CaseSensitive, m_Database)
					         {
						         Owner = role.Name
					         };
			}
			return role;
		}

		private static void ProcessSpAddRoleParameters(IEnumerable<ExecuteProcedureParameter> parameters, out string roleName,
		                                               out string ownerName)
		{
			roleName = null;
			// The owner starts as "dbo" and keeps that value unless a parameter supplies one.
			ownerName = "dbo";
			// pos counts named parameters too, so an unnamed value after a named one is matched by
			// its place in the whole list; in EXEC sp_addrole @rolename = 'R', 'O' the 'O' is at
			// position 1 and becomes the owner.
			int pos = 0;
			foreach (var parameter in parameters)
			{
				if (parameter.ParameterName == null)
				{
					switch (pos)
					{
						case 0:
							// An identifier wins over a constant, and a constant counts only if it
							// is a string or Unicode string, so a numeric literal leaves the value
							// as it was.
							if (parameter.IdentifierValue != null)
								roleName = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								roleName = parameter.ConstantValue.StringValue;
							break;
						case 1:
							if (parameter.IdentifierValue != null)
								ownerName = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null &&
							         ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								ownerName = parameter.ConstantValue.StringValue;
							break;
					}
				}
				else
				{
					string parameterName = parameter.ParameterName.getText();
					// Names compare case-insensitively; unknown names are skipped, and a repeated
					// value overwrites the earlier one.
					switch (parameterName.ToLower())
					{
						case "@rolename":
							if (parameter.IdentifierValue != null)
								roleName = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								roleName = parameter.ConstantValue.StringValue;
							break;
						case "@ownername":
							if (parameter.IdentifierValue != null)
								ownerName = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								ownerName = parameter.ConstantValue.StringValue;
							break;
					}
				}
				pos++;
			}
		}
	}
}
