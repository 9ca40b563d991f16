/*
 * Produces migration script text, as a single string, from compare differences and a bound
 * database.
 */
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;

internal interface IMigrationScriptGenerator
{
    string CreateScriptFromDifferences(ICompareDifferences differences, IBoundDatabase database);
}
