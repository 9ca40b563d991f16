/*
 * Three migration editor modes; Create is the zero value and so the default.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;

internal enum MigrationEditorMode
{
    Create,
    EditBeforeCommit,
    EditAfterCommit
}
