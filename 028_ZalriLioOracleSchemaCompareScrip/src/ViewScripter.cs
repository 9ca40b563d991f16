/*
 * Builds a view's DDL as regions: a CREATE OR REPLACE FORCE statement, then, when there are any,
 * ALTER statements for its constraints and COMMENT statements for the view and its columns. The
 * body is assembled in a StringWriter with clauses gated on the target database version; the
 * schema-mapped query is followed by an optional named subquery restriction. EndsWithComment
 * decides when a line break is needed so a trailing -- comment does not swallow later text.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ViewBequeathMode = ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.ViewBequeathMode;
using StringWriter = ZalriLio.Oracle.Utils.StringWriter;
using static ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.ViewBequeathModeExtensions;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class ViewScripter
    {
        public static RegionCollection ScriptObject(IView v, IScriptInformation scriptInfo)
        {
            var viewBodyRegion = new Region(RegionNames.ObjectCreation, GetViewBody(v, scriptInfo));
            var regions = new RegionCollection { viewBodyRegion };

            string constraints=GetViewConstraints(v, scriptInfo);
            // An empty string means no constraints, so no empty Constraints region is added.
            if (constraints.Length > 0)
            {
                regions.Add(new Region(RegionNames.Constraints, constraints));
            }

            Region sr = new Region(RegionNames.Comments);
            foreach(string s in GetComments(v, scriptInfo))
            {
                sr.AddStatement(s);
            }
            if (sr.StatementCount > 0)
            {
                regions.Add(sr);
            }
            return regions;
        }

        public static IEnumerable<string> GetComments(IView view, IScriptInformation scriptInfo)
        {
            if (string.IsNullOrEmpty(view.Comment) == false)
            {
                // Single quotes are doubled, so it's becomes 'it''s' inside the SQL literal.
                yield return $@"COMMENT ON TABLE {scriptInfo.GetMappedFQN(view)} IS '{view.Comment.Replace("'", "''")}';";
            }
            foreach (IColumn c in view.Columns)
            {
                if (string.IsNullOrEmpty(c.Comment) == false)
                {
                    yield return $@"COMMENT ON COLUMN {scriptInfo.GetMappedFQN(c)} IS '{c.Comment.Replace("'", "''")}';";
                }
            }
        }

        public static string GetViewBody(IView v, IScriptInformation scriptInfo)
        {
            StringWriter sw = new StringWriter();
            sw.Append( @"CREATE OR REPLACE FORCE ");

            // On targets older than TwelveC the keyword is dropped even for a noneditionable view.
            if (!v.Editionable && scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                sw.Append(@"NONEDITIONABLE ");
            }

            if (v.Editioning && scriptInfo.TargetDatabaseVersion >= DatabaseVersion.ElevenG)
            {
                sw.Append(@"EDITIONING ");
            }

            sw.Append(@"VIEW ");
            sw.Append(scriptInfo.GetMappedFQN(v));
            // The column list is skipped for object views, which get an OF type clause below
            // instead.
            if (v.Columns.Count > 0 && string.IsNullOrEmpty(v.Type))
            {
                sw.Append(" (");
                sw.AppendList(v.Columns, (c) =>
                {
                    return GetColumnDefinition(c, scriptInfo);
                });
                sw.Append(')');
            }

            // Definer, the default mode, is never written; other modes only for TwelveC or later
            // targets.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC && v.Bequeath != ViewBequeathMode.Definer)
            {
                sw.Append(@" " + string.Format(@"BEQUEATH {0}", v.Bequeath.SqlString()));
            }

            if (!string.IsNullOrEmpty(v.Type))
            {
                sw.AppendLine();
                string type = v.Type;
                // Only the type owner is schema-mapped; without an owner the type name is written
                // as given.
                if (!string.IsNullOrEmpty(v.TypeOwner))
                {
                    type = scriptInfo.GetMappedSchema(v.TypeOwner)+@"."+v.Type;
                }
                sw.Append($@"OF {type}");
                if (!string.IsNullOrEmpty(v.SuperViewName))
                {
                    string superViewName = scriptInfo.GetMappedFQN(v.Schema, v.SuperViewName);
                    sw.AppendLine();
                    sw.Append($@"UNDER {superViewName}");
                }
                if (!string.IsNullOrEmpty(v.ObjectIdentifier))
                {
                    sw.AppendLine();
                    sw.Append($@"WITH OBJECT IDENTIFIER ({v.ObjectIdentifier})");
                }
            }

            sw.AppendLine(@" AS");
           
            var viewDefinition = SchemaMapObjectScripter.SchemaMapObjectText(v.Query, scriptInfo, v, false, null, false, null);

            sw.Append(viewDefinition);

            AppendSubqueryRestriction(sw, v.SubQueryRestriction, viewDefinition, scriptInfo);

            // When the query ends inside a -- comment, the semicolon goes on a new line so it is
            // not commented out.
            if (EndsWithComment(viewDefinition))
            {
                sw.AppendLine();
            }
            sw.Append(';');
            return sw.ToString();
        }

        private static void AppendSubqueryRestriction(StringWriter sw, IViewConstraint subQueryRestriction, string viewDefinition, IScriptInformation scriptInfo)
        {
	        // Writes nothing for an empty query, no restriction, a system-generated constraint
	        // name, or an Undefined restriction type on targets older than ElevenG2.
	        if (viewDefinition.Length <= 0 || subQueryRestriction == null || subQueryRestriction.SystemName ||
	            (subQueryRestriction.ViewConstraintType == ViewConstraintType.Undefined && scriptInfo.TargetDatabaseVersion < DatabaseVersion.ElevenG2))
	        {
		        return;
	        }

	        // After a trailing comment a line break is needed; otherwise a space is added only
	        // after a letter or digit, so "FROM t" becomes "FROM t CONSTRAINT name" while text
	        // ending in ")" is followed directly.
	        if (EndsWithComment(viewDefinition))
	        {
		        sw.AppendLine();
	        }
	        else if (char.IsLetterOrDigit(viewDefinition[viewDefinition.Length - 1]))
	        {
		        sw.Append(@" ");
	        }

	        sw.Append(@"CONSTRAINT ");
	        sw.Append(subQueryRestriction.Name);
        }

        private static string GetColumnDefinition(IColumn c, IScriptInformation scriptInfo)
        {
            string invisible = ""; // default VISIBLE
            // INVISIBLE applies only on TwelveC or later targets, and only to columns that are
            // both user-generated and hidden.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC && c.UserGenerated && c.Hidden)
            {
                invisible = " INVISIBLE";
            }
            return string.Format("{0}{1}", StringUtils.QualifyName(c.Name), invisible);
        }

        private static bool EndsWithComment(string viewDefinition)
        {
            // Only the last -- is checked: the text ends in a comment when no CR or LF follows it,
            // so "FROM dual -- x" gives true and "-- x" followed by a newline and "FROM t" gives
            // false.
            int index = viewDefinition.LastIndexOf("--");
            if (index >= 0)
            {
                char[] whitespace = new char[] { '\r', '\n' };
                for (int i = index; i < viewDefinition.Length; i++)
                {
                    if (Array.IndexOf(whitespace, viewDefinition[i])>=0)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public static string GetViewConstraints(IView t, IScriptInformation scriptInfo)
        {
            ConstraintScriptOptions constraintScriptOptions = new ConstraintScriptOptions(false);
            StringWriter sw = new StringWriter();
            foreach (var c in t.IndexConstraints)
            {
                sw.AppendLine(IndexConstraintScripter.GetAlterViewConstraintSql(c,constraintScriptOptions,scriptInfo));
            }
            foreach (var c in t.ForeignKeyConstraints)
            {
                sw.AppendLine(ForeignKeyConstraintScripter.GetAlterViewConstraintSql(c,constraintScriptOptions,scriptInfo));
            }
            // Drops the newline left by the last AppendLine; with no constraints the result is an
            // empty string, which ScriptObject takes as no region.
            if (sw.Length>0)
            {
                sw.RemoveLastNewline();
            }
            return sw.ToString();
        }

    }
}
