/*
 * Routes a database object to the scripter for its kind by testing it against a fixed sequence of
 * interfaces, and returns that scripter's regions. The first matching test wins, so an object that
 * implements several of these interfaces is scripted only as the earliest one in the order. When
 * anything was produced and both set-define options are on, a SET DEFINE OFF region is placed in
 * front of the others.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters.MViews;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class ObjectScripter
    {
        /// <summary>
        /// A null obj fails every as-cast and falls through to the empty collection, so it returns
        /// no regions rather than throwing here.
        /// </summary>
        public static RegionCollection ScriptObject(IDatabaseObject obj, IScriptInformation scriptInfo)
        {
            // The same collection interface is checked three times with different element types:
            // system privileges here, then role and program-unit privileges. A collection is sent
            // to the scripter for the first of these that matches.
            var csCisSupplPriv = obj as IPrivCollection<ISystemPrivilege>;
            RegionCollection regColls;
            if(csCisSupplPriv != null)
            {
                regColls = UserSystemPrivilegesScripter.ScriptObject(csCisSupplPriv, scriptInfo);
            }
            else
            {
                var rolesCisSupplPriv = obj as IPrivCollection<IRolePrivilege>;
                if(rolesCisSupplPriv != null)
                {
                    regColls = UserRolePrivilegesScripter.ScriptObject(rolesCisSupplPriv, scriptInfo);
                }
                else
                {
                    var procsCisSupplPriv = obj as IPrivCollection<IProgUnitPrivilege>;
                    if(procsCisSupplPriv != null)
                    {
                        regColls = UserProgUnitPrivilegesScripter.ScriptObject(procsCisSupplPriv, scriptInfo);
                    }
                    else
                    {
                        // Tables are checked before materialized views and their logs, so an
                        // object that is both an ITable and an IMaterializedView is scripted as a
                        // table.
                        var table = obj as ITable;
                        if(table != null)
                        {
                            regColls = TableScripter.ScriptObject(table, scriptInfo);
                        }
                        else
                        {
                            // Materialized views and their logs come before plain views, so an
                            // object implementing both IMaterializedView and IView takes the
                            // materialized-view path.
                            var mview = obj as ObjectModel.Interfaces.IMaterializedView;
                            if(mview != null)
                            {
                                regColls = MaterializedViewScripter.ScriptObject(mview, scriptInfo);
                            }
                            else
                            {
                                var mviewLog = obj as ObjectModel.Interfaces.IMaterializedViewLog;
                                if(mviewLog != null)
                                {
                                    regColls = MaterializedViewLogScripter.ScriptObject(mviewLog, scriptInfo);
                                }
                                else
                                {
                                    var view = obj as IView;
                                    if(view != null)
                                    {
                                        regColls = ViewScripter.ScriptObject(view, scriptInfo);
                                    }
                                    else
                                    {
                                        // Indexes, PL/SQL objects and sequences follow. Each
                                        // branch hands the object to one static scripter and
                                        // passes the same scriptInfo through unchanged.
                                        var index = obj as IIndex;
                                        if(index != null)
                                        {
                                            regColls = IndexScripter.ScriptObject(index, scriptInfo);
                                        }
                                        else
                                        {
                                            var plsqlObject = obj as IPLSQLObject;
                                            if(plsqlObject != null)
                                            {
                                                regColls = PLSQLScripter.ScriptObject(plsqlObject, scriptInfo);
                                            }
                                            else
                                            {
                                                var sequence = obj as ISequence;
                                                if(sequence != null)
                                                {
                                                    regColls = SequenceScripter.ScriptObject(sequence, scriptInfo);
                                                }
                                                else
                                                {
                                                    // ISynonym is tested before IPublicSynonym, so a
                                                    // type implementing both is scripted by
                                                    // SynonymScripter.
                                                    var privateSynonym = obj as ISynonym;
                                                    if(privateSynonym != null)
                                                    {
                                                        regColls = SynonymScripter.ScriptObject(privateSynonym, scriptInfo);
                                                    }
                                                    else
                                                    {
                                                        var publicSynonym = obj as IPublicSynonym;
                                                        if(publicSynonym != null)
                                                        {
                                                            regColls = PublicSynonymScripter.ScriptObject(publicSynonym, scriptInfo);
                                                        }
                                                        else
                                                        {
                                                            // IUserObjectPrivileges is a separate path from the
                                                            // IPrivCollection checks above, and is reached only
                                                            // when none of those matched.
                                                            var objPrivileges = obj as IUserObjectPrivileges;
                                                            if(objPrivileges != null)
                                                            {
                                                                regColls = UserObjectPrivilegesScripter.ScriptObject(objPrivileges, scriptInfo);
                                                            }
                                                            else
                                                            {
                                                                var queueTable = obj as IQueueTable;
                                                                if(queueTable != null)
                                                                {
                                                                    // Queue tables, queues, jobs and schedules are the
                                                                    // only scripters here called with endWithSlash set
                                                                    // to true; the other calls use the two-argument
                                                                    // form.
                                                                    regColls = QueueTableScripter.ScriptObject(queueTable, scriptInfo, endWithSlash: true);
                                                                }
                                                                else
                                                                {
                                                                    var queue = obj as ObjectModel.Interfaces.IQueue;
                                                                    if(queue != null)
                                                                    {
                                                                        regColls = QueueScripter.ScriptObject(queue, scriptInfo, endWithSlash: true);
                                                                    }
                                                                    else
                                                                    {
                                                                        var job = obj as ObjectModel.Interfaces.IJob;
                                                                        if(job != null)
                                                                        {
                                                                            // Jobs are tested before schedules, so an object
                                                                            // that is both is scripted as a job.
                                                                            regColls = JobScripter.ScriptObject(job, scriptInfo, endWithSlash: true);
                                                                        }
                                                                        else
                                                                        {
                                                                            var schedule = obj as ObjectModel.Interfaces.ISchedule;
                                                                            if(schedule != null)
                                                                            {
                                                                                regColls = ScheduleScripter.ScriptObject(schedule, scriptInfo, endWithSlash: true);
                                                                            }
                                                                            else
                                                                            {
                                                                                // Any object that matches none of the interfaces
                                                                                // yields an empty collection rather than null, and
                                                                                // because Count is then 0 the set-define step below
                                                                                // is skipped.
                                                                                regColls = new RegionCollection();
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // only set define if the is at least one statement
            if(regColls.Count > 0 && scriptInfo.Options[Option.IncludeSetDefineOff] && scriptInfo.Options[Option.IncludeSetDefineOffToScripter])
            {
                // Both IncludeSetDefineOff and IncludeSetDefineOffToScripter must be true to get
                // here. The region is created before the length check, but it is only kept when
                // GetSetDefineOff returns non-empty text.
                string s = StringUtils.GetSetDefineOff();
                Region r = new Region(RegionNames.SetDefineOffToScripter);
                
                // some statements can return a blank string, in which case we make no "set define" region
                if(s.Length > 0)
                {
                    r.AddStatement(s);
                    // Index 0 puts the region ahead of everything the scripter produced, so two
                    // scripted regions become three with the set-define region first.
                    regColls.Insert(0, r);
                }
            }

            // The returned collection is the instance the chosen scripter built, with the
            // set-define region inserted at its front when it was added.
            return regColls;
        }
    }
}
