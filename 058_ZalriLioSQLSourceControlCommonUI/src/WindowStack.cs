using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using IWin32Window = System.Windows.Forms.IWin32Window;
using ZalriLio.SQLSourceControl.CommonUI.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// Keeps track of parents for each form, and sets the top form on the stack as the parent for a new form.
    /// First in last out, so parent has to be closed before the child. You can use it multiple times, but if you
    /// are you should do so on a single ui thread.
    /// </summary>
    class WindowStack : IWindowStack
    {
        readonly IWin32Window m_ParentWindow;
        readonly IDelayedInvoker m_Invoker;
        readonly object m_BigLock = new object();
        /// <summary>
        /// Top of the stack is the newest open form and becomes the parent of the next one.
        /// </summary>
        readonly Stack<Form> m_Forms = new Stack<Form>();

        public WindowStack(IWin32Window parentWindow, IDelayedInvoker invoker)
        {
            m_ParentWindow = parentWindow;
            m_Invoker = invoker;
        }

        public DialogResult ShowDialog(Form form)
        {
            return DoWithParent(form, form.ShowDialog);
        }

        public void ShowDialog(Func<Window> windowFactory)
        {
            m_Invoker.Invoke(new MethodInvoker(() => Forms.ErrorDialog.Reporter.Do(() =>
            {
                Window window = windowFactory();
                // A WPF window has no WinForms owner, so the owner handle is set through interop
                // to keep it above the host window.
                new WindowInteropHelper(window).Owner = m_ParentWindow.Handle;
                window.ShowDialog();
            })));
        }

        /// <summary>
        /// Gets around funny control macro invocation problems when running inside the VisualStudio ui thread.
        /// </summary>
        public T DoWithParent<T>(Form form, Func<IWin32Window, T> actionWithParent)
        {
            var ret = default(T);
            DoActionWithParent(form, parent =>{
                    ret = actionWithParent(parent);
                });
            return ret;
        }


        void DoActionWithParent(Form form, Action<IWin32Window> actionWithParent)
        {
            // The form is pushed as a side effect of GetParent, so it must be called only once per
            // shown form.
            m_Invoker.Invoke(new MethodInvoker(() => Forms.ErrorDialog.Reporter.Do(() => actionWithParent(GetParent(form)))));
        }

        /// <summary>
        /// Gets around funny control macro invocation problems when running inside the SSMS ui thread. 
        /// </summary>
        public T GetBlockingWithParent<T>(Func<IWin32Window,T> actionWithParent)
        {
            var ret = default(T);
            DoBlockingWithParent(parent =>
            {
                ret = actionWithParent(parent);
            });
            return ret;
        }

        public void DoBlockingWithParent(Action<IWin32Window> actionWithParent)
        {
            // Holding the lock while invoking blocks GetParent and the close handlers on other
            // threads until the action finishes.
            lock (m_BigLock)
            {
                m_Invoker.Invoke(new MethodInvoker(() => Forms.ErrorDialog.Reporter.Do(() =>
                    actionWithParent(m_Forms.Count == 0 ? m_ParentWindow : new ParentWindow(m_Forms.Peek().Handle)))));
            }
        }


        IWin32Window GetParent(Form newForm)
        {
            lock (m_BigLock)
            {
                // Reads the parent before pushing so a form is never its own parent.
                var parent = m_Forms.Count == 0
                                 ? m_ParentWindow
                                 : new ParentWindow(m_Forms.Peek().Handle);

                m_Forms.Push(newForm);
                // Both Closed and Disposed are hooked because either may come first; the handler
                // pops only when the form is still on top, so the second call does nothing.
                newForm.Closed += Closed(newForm);
                newForm.Disposed += Closed(newForm);
                return parent;
            }
        }

        EventHandler Closed(Form form)
        {
            return delegate
            {
                lock (m_BigLock)
                {
                    // A form closed out of order is taken out of the stack without popping someone
                    // else's entry.
                    if (m_Forms.Count > 0 && m_Forms.Peek() == form)
                    {
                        Form top = m_Forms.Pop();
                        if (!Equals(form, top))
                            throw new InvalidOperationException(
                                string.Format("Lock violation detected.\r\n Expected {0} actual {1}", form, top));
                    }
                    else if (m_Forms.Contains(form))
                    {
                        var rest = new Stack<Form>();
                        while (m_Forms.Count > 0)
                        {
                            Form f = m_Forms.Pop();
                            if (f != form)
                                rest.Push(f);
                        }
                        while (rest.Count > 0)
                            m_Forms.Push(rest.Pop());
                    }
                }
            };
        }
    }
}
