/*
 * Builds the SQL block comment placed at the top of a new migration script. Given object names, it
 * lists them one per line and limits the script to those objects; given none, it says the script
 * is for data changes only. In both templates {0} is Environment.NewLine.
 */
using System;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class MigrationScriptHeaderGenerator : IMigrationScriptHeaderGenerator
    {
        public string CreateScriptHeader(string[] objectNames)
        {
            // A null array throws ArgumentNullException from Any, and an empty one takes the
            // data-only text below. For example, {"dbo.A","dbo.B"} puts dbo.A and dbo.B on
            // separate lines inside the comment.
            if (objectNames.Any())
            {
                var affectedObjectNames = string.Join(Environment.NewLine, objectNames);
                return string.Format("/*{0}This migration script replaces uncommitted changes made to these objects:{0}{1}{0}{0}Use this script to make necessary schema and data changes for these objects only. Schema changes to any other objects won't be deployed.{0}{0}Schema changes and migration scripts are deployed in the order they're committed.{0}{0}Migration scripts must not reference static data. When you deploy migration scripts alongside static data {0}changes, the migration scripts will run first. This can cause the deployment to fail.{0}*/",
                                             Environment.NewLine, affectedObjectNames);
            }
            return string.Format("/*{0}Use this migration script to make data changes only. You must commit any additive schema changes first.{0}Schema changes and migration scripts are deployed in the order they're committed.{0}{0}Migration scripts must not reference static data. When you deploy migration scripts alongside static data {0}changes, the migration scripts will run first. This can cause the deployment to fail.{0}*/", Environment.NewLine);
        }
    }
}
