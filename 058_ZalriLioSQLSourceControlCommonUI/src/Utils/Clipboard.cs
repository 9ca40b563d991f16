/*
 * Copies text to the system clipboard by handing the WPF clipboard call to an IDelayedInvoker
 * through BeginInvoke, instead of calling it directly.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Interfaces;

namespace ZalriLio.SQLSourceControl.CommonUI.Utils
{
    internal class Clipboard : IClipboard
    {
        private readonly IDelayedInvoker m_DelayedInvoker;

        public Clipboard(IDelayedInvoker delayedInvoker)
        {
            if (delayedInvoker == null)
                throw new ArgumentNullException("delayedInvoker");

            m_DelayedInvoker = delayedInvoker;
        }

        public void SetText(string text)
        {
            // The lambda captures the text argument, so that value is the one copied whenever the
            // invoker runs it.
            m_DelayedInvoker.BeginInvoke(new Action(() => System.Windows.Clipboard.SetText(text)));
        }
    }
}
