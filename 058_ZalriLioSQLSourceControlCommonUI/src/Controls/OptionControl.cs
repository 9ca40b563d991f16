/*
 * Hosts two fill-docked child controls built from factories, showing the first and hiding the
 * second until SetControl switches between them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    [DesignerCategory("")]
    abstract class OptionControl<T1, T2> : UserControl where T1 : Control where T2 : Control
    {
        protected readonly T1 m_T1;
        protected readonly T2 m_T2;

        protected OptionControl(Func<T1> t1Factory, Func<T2> t2Factory)
        {
            SuspendLayout();
            m_T1 = InitialiseControl(t1Factory, true);
            m_T2 = InitialiseControl(t2Factory, false);
            ResumeLayout(false);
        }

        T InitialiseControl<T>(Func<T> controlFactory, bool isVisibile) where T : Control
        {
            var control = controlFactory();
            control.Dock = DockStyle.Fill;
            // Names each child after its type; for example, a ToCommitTabControl child becomes
            // m_ToCommitTabControl.
            control.Name = "m_" + typeof(T).Name;
            control.Visible = isVisibile;
            Controls.Add(control);

            return control;
        }

        /// <summary>
        /// True shows T1 and hides T2, and false does the reverse.
        /// </summary>
        protected void SetControl(bool showFirstOne)
        {
            m_T2.Visible = !showFirstOne;
            m_T1.Visible = showFirstOne;
        }
    }
}
