using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ModelFactory.Functions;
using ZalriLio.Shared.SQL.Server;
using AstAggregate = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Aggregate;
using AstFunction = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Function;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// The model of a function read from a CREATE FUNCTION or CREATE AGGREGATE statement: its
    /// name, owner (the script's default owner when the name has no schema), a new identifier and
    /// its kind. A function's text is kept under its own identifier; parameters, return type and
    /// the text itself are added by the caller.
    /// </summary>
    internal sealed class FunctionFactory
    {
        private readonly bool m_CaseSensitive;
        private readonly SQLVersion m_ServerMajorVersion;
        private readonly ISystemFunctionsProvider m_SystemFunctionsProvider;

        public FunctionFactory(bool caseSensitive, SQLVersion serverMajorVersion, ISystemFunctionsProvider systemFunctionsProvider)
        {
            m_CaseSensitive = caseSensitive;
            m_ServerMajorVersion = serverMajorVersion;
            m_SystemFunctionsProvider = systemFunctionsProvider;
        }

        public Function CreateFunction(Database database, AstFunction functionAst, ScriptDatabaseInformation dbInfo, IdentifierGenerator identifierGenerator)
        {
            var function = Create(database, functionAst.NewObjectNode, dbInfo, identifierGenerator);
            function.FunctionType = functionAst.NewObjectType == SqlObjectType.TableFunction ? FunctionType.Table : FunctionType.Scalar;
            function.TextID = function.SysobjectID;
            function.QuotedIdentifierOn = functionAst.QuotedIdentifiers;
            function.AnsiNullsOn = functionAst.AnsiNulls;
            return function;
        }

        /// <summary>
        /// An aggregate is always a CLR object, named by its EXTERNAL NAME assembly and class.
        /// </summary>
        public Function CreateFunction(Database database, AstAggregate aggregate, ScriptDatabaseInformation dbInfo, IdentifierGenerator identifierGenerator)
        {
            var function = Create(database, aggregate.NewObjectNode, dbInfo, identifierGenerator);
            function.FunctionType = FunctionType.Aggregate;
            function.CLRObject = true;
            if (aggregate.ExternalName != null)
            {
                function.AssemblyFromDeserialization = Utils.BuildFullyQualifiedName(null, aggregate.ExternalName.Schema ?? aggregate.ExternalName.Object);
                function.AssemblyClass = aggregate.ExternalName.Schema == null ? null : aggregate.ExternalName.Object;
            }
            return function;
        }

        private Function Create(Database database, ASTParser.Syntax.Name name, ScriptDatabaseInformation dbInfo, IdentifierGenerator identifierGenerator)
        {
            return new Function(name.Schema ?? dbInfo.DefaultOwner, name.Object, identifierGenerator.GetNewIdentifier(), m_CaseSensitive)
            {
                Database = database
            };
        }
    }
}
