/*
 * Builds CREATE OR REPLACE scripts for PL/SQL objects, grouped into regions. ScriptObject produces
 * a single text region, or a spec region followed by a body region when the object has a non-empty
 * body. GetObjectText adds statements for trigger disabling and conditional compilation flags, and
 * GetObjectBody scripts the body. Object text is passed through schema mapping unless the caller
 * turns it off, and optional slash terminators are added to the last statements afterwards.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.Helpers;
    using ZalriLio.Oracle.Utils;

    public static class PLSQLScripter
    {
        public static RegionCollection ScriptObject(IPLSQLObject obj, IScriptInformation scriptInfo, bool endWithSlash)
        {
            // Passing endWithSlash on as well means a spec region also gets its slash, so both
            // halves of an object with a body end with one.
            var regions = ScriptObject(obj, true, scriptInfo, endWithSlash);

            if (endWithSlash)
            {
                // The last region is the body region when a body exists, and otherwise the single
                // text region.
                EnsureLastStatementInRegionEndsWithSlash(regions.Last());
            }

            return regions;
        }

        private static void EnsureLastStatementInRegionEndsWithSlash(Region region)
        {
            // Only the final statement is changed, so when GetObjectText appended an ALTER after
            // the CREATE, the slash follows the ALTER.
            var lastStatementIndex = region.StatementCount - 1;
            var statement = EnsureStatementEndWithSlash(region.Statements[lastStatementIndex]);

            region.Replace(lastStatementIndex, statement);
        }

        private static string EnsureStatementEndWithSlash(string statement)
        {
            // false positive: does it ends with */ ; these is an check because of PACKAGE SPEC since it not mandatory to end with /
            if (statement.EndsWith("/", StringComparison.Ordinal) && !statement.EndsWith("*/", StringComparison.Ordinal))
                return statement;

            // Text that already ends in a line break just gets the slash appended; END; becomes
            // END; plus Environment.NewLine plus a slash, so the slash always sits on its own
            // line.
            if (statement.EndsWith("\r", StringComparison.Ordinal) || statement.EndsWith("\n", StringComparison.Ordinal))
                return $"{statement}/";

            return $"{statement}{Environment.NewLine}/";
        }

        public static RegionCollection ScriptObject(IPLSQLObject obj, IScriptInformation scriptInfo)
        {
            return ScriptObject(obj, true, scriptInfo, false);
        }

        /// <summary>
        /// used to be used during recreate, remaps specific options because the "storage" can refer to
        /// </summary>
        public static RegionCollection ScriptRecreateObject(IPLSQLObject obj, IScriptInformation scriptInfo)
        {
            // On recreate, object text is only schema-mapped when the storage options include the
            // tablespace; otherwise the stored text is scripted as is.
            var mapObjectText = scriptInfo.Options.HasStorageOption(Option.IncludeStorageTablespace);
            return ScriptObject(obj, mapObjectText, scriptInfo, false);
        }

        private static RegionCollection ScriptObject(IPLSQLObject obj, bool mapObjectText, IScriptInformation scriptInfo, bool endSpecificationWithSlash)
        {
            var regions = new RegionCollection();

            // An object with a body but an empty PLSQLBody falls through to the single text
            // region, the same as an object without a body.
            if (obj is IPLSQLObjectWithBody && !string.IsNullOrEmpty(((IPLSQLObjectWithBody)obj).PLSQLBody))
            {
                var spec = new Region(RegionNames.PLSQLSpec);
                foreach (var statement in GetObjectText((IPLSQLObjectWithBody)obj, mapObjectText, scriptInfo))
                {
                    spec.AddStatement(statement);
                }

                if (endSpecificationWithSlash)
                {
                    EnsureLastStatementInRegionEndsWithSlash(spec);
                }

                regions.Add(spec);
                regions.Add(new Region(RegionNames.PLSQLBody, GetObjectBody((IPLSQLObjectWithBody)obj, mapObjectText, scriptInfo)));
            }
            else
            {
                var text = new Region(RegionNames.PLSQLText);
                foreach (var statement in GetObjectText(obj, mapObjectText, scriptInfo))
                {
                    text.AddStatement(statement);
                }  
                regions.Add(text);
            }
            return regions;
        }

        public static string GetDropObjectBody(IPLSQLObject obj, IObjectMapper mapper)
        {
            return string.Format("DROP {0} BODY {1}", obj.GetObjectTypeName(), mapper.GetMappedFQN(obj));
        }

        public static ReadOnlyCollection<string> GetObjectText(IPLSQLObject obj, bool mapObjectText, IScriptInformation scriptInfo)
        {
            var statements = new System.Collections.Generic.List<string>();

            // Null text throws a NullReferenceException that names the object, before any mapping
            // is attempted.
            if (null == obj.Text)
            {
                throw new System.NullReferenceException("Object text was null for " + obj.FullyQualifiedName);
            }

            var trigger = obj as ITrigger;
            // For a trigger, a public synonym tied to its base table is passed to the text mapper
            // along with the object.
            var baseObject = trigger != null ? GetDependentPublicSynonym(trigger) : null;

            var text = mapObjectText ? SchemaMapObjectScripter.SchemaMapObjectText(obj.Text, scriptInfo, obj, false, null, false, baseObject) : obj.Text;

            string extraStatement = null;
            if(trigger != null)
            {
                // Targets older than 11g get a separate ALTER TRIGGER ... DISABLE after the CREATE
                // for a disabled trigger; all other cases go through FixupTriggerEnabledClause,
                // which writes DISABLE into the trigger text.
                if(scriptInfo.TargetDatabaseVersion < DatabaseVersion.ElevenG && !trigger.Enabled)
                {
                    extraStatement = GetAlterStatement(scriptInfo, trigger);
                }
                else
                {
                    //Just because a trigger is DISABLED doesn't mean we need to make a separate
                    //alter command -- we can just add the clause to the original command
                    text = FixupTriggerEnabledClause(text, trigger);
                }
            }

            var noneditionable = string.Empty;
            // Example: a non-editionable object scripted for 12c or later begins with CREATE OR
            // REPLACE NONEDITIONABLE; for earlier targets the keyword is left out.
            if (!obj.Editionable && scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
                noneditionable = "NONEDITIONABLE ";

            statements.Add(string.Format("CREATE OR REPLACE {0}{1}", noneditionable, text));

            if (extraStatement != null)
            {
                statements.Add(extraStatement);
            }

            // Statement order is the CREATE, then the optional disabling ALTER, then the CCFlags
            // ALTER.
            if (!string.IsNullOrEmpty(obj.CCFlags))
            {
                statements.Add(GetAlterCCFlagsStatement(obj, scriptInfo));
            }

            return statements.AsReadOnly();
        }

        
        private static string GetAlterStatement(IScriptInformation scriptInfo, ITrigger trigger)
        {
            return "ALTER TRIGGER " + scriptInfo.GetMappedFQN(trigger) + " DISABLE";
        }

        #region PLSQL CCFlags methods
        
        public static string GetAlterCCFlagsStatement(IPLSQLObject obj, IScriptInformation scriptInfo)
        {
            // Single quotes are doubled for the SQL literal, so a flag value a'b is written as
            // PLSQL_CCFLAGS='a''b'.
            var ccflags = String.IsNullOrEmpty(obj.CCFlags) ? String.Empty : obj.CCFlags.Replace("'", "''");
            return "ALTER " + GetNameAlteredObjCCFlags(obj) + " " + scriptInfo.GetMappedFQN(obj) + " COMPILE PLSQL_CCFLAGS='" + ccflags + "' REUSE SETTINGS";
        }

        #endregion

        private static string FixupTriggerEnabledClause(string text,ITrigger trigger)
        {
            // Enabled triggers come back unchanged, which lets the caller use this method for
            // every trigger on 11g or later targets.
            if (trigger.Enabled)
            {
                return text;
            }

            // The lexer scans tokens up to the first DML event, COMPOUND or CALL keyword, and
            // DISABLE is inserted just before it; only that first match is edited.
            var lexer = new SimpleSqlLexer(text.GetEnumerator());
            
            while(lexer.MoveNext())
            {
                switch(lexer.Current.Type)
                {
                    case SqlTokenType.KEYWORD_DELETE:        
                    case SqlTokenType.KEYWORD_UPDATE:
                    case SqlTokenType.KEYWORD_INSERT:
                    case SqlTokenType.KEYWORD_COMPOUND:
                    case SqlTokenType.KEYWORD_CALL:
                        var pos = lexer.Current.Start.Offset;

                        var startSubstr = text.Substring(0, pos);

                        // When a blank line precedes the keyword, DISABLE fills that blank line:
                        // the text before the final line break, then DISABLE, then the break and
                        // the rest of the text.
                        if (startSubstr.EndsWith("\r\n\r\n"))
                        {
                            return text.Substring(0, pos - 2) + "DISABLE" + text.Substring(pos - 2);
                        }
                        return text.Substring(0, pos) + "DISABLE " + text.Substring(pos);
                }
            }

            // With no matching keyword, the text is returned without a DISABLE clause.
            return text;
        }

        public static string GetObjectBody(IPLSQLObjectWithBody obj, bool mapObjectText, IScriptInformation scriptInfo)
        {
            // Body mapping passes no object and no base synonym to the mapper, unlike the mapping
            // of the spec text.
            var text = mapObjectText ? SchemaMapObjectScripter.SchemaMapObjectText(obj.PLSQLBody, scriptInfo, null, false, null, false,null) : obj.PLSQLBody;
            return string.Format("CREATE OR REPLACE {0}", text);
        }

        #region PLSQL CCFlags methods

        /// <summary>
        /// Both IPackage and IPackageBody map to PACKAGE; types not listed here give an empty
        /// string.
        /// </summary>
        private static string GetNameAlteredObjCCFlags(IPLSQLObject obj)
        {
            string type;
            if (obj is IProcedure)
            {
                type = "PROCEDURE";
            }
            else if ((obj is IPackageBody) || (obj is IPackage))
            {
                type = "PACKAGE";
            }
            else if (obj is IFunction)
            {
                type = "FUNCTION";
            }
            else if (obj is ITrigger)
            {
                type = "TRIGGER";
            }
            else if (obj is IType)
            {
                type = "TYPE";
            }
            else
            {
                type = string.Empty;
            }
            return type;
        }
        #endregion

        private static ISchemaObject GetDependentPublicSynonym(ITrigger trigger)
        {
            var helper = new TriggerDependencyHelper(trigger.Database.PublicSynonyms);
            ITable table;
            // If the lookup yields no table for the trigger's base schema and name, no synonym is
            // looked up and null is returned.
            trigger.Database.Tables.TryGetValue(trigger.BaseObjectSchema, trigger.BaseObjectName, out table);
            return table != null ? helper.GetDependentPublicSynonym(table, trigger) : null;
        }
    }
}
