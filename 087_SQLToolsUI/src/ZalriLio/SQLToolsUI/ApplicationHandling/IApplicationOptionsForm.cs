/*
 * Disposable modal options dialog that exposes Populate and a ShowDialog that takes an owner
 * window.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IApplicationOptionsForm : IDisposable
    {
        void Populate();
        DialogResult ShowDialog(IWin32Window owner);
    }
}
