using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using Backend.Tests.Parser;

namespace Backend.Tests
{
    /// <summary>
    /// Reading a database from a scripts folder: what the folder reader (ReadScriptAnalysis and its
    /// factories) reads off the parser's statement nodes.
    /// </summary>
    public class EngineFolderAstTests
    {
        private static T Parse<T>(string sql) where T : Element
        {
            IStructureParser parser;
            return ParseTests.ParseScript(sql, out parser).SelectMany(ParseTests.Descendants).OfType<T>().First();
        }

        [Fact]
        public void AProcedureGivesItsGroupParametersAndExecuteAsUser()
        {
            var procedure = Parse<Procedure>("CREATE PROCEDURE dbo.p;2 @a INT = 1, @b VARCHAR(10) OUTPUT WITH RECOMPILE, EXECUTE AS 'u1' AS SELECT 1");

            Assert.True(procedure.HasGroup);
            Assert.Equal(new[] { false, true }, procedure.Parameters.Cast<ProcedureParameter>().Select(p => p.IsOutput));
            Assert.Equal(ExecuteAsWhat.User, procedure.ExecuteAsWhat);
            Assert.Equal("u1", procedure.ExecuteAsUser);
            Assert.NotEqual(ProcedureOptions.None, procedure.Options & ProcedureOptions.WithRecompile);
            Assert.Null(procedure.ExternalName);
        }

        [Fact]
        public void AUserGivesItsLoginAndDefaultSchema()
        {
            var user = Parse<User>("CREATE USER [u1] FOR LOGIN [l1] WITH DEFAULT_SCHEMA = s1");

            Assert.Equal("u1", user.NewUserName);
            Assert.Equal(CreateUserFrom.Login, user.CreateFrom);
            Assert.Equal("l1", user.CreateFromIdentifier);
            Assert.Equal("s1", user.DefaultSchema);
        }

        [Fact]
        public void AFilteredIndexGivesItsNameTableAndCondition()
        {
            var index = Parse<Index>("CREATE UNIQUE INDEX ix1 ON dbo.t1 (a DESC, b) WHERE a > 1");

            Assert.Equal("ix1", index.NewIndexName);
            Assert.Equal("[dbo].[t1]", index.IndexObject.ToQuotedString());
            Assert.Equal(new[] { "a", "b" }, index.Columns.Select(c => c.ColumnName));
            Assert.NotNull(index.FilterCondition);
        }

        [Fact]
        public void ACreateTriggerOnAllServerWithAnExternalNameIsNoDmlTrigger()
        {
            var trigger = Parse<Trigger>("CREATE TRIGGER tr ON ALL SERVER FOR LOGON AS EXTERNAL NAME asm.cls.meth");

            Assert.False(trigger.IsDMLTrigger);
            Assert.Equal("asm", trigger.ExternalName.Database);
            Assert.Equal(new[] { "LOGON" }, trigger.GetDdlEvents());
        }

        [Fact]
        public void AlterAuthorizationGivesTheEntityClassNameAndNewOwner()
        {
            var onSchema = Parse<AlterAuthorization>("ALTER AUTHORIZATION ON SCHEMA::[s1] TO [u1]");
            var onObject = Parse<AlterAuthorization>("ALTER AUTHORIZATION ON dbo.t1 TO SCHEMA OWNER");

            Assert.Equal(AuthorizationEntityType.Schema, onSchema.EntityType);
            Assert.Equal("s1", onSchema.EntityName.Object);
            Assert.Equal("u1", onSchema.Principal);
            Assert.Equal(AuthorizationEntityType.Object, onObject.EntityType);
            Assert.Equal("[dbo].[t1]", onObject.EntityName.ToQuotedString());
            Assert.Equal(AuthorizationPrincipalType.SchemaOwner, onObject.PrincipalType);
        }

        [Fact]
        public void AHexLiteralWithAnOddDigitCountReadsWithALeadingZero()
        {
            var constant = Parse<Constant>("SELECT 0xABC");

            Assert.Equal(new byte[] { 0x0A, 0xBC }, constant.HexLiteralToByteArray());
        }
    }
}
