/*
 * Thin folder browser dialog wrapper: read SelectedPath after ShowDialog returns its DialogResult.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.FolderSelection;

public interface IFolderBrowserDialog
{
    DialogResult ShowDialog();
    string SelectedPath { get; }
}
