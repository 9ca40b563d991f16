/*
 * Turns an EXEC sp_addapprole statement into an application Role plus a same-named Schema owned by
 * that role. CreateApplicationRole reads the role name and password from the call's parameters,
 * matching unnamed ones by place and named ones by name. It builds both objects only when both
 * values were found; otherwise it returns null and sets the schema to null.
 */
using System;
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
	/// Factory for creation of <see cref="Role"/> (AppRole) from a EXEC sp_addapprole call
	/// </summary>
	/// <remarks>
	/// Naming pattern is "FromXXX" where XXX is the file it reads from.
	/// </remarks>
	internal sealed class SpAddApplicationRoleFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;
		private readonly SQLVersion m_MajorVersion;

		public SpAddApplicationRoleFromFolderFactory(bool caseSensitive, Database database, SQLVersion majorVersion)
		{
			m_CaseSensitive = caseSensitive;
			m_Database = database;
			m_MajorVersion = majorVersion;
		}

		[DoNotCaptureVariables]
		public Role CreateApplicationRole(ExecuteProcedureStatement eps, out Schema schema, ScriptSource scriptSource)
		{
			// Each parameter is read as an identifier first, then as a string or Unicode string
			// constant; anything else leaves the value unset.
			IEnumerable<ExecuteProcedureParameter> parameters = eps.Parameters.Cast<ExecuteProcedureParameter>();
			string roleName = null;
			string password = null;
			// pos counts every parameter, named or not, so in EXEC sp_addapprole @rolename = 'R',
			// 'P' the unnamed 'P' sits at position 1 and is taken as the password.
			int pos = 0;
			foreach (var parameter in parameters)
			{
				if (parameter.ParameterName == null)
				{
					switch (pos)
					{
						case 0:
							if (parameter.IdentifierValue != null)
								roleName = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								roleName = parameter.ConstantValue.StringValue;
							break;
						case 1:
							if (parameter.IdentifierValue != null)
								password = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null &&
							         ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								password = parameter.ConstantValue.StringValue;
							break;
					}
				}
				else
				{
					string parameterName = parameter.ParameterName.getText();
					// Named parameters match case-insensitively, names other than these two are
					// ignored, and a later parameter overwrites an earlier one that set the same
					// value.
					switch (parameterName.ToLower())
					{
						case "@rolename":
							if (parameter.IdentifierValue != null)
								roleName = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								roleName = parameter.ConstantValue.StringValue;
							break;
						case "@password":
							if (parameter.IdentifierValue != null)
								password = parameter.IdentifierValue;
							else if (parameter.ConstantValue != null && ((((ConstantType) parameter.ConstantValue.ConstantType) & (ConstantType.stringConst | ConstantType.nString)) != 0))
								password = parameter.ConstantValue.StringValue;
							break;
					}
				}
				pos++;
			}
			Role appRole = null;
			schema = null;
			// A call lacking either the name or the password yields no role, and the out schema is
			// still assigned null.
			if ((roleName != null) && (password != null))
			{
				appRole = new Role(roleName, m_CaseSensitive)
					          {
						          Database = m_Database,
						          AppRole = true,
									       ScriptSource = scriptSource
					          };
				// The schema carries the role's name and lists the role as its owner.
				schema = new Schema(roleName, m_CaseSensitive, m_Database)
					         {
						         Owner = appRole.Name
					         };
			}
			return appRole;
		}
	}
}
