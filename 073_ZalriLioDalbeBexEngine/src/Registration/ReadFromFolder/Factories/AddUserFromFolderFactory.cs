/*
 * Pulls a login name, a name-in-database and a group name out of the parameters of a parsed
 * procedure call. An unnamed parameter is matched by its position, and a named one by its
 * lower-cased name. For each match, a scalar constant's string is taken first, then an identifier
 * value.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	internal sealed class AddUserFromFolderFactory
	{
		public void CreateUserToAdd(IEnumerable<ExecuteProcedureParameter> parameters, out string loginName,
																   out string nameInDb, out string groupName)
		{
			// Every output starts null, so an argument that is never supplied or never matched
			// stays null.
			loginName = null;
			nameInDb = null;
			groupName = null;
			int positionalArguments = 0;
			// If two parameters map to the same output, the later one overwrites the earlier, as
			// long as it carries a scalar constant or an identifier.
			foreach (ExecuteProcedureParameter parameter in parameters)
			{
				// Depending on whether our arguments are positional or not, we have to access the
				// right parts of the arguments AST 
				if (parameter.ParameterName == null)
				{
					// Positions above 2 match no case and are skipped without error.
					switch (positionalArguments)
					{
						case 0:
							// The flag test lets through only constants whose type includes the
							// scalar bit; any other constant falls back to the identifier check.
							if (parameter.ConstantValue != null &&
								(parameter.ConstantValue.ConstantType & ConstantType.ScalarValue) != 0)
								loginName = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								loginName = parameter.IdentifierValue;
							break;
						case 1:
							if (parameter.ConstantValue != null &&
								(parameter.ConstantValue.ConstantType & ConstantType.ScalarValue) != 0)
								nameInDb = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								nameInDb = parameter.IdentifierValue;
							break;
						case 2:
							if (parameter.ConstantValue != null &&
								(parameter.ConstantValue.ConstantType & ConstantType.ScalarValue) != 0)
								groupName = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								groupName = parameter.IdentifierValue;
							break;
					}
				}
				else
				{
					// Lower-casing makes the name match case-insensitive, so "@GrpName" still
					// reaches the "@grpname" case.
					string argumentName = parameter.ParameterName.getText().ToLower();
					switch (argumentName)
					{
						case "@loginame":
							if (parameter.ConstantValue != null &&
								(parameter.ConstantValue.ConstantType & ConstantType.ScalarValue) != 0)
								loginName = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								loginName = parameter.IdentifierValue;
							break;
						case "@name_in_db":
							if (parameter.ConstantValue != null &&
								(parameter.ConstantValue.ConstantType & ConstantType.ScalarValue) != 0)
								nameInDb = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								nameInDb = parameter.IdentifierValue;
							break;
						case "@grpname":
							if (parameter.ConstantValue != null &&
								(parameter.ConstantValue.ConstantType & ConstantType.ScalarValue) != 0)
								groupName = parameter.ConstantValue.StringValue;
							else if (parameter.IdentifierValue != null)
								groupName = parameter.IdentifierValue;
							break;
					}
				}
				// The counter also advances for named parameters, so a named parameter followed by
				// an unnamed one puts the unnamed one at position 1, which sets nameInDb.
				positionalArguments++;
			}
		}
	}
}
