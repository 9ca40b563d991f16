/*
 * Builds Oracle ALTER TABLE statements that add or drop a supplemental log group on the table
 * mapped from the group's parent, and GetLogGroupSql produces the clause that both statements
 * embed. User-defined groups are written as a named GROUP with their column list. Every other
 * group type becomes a DATA (...) COLUMNS clause chosen by the group type.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class LogGroupScripter
    {
        public static string GetAlterTableAddLogGroupSql(ILogGroup logGroup, IScriptInformation scriptinfo)
        {
            // The table name comes through GetMappedFQN, so the statement follows the script's
            // name mapping rather than the group's own qualified name.
            return string.Format("ALTER TABLE {0} ADD SUPPLEMENTAL LOG {1};",
                                 scriptinfo.GetMappedFQN(logGroup.Parent),
                                 GetLogGroupSql(logGroup, scriptinfo));
        }

        public static string GetAlterTableDropLogGroupSql(ILogGroup logGroup, IScriptInformation scriptinfo)
        {
            string logGroupName;
            if(logGroup.LogGroupType == LogGroupType.User)
            {
                logGroupName = string.Format("GROUP {0}", logGroup.FullyQualifiedName); // alwyas drop by name, as we don't know whether it is an auto generated log group or not
            }
            else
            {
                // Non-user groups have no name to drop by, so the drop repeats the same clause
                // used to add them, for example DATA (PRIMARY KEY) COLUMNS.
                logGroupName = GetLogGroupSql(logGroup, scriptinfo);
            }
            return string.Format("ALTER TABLE {0} DROP SUPPLEMENTAL LOG {1};", scriptinfo.GetMappedFQN(logGroup.Parent), logGroupName);
        }

        public static string GetLogGroupSql(ILogGroup logGroup, IScriptInformation scriptinfo)
        {
            StringWriter logGroupWriter = new StringWriter();
            if(logGroup.LogGroupType == LogGroupType.User)
            {
                logGroupWriter.Append("GROUP ");
                logGroupWriter.Append(logGroup.FullyQualifiedName);
                logGroupWriter.Append(" (");

                // A separator is written before every column except the first. Columns A (logged)
                // and B (not logged) therefore give "(A, B NO LOG)", with each name passed through
                // QualifyName.
                bool bNeedsComma = false;
                foreach(Tuple<string, bool> tColumn in logGroup.UserLogGroupColumns)
                {
                    if(bNeedsComma)
                        logGroupWriter.Append(", ");
                    logGroupWriter.Append(StringUtils.QualifyName(tColumn.Item1));
                    if(!tColumn.Item2)
                        logGroupWriter.Append(" NO LOG");
                    bNeedsComma = true;
                }

                logGroupWriter.Append(')');
                // ALWAYS is only emitted for user groups; the DATA forms ignore the Always flag.
                if(logGroup.Always)
                {
                    logGroupWriter.Append(" ALWAYS");
                }
            }
            else
            {
                logGroupWriter.Append("DATA (");
                switch(logGroup.LogGroupType)
                {
                    case LogGroupType.PrimaryKey:
                        logGroupWriter.Append("PRIMARY KEY");
                        break;
                    case LogGroupType.UniqueKey:
                        logGroupWriter.Append("UNIQUE");
                        break;
                    case LogGroupType.ForeignKey:
                        logGroupWriter.Append("FOREIGN KEY");
                        break;
                    case LogGroupType.All:
                        logGroupWriter.Append("ALL");
                        break;
                }
                logGroupWriter.Append(") COLUMNS");
            }
            return logGroupWriter.ToString();

        }
    }

}
