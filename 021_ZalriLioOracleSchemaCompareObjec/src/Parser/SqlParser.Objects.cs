using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.SchemaCompare.Parser.ParsedNodes;

namespace ZalriLio.Oracle.SchemaCompare.Parser
{
    // Synonyms and grants.
    public partial class SqlParser
    {
        private sealed class Synonym : ICreateSynonym
        {
            public IObjectName Name { get; set; }
            public IObjectName Target { get; set; }
            public bool IsPublic { get; set; }
            public bool IsEditionable { get; set; } = true;
            public TextSpan DbLink { get; set; }
            public string GetDbLink(string sourceFile) => DbLink.Of(sourceFile);
        }

        private sealed class Grant : ICreateUserObjectPrivileges, ICreateUserSystemPrivileges, ICreateUserRolePrivileges, ICreateUserProgUnitPrivileges
        {
            public string Grantee { get; set; }
            public string Owner { get; set; }
            public string Target { get; set; }
            public string SubObjects { get; set; }
            public bool Grantable { get; set; }
            public bool Hierarchy { get; set; }
            public string PrivilegeName { get; set; }
            public string Privilege(string sourceFile) => PrivilegeName;
            public string ObjPrivGroup { get; set; }
            public bool AdminOption { get; set; }
            public bool Common { get; set; }
            public string Role => PrivilegeName;
            public string ObjectType { get; set; }
            public string ObjectName => Target;
        }

        /// <summary>CREATE [OR REPLACE] [[NON]EDITIONABLE] [PUBLIC] SYNONYM [schema.]name FOR [schema.]object[@dblink].</summary>
        public ICreateSynonym ParseSynonym(string fileContents)
        {
            var c = OneStatement(fileContents);
            var synonym = new Synonym();
            c.Expect("CREATE");
            if (c.Accept("OR"))
                c.Expect("REPLACE");
            if (c.Accept("NONEDITIONABLE"))
                synonym.IsEditionable = false;
            c.Accept("EDITIONABLE");
            synonym.IsPublic = c.Accept("PUBLIC");
            c.Expect("SYNONYM");
            synonym.Name = c.ReadName();
            c.Expect("FOR");
            synonym.Target = c.ReadName();
            // The lexer has no kind for '@': it comes as an unknown character.
            if (c.Peek().Type == SqlTokenType.UNKNOWN && c.Peek().Text == "@" && c.Next() != null)
            {
                int start = c.Position;
                c.ReadDottedName();
                synonym.DbLink = c.Span(start, c.Position);
            }
            c.ExpectEnd();
            return synonym;
        }

        /// <summary>
        /// GRANT privilege [(columns)], ... ON [DIRECTORY|EDITION|USER|JAVA SOURCE|...] [schema.]object
        /// TO grantee, ... [WITH HIERARCHY OPTION] [WITH GRANT OPTION]: one entry per privilege, column
        /// and grantee.
        /// </summary>
        public IEnumerable<ICreateUserObjectPrivileges> ParseUserObjectPrivileges(string fileContents)
        {
            var grants = new List<ICreateUserObjectPrivileges>();
            foreach (var c in Statements(fileContents))
            {
                c.Expect("GRANT");
                var privileges = new List<KeyValuePair<string, List<string>>>();
                do
                {
                    var words = new List<string>();
                    if (c.Accept("ON", "COMMIT", "REFRESH"))
                        words.Add("ON COMMIT REFRESH");
                    while (c.Peek().IsWord && !c.Peek().Is("ON"))
                        words.Add(c.Next().Word);
                    if (words.Count == 0)
                        throw c.Error("a privilege");
                    var columns = new List<string>();
                    if (c.IsPunct(SqlTokenType.LPAREN))
                        ReadConstraintColumns(c, columns, null);
                    privileges.Add(new KeyValuePair<string, List<string>>(string.Join(" ", words), columns));
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.Expect("ON");
                string group = null;
                if (c.IsAny("DIRECTORY", "EDITION", "USER", "JAVA", "MINING", "SQL") && c.Peek(1).IsWord && !c.Peek(1).Is("TO"))
                {
                    var kind = new List<string> { c.Next().Word };
                    while (c.IsAny("SOURCE", "RESOURCE", "MODEL", "TRANSLATION", "PROFILE") && c.Peek(1).IsWord && !c.Peek(1).Is("TO"))
                        kind.Add(c.Next().Word);
                    group = string.Join(" ", kind);
                }
                var target = c.ReadName();
                c.Expect("TO");
                var grantees = ReadGrantees(c);
                bool hierarchy = false, grantable = false;
                while (c.Accept("WITH"))
                {
                    if (c.Accept("HIERARCHY"))
                        hierarchy = true;
                    else
                    {
                        c.Expect("GRANT");
                        grantable = true;
                    }
                    c.Expect("OPTION");
                }
                c.ExpectEnd();
                foreach (var grantee in grantees)
                    foreach (var privilege in privileges)
                        foreach (var column in privilege.Value.DefaultIfEmpty())
                            grants.Add(new Grant
                            {
                                Grantee = grantee,
                                Owner = target.Schema,
                                Target = target.Name,
                                SubObjects = column,
                                PrivilegeName = privilege.Key,
                                ObjPrivGroup = group,
                                Grantable = grantable,
                                Hierarchy = hierarchy
                            });
            }
            return grants;
        }

        /// <summary>GRANT privilege, ... TO grantee, ... [WITH ADMIN OPTION] [CONTAINER = ALL|CURRENT].</summary>
        public IEnumerable<ICreateUserSystemPrivileges> ParseUserSystemPrivileges(string fileContents) => ParseAdminGrants(fileContents);

        /// <summary>GRANT role, ... TO grantee, ... [WITH ADMIN OPTION] [CONTAINER = ALL|CURRENT].</summary>
        public IEnumerable<ICreateUserRolePrivileges> ParseUserRolePrivileges(string fileContents) => ParseAdminGrants(fileContents);

        private static List<Grant> ParseAdminGrants(string fileContents)
        {
            var grants = new List<Grant>();
            foreach (var c in Statements(fileContents))
            {
                c.Expect("GRANT");
                var privileges = new List<string>();
                do
                {
                    var words = new List<string>();
                    while (c.Peek().IsWord && !c.Peek().Is("TO"))
                        words.Add(c.Next().Word);
                    if (words.Count == 0)
                        throw c.Error("a privilege or role");
                    privileges.Add(string.Join(" ", words));
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.Expect("TO");
                var grantees = ReadGrantees(c);
                bool admin = false, common = false;
                while (!c.AtEnd)
                {
                    if (c.Accept("WITH"))
                    {
                        if (!c.AcceptAny("ADMIN", "DELEGATE"))
                            throw c.Error("ADMIN");
                        c.Expect("OPTION");
                        admin = true;
                    }
                    else
                    {
                        c.Expect("CONTAINER");
                        c.ExpectPunct(SqlTokenType.EQ);
                        common = c.Accept("ALL");
                        if (!common)
                            c.Expect("CURRENT");
                    }
                }
                foreach (var grantee in grantees)
                    foreach (var privilege in privileges)
                        grants.Add(new Grant { Grantee = grantee, PrivilegeName = privilege, AdminOption = admin, Common = common });
            }
            return grants;
        }

        /// <summary>GRANT role, ... TO FUNCTION|PROCEDURE|PACKAGE [schema.]name, ...</summary>
        public IEnumerable<ICreateUserProgUnitPrivileges> ParseUserProgUnitPrivileges(string fileContents)
        {
            var grants = new List<ICreateUserProgUnitPrivileges>();
            foreach (var c in Statements(fileContents))
            {
                c.Expect("GRANT");
                var roles = new List<string>();
                do
                {
                    roles.Add(c.ReadIdentifier());
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.Expect("TO");
                do
                {
                    if (!c.IsAny("FUNCTION", "PROCEDURE", "PACKAGE"))
                        throw c.Error("FUNCTION, PROCEDURE or PACKAGE");
                    var type = c.Next().Word;
                    var unit = c.ReadName();
                    grants.AddRange(roles.Select(role => new Grant { PrivilegeName = role, ObjectType = type, Owner = unit.Schema, Target = unit.Name }));
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.ExpectEnd();
            }
            return grants;
        }

        private static List<string> ReadGrantees(Cursor c)
        {
            var grantees = new List<string>();
            do
            {
                grantees.Add(c.ReadIdentifier());
            } while (c.AcceptPunct(SqlTokenType.COMMA));
            return grantees;
        }

        private static Cursor OneStatement(string fileContents)
        {
            var statements = Statements(fileContents);
            if (statements.Count > 1)
                throw statements[1].Error("the end of the script");
            return statements[0];
        }
    }
}
