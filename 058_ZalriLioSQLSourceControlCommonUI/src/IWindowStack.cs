/*
 * Modal window helpers: ShowDialog takes a form, DoWithParent takes a form and a function of
 * IWin32Window, and GetBlockingWithParent takes only the function.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI;

public interface IWindowStack
{
    DialogResult ShowDialog(Form form);

    T DoWithParent<T>(Form form, Func<IWin32Window, T> actionWithParent);

    T GetBlockingWithParent<T>(Func<IWin32Window, T> actionWithParent);
}
