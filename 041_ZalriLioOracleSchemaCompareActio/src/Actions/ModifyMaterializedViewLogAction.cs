/*
 * Builds the ALTER MATERIALIZED VIEW LOG FORCE statement that brings a target log's storage,
 * parallel, WITH, INCLUDING NEW VALUES and purge settings in line with the source. When storage is
 * scripted, the ModifyTableStorageHelper output seeds the writer. The MaterializedViewLogScripter
 * appenders then extend the writer using the source log's settings. The result is returned as a
 * single list element ending in a semicolon.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters.MViews;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal class ModifyMaterializedViewLogAction : ModifyAction<IMaterializedViewLog, MaterializedViewLogDifference>
    {
        public ModifyMaterializedViewLogAction(MaterializedViewLogDifference difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo) {}

        public override ActionType ActionType
        {
            get { return ActionType.ModifyMViewLog; }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "This method should accept a difference - it is charged with implementing the action for a difference")]
        internal override IList<string> GetSql()
        {   
                string mviewLogAlterScript = string.Format("ALTER MATERIALIZED VIEW LOG FORCE ON {0}",
                                     ScriptInfo.GetMappedFQN(Difference.ObjectInTarget));
                ZalriLio.Oracle.Utils.StringWriter sw;
                // Storage is altered only when it differs and the IncludeAllStorage option is set.
                // The helper receives the ALTER prefix, and its statements are joined by newlines
                // into the writer, so later clauses are appended after the last of them.
                if (Difference.Storage.ComparisonStatus == ComparisonStatus.Different && ScriptInfo.Options.HasStorageOption(Option.IncludeAllStorage))
                {
                        IList<string> storageAlter = ModifyTableStorageHelper.GetStorageAlter(
                            mviewLogAlterScript + " " , 
                            ScriptInfo,
                            Difference.Storage);
                        sw = new ZalriLio.Oracle.Utils.StringWriter(string.Join(Environment.NewLine, storageAlter));
                }
                else
                {
                        sw= new ZalriLio.Oracle.Utils.StringWriter(mviewLogAlterScript);
                }

                MaterializedViewLogScripter.AppendParallelClause(sw, Difference.ObjectInSource,true);
                MaterializedViewLogScripter.AppendWithClause(sw, Difference.ObjectInSource, true);
                MaterializedViewLogScripter.AppendIncludingNewValuesClause(sw, Difference.ObjectInSource);
                // Purge settings are scripted only for targets at TwelveC or later, and only when
                // one of the four purge properties differs.
                if (ScriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
                {
                if (Difference.PurgeAsyncDifferent
                || Difference.PurgeDeferredDifferent
                || Difference.PurgeStartDifferent
                || Difference.PurgeIntervalDifferent)
                {
                     // ALTER PURGE supported in 12.1 onwards.
                     MaterializedViewLogScripter.AppendPurgeClause(sw,Difference.ObjectInSource,true);
                }
                }
                sw.Append(';');
            // However many lines the writer holds, they form one list element.
            return new List<string> {sw.ToString()};

        }
    }
}
