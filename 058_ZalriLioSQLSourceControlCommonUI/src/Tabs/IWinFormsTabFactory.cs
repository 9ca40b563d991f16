/*
 * Creates the controls for six tabs, namely commit, get latest, migrations, pre/post scripts,
 * locking and setup; each returns a plain Control.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs;

internal interface IWinFormsTabFactory
{
    Control CreateCommitTab();
    Control CreateGetLatestTab();
    Control CreateMigrationsTab();
    Control CreatePrePostScriptsTab();
    Control CreateLockingTab();
    Control CreateSetupTab();
}
