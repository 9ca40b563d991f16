// Stands in for the outside wizard control: a dialog form holding a wizard whose pages are
// panels shown one at a time under a caption band, with Back, Next, Finish and Cancel buttons.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.Wizard
{
    /// <summary>Whether a page's Finish button is enabled: True, False, or by default only on the last page.</summary>
    public enum WizardButtonEnabledDefault { Default, True, False }

    /// <summary>What the form's Cancel (Esc) does: Default closes the form, Custom leaves it to CancelButtonClick.</summary>
    public enum WizardCancelButtonDefault { Default, Custom, Cancel }

    /// <summary>What the form's Enter presses: Default leaves it to the page, Finish presses Finish.</summary>
    public enum WizardAcceptButtonDefault { Default, Finish }

    public class WizardPageCancelEventArgs : CancelEventArgs
    {
        public WizardPageCancelEventArgs(WizardPage page) { Page = page; }

        /// <summary>The page the event is about: the current page for a button, the page about to be shown for a selection change.</summary>
        public WizardPage Page { get; private set; }
    }

    public delegate void WizardPageCancelEventHandler(object sender, WizardPageCancelEventArgs e);

    /// <summary>Draws the wizard in the classic Windows style (the only look of this stand-in).</summary>
    public class WizardRenderer { }

    public class WindowsClassicWizardRenderer : WizardRenderer { }

    /// <summary>One page of a wizard: a panel with a caption and description shown above it.</summary>
    public class WizardPage : Panel
    {
        public WizardPage()
        {
            FinishButtonEnabled = WizardButtonEnabledDefault.Default;
            HelpButtonVisible = true;
        }

        public string PageCaption { get; set; }

        public string PageDescription { get; set; }

        /// <summary>Text shown in the dialog's title bar while the page is shown; empty keeps the dialog's own.</summary>
        public string PageTitleBarText { get; set; }

        public Image InteriorPageHeaderImage { get; set; }

        public bool HelpButtonVisible { get; set; }

        public WizardButtonEnabledDefault FinishButtonEnabled { get; set; }

        /// <summary>Raised when Back is pressed on this page, before the previous page is shown.</summary>
        public event WizardPageCancelEventHandler BackButtonClick;

        /// <summary>Raised when Next is pressed on this page, before the next page is shown; Cancel keeps it.</summary>
        public event WizardPageCancelEventHandler NextButtonClick;

        internal void OnButtonClick(bool next, WizardPageCancelEventArgs e)
        {
            WizardPageCancelEventHandler handler = next ? NextButtonClick : BackButtonClick;
            if (handler != null)
                handler(this, e);
        }
    }

    public class WizardPageCollection : Collection<WizardPage>
    {
        private readonly Wizard m_Owner;

        internal WizardPageCollection(Wizard owner) { m_Owner = owner; }

        public void AddRange(WizardPage[] pages)
        {
            foreach (WizardPage page in pages)
                Add(page);
        }

        protected override void InsertItem(int index, WizardPage item)
        {
            base.InsertItem(index, item);
            m_Owner.PageAdded(item);
        }
    }

    public class Wizard : Control, ISupportInitialize
    {
        private readonly Panel m_Header = new Panel();
        private readonly Label m_Caption = new Label();
        private readonly Label m_Description = new Label();
        private readonly PictureBox m_HeaderImage = new PictureBox();
        private readonly Panel m_Body = new Panel();
        private readonly FlowLayoutPanel m_Buttons = new FlowLayoutPanel();
        private readonly Button m_Back = new Button();
        private readonly Button m_Next = new Button();
        private readonly Button m_Finish = new Button();
        private readonly Button m_Cancel = new Button();
        private int m_SelectedIndex = -1;

        public Wizard()
        {
            Pages = new WizardPageCollection(this);
            FormCancelButton = WizardCancelButtonDefault.Default;
            m_Caption.Font = new Font(Font, FontStyle.Bold);
            m_Caption.SetBounds(16, 8, 400, 18);
            m_Description.SetBounds(32, 28, 380, 34);
            m_HeaderImage.Dock = DockStyle.Right;
            m_HeaderImage.Width = 60;
            m_Header.Dock = DockStyle.Top;
            m_Header.Height = 64;
            m_Header.BackColor = SystemColors.Window;
            m_Header.Controls.AddRange(new Control[] { m_Caption, m_Description, m_HeaderImage });
            m_Body.Dock = DockStyle.Fill;
            m_Buttons.Dock = DockStyle.Bottom;
            m_Buttons.Height = 40;
            m_Buttons.FlowDirection = FlowDirection.RightToLeft;
            m_Buttons.Controls.AddRange(new Control[] { m_Cancel, m_Finish, m_Next, m_Back });
            Controls.Add(m_Body);
            Controls.Add(m_Buttons);
            Controls.Add(m_Header);
            BackButtonText = "< Back";
            NextButtonText = "Next >";
            FinishButtonText = "Finish";
            m_Cancel.Text = "Cancel";
            m_Back.Click += delegate
            {
                WizardPageCancelEventArgs e = new WizardPageCancelEventArgs(SelectedPage);
                if (SelectedPage != null)
                    SelectedPage.OnButtonClick(false, e);
                if (!e.Cancel)
                    Move(-1);
            };
            m_Next.Click += delegate
            {
                WizardPageCancelEventArgs e = new WizardPageCancelEventArgs(SelectedPage);
                if (SelectedPage != null)
                    SelectedPage.OnButtonClick(true, e);
                if (!e.Cancel && NextButtonClick != null)
                    NextButtonClick(this, e);
                if (!e.Cancel)
                    Move(1);
            };
            m_Finish.Click += delegate
            {
                if (FinishButtonClick != null)
                    FinishButtonClick(this, EventArgs.Empty);
                Form form = FindForm();
                if (form != null)
                    form.Close();
            };
            m_Cancel.Click += delegate
            {
                if (CancelButtonClick != null)
                    CancelButtonClick(this, EventArgs.Empty);
                Form form = FindForm();
                if (FormCancelButton == WizardCancelButtonDefault.Default && form != null)
                    form.Close();
            };
        }

        public event EventHandler CancelButtonClick;
        public event WizardPageCancelEventHandler NextButtonClick;
        public event EventHandler FinishButtonClick;
        public event EventHandler SelectionChanged;
        public event WizardPageCancelEventHandler SelectionChanging;

        public WizardPageCollection Pages { get; private set; }

        public string BackButtonText { get { return m_Back.Text; } set { m_Back.Text = value; } }

        public string NextButtonText { get { return m_Next.Text; } set { m_Next.Text = value; } }

        public string FinishButtonText { get { return m_Finish.Text; } set { m_Finish.Text = value; } }

        public string CancelButtonText { get { return m_Cancel.Text; } set { m_Cancel.Text = value; } }

        public WizardAcceptButtonDefault FormAcceptButton { get; set; }

        public FlatStyle ButtonFlatStyle
        {
            get { return m_Next.FlatStyle; }
            set { foreach (Button button in new[] { m_Back, m_Next, m_Finish, m_Cancel }) button.FlatStyle = value; }
        }

        /// <summary>Whether Finish stands apart from Next; both are always shown here.</summary>
        public bool FinishButtonDistinct { get; set; }

        public WizardCancelButtonDefault FormCancelButton { get; set; }

        public WizardRenderer Renderer { get; set; }

        /// <summary>Enables or disables Finish for the page shown now.</summary>
        public bool FinishButtonEnabled
        {
            get { return m_Finish.Enabled; }
            set { m_Finish.Enabled = value; }
        }

        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set { Select(value); }
        }

        public WizardPage SelectedPage
        {
            get { return m_SelectedIndex >= 0 && m_SelectedIndex < Pages.Count ? Pages[m_SelectedIndex] : null; }
            set { Select(Pages.IndexOf(value)); }
        }

        public void BeginInit() { }

        public void EndInit()
        {
            if (m_SelectedIndex < 0 && Pages.Count > 0)
                Select(0);
        }

        /// <summary>Shows the first page when the wizard is first shown, if no page was chosen yet.</summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (m_SelectedIndex < 0 && Pages.Count > 0)
                Select(0);
        }

        internal void PageAdded(WizardPage page)
        {
            page.Visible = false;
            page.Dock = DockStyle.Fill;
            m_Body.Controls.Add(page);
        }

        private void Move(int step)
        {
            Select(m_SelectedIndex + step);
        }

        /// <summary>Shows a page; SelectionChanging can refuse it.</summary>
        private void Select(int index)
        {
            if (index < 0 || index >= Pages.Count || index == m_SelectedIndex)
                return;
            WizardPage page = Pages[index];
            WizardPageCancelEventArgs e = new WizardPageCancelEventArgs(page);
            if (SelectionChanging != null)
                SelectionChanging(this, e);
            if (e.Cancel)
                return;
            if (SelectedPage != null)
                SelectedPage.Visible = false;
            m_SelectedIndex = index;
            page.Visible = true;
            m_Caption.Text = page.PageCaption;
            m_Description.Text = page.PageDescription;
            m_HeaderImage.Image = page.InteriorPageHeaderImage;
            m_Back.Enabled = index > 0;
            m_Next.Enabled = index < Pages.Count - 1;
            m_Finish.Enabled = page.FinishButtonEnabled == WizardButtonEnabledDefault.True
                || (page.FinishButtonEnabled == WizardButtonEnabledDefault.Default && index == Pages.Count - 1);
            Form form = FindForm();
            if (form != null && !string.IsNullOrEmpty(page.PageTitleBarText))
                form.Text = page.PageTitleBarText;
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>A dialog form whose whole client area is a wizard.</summary>
    public class WizardDialogForm : Form
    {
        private readonly Wizard m_Wizard = new Wizard();

        public WizardDialogForm()
        {
            m_Wizard.Dock = DockStyle.Fill;
            Controls.Add(m_Wizard);
        }

        public Wizard Wizard
        {
            get { return m_Wizard; }
        }

        public string TitleBarText
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
