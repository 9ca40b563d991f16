using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// A dialog with OK and Cancel at the right of the button strip. OK starts disabled and does
    /// what the subclass's OnOkButtonClick says; Cancel (also Escape) closes the dialog with Cancel.
    /// </summary>
    public abstract class BaseFormWithOkCancelButtons : BaseFormWithButtons
    {
        readonly Button m_OkButton = new Button { Name = "m_OkButton", Text = "OK", Size = new Size(75, 23), Location = new Point(117, 7), Enabled = false, TabIndex = 1, UseVisualStyleBackColor = true };
        readonly Button m_CancelButton = new Button { Name = "m_CancelButton", Text = "Cancel", Size = new Size(75, 23), Location = new Point(204, 7), DialogResult = DialogResult.Cancel, TabIndex = 2, UseVisualStyleBackColor = true };

        /// <summary>rememberPosition: whether the dialog keeps its place and size between showings.</summary>
        protected BaseFormWithOkCancelButtons(bool rememberPosition)
            : base(ServiceLocator.Get<UIOptions>())
        {
            m_OkButton.Anchor = m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_ButtonPanel.Controls.Add(m_OkButton);
            m_ButtonPanel.Controls.Add(m_CancelButton);
            AcceptButton = m_OkButton;
            CancelButton = m_CancelButton;
            m_OkButton.Click += (sender, e) => OnOkButtonClick(sender, e);
            RememberPosition = rememberPosition;
        }

        protected string OkButtonText
        {
            set { m_OkButton.Text = value; }
        }

        protected string CancelButtonText
        {
            set { m_CancelButton.Text = value; }
        }

        protected void SetOkEnabled(bool enabled)
        {
            m_OkButton.Enabled = enabled;
        }

        protected abstract void OnOkButtonClick(object sender, EventArgs e);
    }
}
