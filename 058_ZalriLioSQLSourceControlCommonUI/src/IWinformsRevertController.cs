/*
 * Reverts a ToRevertChangeSet and reports the outcome as a DialogResult.
 */
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff;

namespace ZalriLio.SQLSourceControl.CommonUI;

internal interface IWinformsRevertController
{
    DialogResult RevertChangeSet(ToRevertChangeSet changeSet);
}
