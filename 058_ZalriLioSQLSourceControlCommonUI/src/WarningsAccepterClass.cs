/*
 * Asks the user whether to accept a set of warnings by showing a modal warnings form, and reports
 * the answer as a boolean. The dialog is built and shown inside a delegate passed to the delayed
 * invoker, and its result is written to a captured local that is read after Invoke returns.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// This class lets DalbeBex ChangeScriptFactory ask the user whether a change script with some
    /// warnings should be created.
    /// </summary>
    class WarningsAccepterClass : IWarningsAccepter
    {
        readonly IUIFactory m_UIFactory;
        readonly IDelayedInvoker m_DelayedInvoker;

        public WarningsAccepterClass(IUIFactory uiFactory, IDelayedInvoker delayedInvoker)
        {
            m_UIFactory = uiFactory;
            m_DelayedInvoker = delayedInvoker;
        }

        public bool AcceptWarnings(ICollection<IWarning> warnings)
        {
            // An empty collection needs no decision, so no dialog is shown and true is returned.
            if (warnings.Count > 0)
            {
                DialogResult? ret = null;
                m_DelayedInvoker.Invoke(new MethodInvoker(() =>
                {
                    using (var form = new DalbeBexWarningsForm(warnings))
                    {
                        ret = m_UIFactory.WindowStackShowDialog(form);
                    }
                }));
                // Only OK counts as acceptance; Cancel or any other result returns false.
                return ret.Value == DialogResult.OK;
            }
            return true;
        }
    }
}
