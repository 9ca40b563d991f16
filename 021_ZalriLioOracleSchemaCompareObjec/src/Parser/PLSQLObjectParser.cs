using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Parser
{
    /// <summary>
    /// Reads a stored PL/SQL unit's script: CREATE [OR REPLACE] [[NON]EDITIONABLE] unit
    /// [schema.]name ..., then, after '/' lines, a type's body or ALTER statements (ALTER TRIGGER
    /// ... ENABLE/DISABLE, ALTER ... COMPILE PLSQL_CCFLAGS = '...'). The unit's text is kept as the
    /// catalog reader keeps it (DatabaseFactory.SaveObject): from the unit keyword on, the name
    /// qualified with the schema unless excludeTargetSchemaName.
    /// </summary>
    public static class PLSQLObjectParser
    {
        private sealed class Unit : ICreateFunctionStatement, ICreateProcedureStatement, ICreatePackageStatement, ICreateTypeStatement, ICreateTriggerStatement
        {
            public string Schema { get; set; }
            public string Name { get; set; }
            public string Text { get; set; }
            public bool Editionable { get; set; } = true;
            public string CCFlags { get; set; }
            public string BodyText { get; set; }
            public string BaseObjectSchema { get; set; }
            public string BaseObjectName { get; set; }
            public string BaseObjectType { get; set; }
            public bool Enabled { get; set; } = true;
        }

        public static ICreateFunctionStatement ParseFunction(string fileContents, string defaultSchema, string defaultName, bool excludeTargetSchemaName)
            => Parse(fileContents, defaultSchema, excludeTargetSchemaName, "FUNCTION");

        public static ICreateProcedureStatement ParseProcedure(string fileContents, string defaultSchema, string defaultName, bool excludeTargetSchemaName)
            => Parse(fileContents, defaultSchema, excludeTargetSchemaName, "PROCEDURE");

        public static ICreatePackageStatement ParsePackage(string fileContents, string defaultSchema, string defaultName, bool excludeTargetSchemaName)
            => Parse(fileContents, defaultSchema, excludeTargetSchemaName, "PACKAGE");

        public static ICreatePackageStatement ParsePackageBody(string fileContents, string defaultSchema, string defaultName, bool excludeTargetSchemaName)
            => Parse(fileContents, defaultSchema, excludeTargetSchemaName, "PACKAGE", "BODY");

        public static ICreateTypeStatement ParseType(string fileContents, string defaultSchema, string defaultName, bool excludeTargetSchemaName)
            => Parse(fileContents, defaultSchema, excludeTargetSchemaName, "TYPE");

        public static ICreateTriggerStatement ParseTrigger(string fileContents, string defaultSchema, string defaultName, DatabaseVersion databaseVersion)
            => Parse(fileContents, defaultSchema, false, "TRIGGER");

        private static Unit Parse(string fileContents, string defaultSchema, bool excludeTargetSchemaName, params string[] unitWords)
        {
            var blocks = SqlParser.Blocks(fileContents);
            var unit = new Unit();
            unit.Text = ReadUnit(blocks[0], unit, defaultSchema, excludeTargetSchemaName, unitWords);
            foreach (var c in blocks.Skip(1))
            {
                if (unitWords[0] == "TYPE" && unit.BodyText == null && c.Peek().Is("CREATE"))
                {
                    unit.BodyText = ReadUnit(c, new Unit(), defaultSchema, excludeTargetSchemaName, "TYPE", "BODY");
                    continue;
                }
                c.Expect("ALTER");
                c.Next();
                c.ReadName();
                if (c.Accept("DISABLE"))
                    unit.Enabled = false;
                else if (c.Accept("ENABLE"))
                    unit.Enabled = true;
                else if (c.Accept("COMPILE"))
                {
                    while (!c.AtEnd)
                    {
                        if (c.Accept("PLSQL_CCFLAGS"))
                        {
                            c.ExpectPunct(SqlTokenType.EQ);
                            unit.CCFlags = c.ReadString();
                        }
                        else
                            c.Next();
                    }
                }
                else
                    throw c.Error("ENABLE, DISABLE or COMPILE");
                c.AcceptPunct(SqlTokenType.SEMICOLON);
                c.ExpectEnd();
            }
            return unit;
        }

        private static string ReadUnit(SqlParser.Cursor c, Unit unit, string defaultSchema, bool excludeTargetSchemaName, params string[] unitWords)
        {
            c.Expect("CREATE");
            if (c.Accept("OR"))
                c.Expect("REPLACE");
            if (c.Accept("NONEDITIONABLE"))
                unit.Editionable = false;
            c.Accept("EDITIONABLE");
            int unitStart = c.Position;
            foreach (var word in unitWords)
                c.Expect(word);
            int nameStart = c.Position;
            var name = c.ReadName();
            unit.Schema = name.Schema ?? defaultSchema;
            unit.Name = name.Name;
            if (unitWords[0] == "TRIGGER")
                ReadTriggerHeader(c, unit);
            // The name is put back unqualified and MoveCommentsAfterObjectName qualifies it the
            // way the catalog reader does.
            int nameToken = name.Schema != null ? nameStart + 2 : nameStart;
            var text = c.Text(unitStart, nameStart) + " " + c.Text(nameToken, c.Count);
            return StringUtils.MoveCommentsAfterObjectName(text.Trim(), unit.Schema, unit.Name, string.Join(" ", unitWords), !excludeTargetSchemaName);
        }

        /// <summary>The ON clause (base object, or DATABASE / SCHEMA) and an ENABLE/DISABLE before the body.</summary>
        private static void ReadTriggerHeader(SqlParser.Cursor c, Unit unit)
        {
            while (!c.AtEnd && !c.IsAny("BEGIN", "DECLARE", "COMPOUND", "CALL"))
            {
                if (c.Accept("ON"))
                {
                    if (c.Accept("NESTED"))
                    {
                        c.Expect("TABLE");
                        c.ReadIdentifier();
                        c.Expect("OF");
                    }
                    if (c.Accept("DATABASE"))
                        unit.BaseObjectType = "DATABASE";
                    else
                    {
                        var on = c.ReadName();
                        bool schemaTrigger = c.Peek(-1).Is("SCHEMA");
                        unit.BaseObjectType = schemaTrigger ? "SCHEMA" : null;
                        unit.BaseObjectSchema = on.Schema ?? unit.Schema;
                        unit.BaseObjectName = schemaTrigger ? null : on.Name;
                    }
                }
                else if (c.Accept("DISABLE"))
                    unit.Enabled = false;
                else if (c.Accept("WHEN"))
                {
                    c.ExpectPunct(SqlTokenType.LPAREN);
                    c.SkipToClosingParen();
                    c.Next();
                }
                else
                    c.Next();
            }
        }
    }
}
