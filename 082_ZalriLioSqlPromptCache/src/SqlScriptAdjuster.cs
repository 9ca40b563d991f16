using System.Linq;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Parser.Lexer;

namespace ZalriLio.SqlPrompt.Cache
{
    /// <summary>
    /// Provides utilities to adjust sql script. Currently, since we only have an sql object's definition,
    /// that definition is a CREATE script. We need to change it to an ALTER script so we can use it.
    /// </summary>
    internal class SqlScriptAdjuster
    {
        public static string ChangeCreateToAlter(string sql)
        {
            //Using SQL Server 11 here is fine, we're just changing the script to replace
            //CREATE with ALTER. But if we use a different server version, there's a chance that
            //operation won't work if a newer server version has new logic that treats the first token differently
            /*
            * 使用SQL Server 11在这里是很好的，我们只是修改脚本以替换CREATE和ALTER。但是，如果我们使用不同的服务器版本，那么操作将有可能无法工作，如果较新的服务器版本具有新的逻辑，并以不同的方式对待第一个令牌。
            */
            var lexer = new SqlLexer(ServerVersion.Sql2012);
            lexer.SetSource(sql, 0);
            // The token ID comes from the lexer's own server version, so it matches the IDs the
            // lexer emits.
            var createTokenId = SqlTokens.GetTokens(lexer.ServerVersion).GetId("CREATE");
            // Only the first CREATE token is replaced; later CREATE keywords inside the body stay
            // as they are.
            var createToken = lexer.ReadRemainingTokens().FirstOrDefault(x => x.TokenID == createTokenId);

            if (createToken != null)
            {
                // Start and End are character offsets into sql, so the text around the keyword,
                // including any leading comments or whitespace, is kept exactly.
                return sql.Substring(0, createToken.Start) + "ALTER" + sql.Substring(createToken.End);
            }
            // With no CREATE token the script is returned unchanged rather than failing.
            return sql;
        }
    }
}
