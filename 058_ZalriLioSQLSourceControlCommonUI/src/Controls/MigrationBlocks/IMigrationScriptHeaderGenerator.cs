/*
 * Builds a script header string from an array of object names.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;

internal interface IMigrationScriptHeaderGenerator
{
    string CreateScriptHeader(string[] objectNames);
}
