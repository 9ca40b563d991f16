/*
 * Dialog frame for licensing pages. It has a title strip, a left icon column, a main panel holding
 * one page at a time, and a bottom row with Other, Accept and Cancel buttons. SetControl installs
 * an ILicensingPage in the main panel and records its id. The Other and Accept buttons only raise
 * events for the caller to handle, while Cancel sets the dialog result to Cancel. When no icon is
 * supplied, the constructor shows the running executable's shell icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Resources;
using ZalriLio.Licensing.Client.UI.Controls;

namespace ZalriLio.Licensing.Client.UI
{
    public class LicensingForm : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private TableLayoutPanel m_buttonLayoutPanel;
        private Button m_OtherButton;
        private Button m_AcceptButton;
        private Button m_CancelButton;
        private Panel m_bottomPanel;
        private Panel m_leftPanel;
        private PictureBox m_PictureIcon;
        private Panel panel1;
        private Label m_labelTitle;
        private Spinner m_Spinner;
        private Panel panel2;
        public Panel MainPanel;

        /// <summary>
        /// Stays -1 until the first SetControl call.
        /// </summary>
        private int m_CurrentPageId = -1;

        public event EventHandler OtherButtonClicked;

        public event EventHandler AcceptButtonClicked;

        public LicensingForm(Image areaIcon)
        {
            InitializeComponent();

            // The shell call fills info for the executable and returns non-zero on success, and
            // hIcon is then an unmanaged handle that must be released. On failure, the designer's
            // default image stays.
            if (areaIcon == null)
            {
                AppIcon.SHFILEINFO info = new AppIcon.SHFILEINFO();
                uint cbFileInfo = (uint)Marshal.SizeOf(info);
                if (AppIcon.SHGetFileInfo(Application.ExecutablePath, 0, ref info, cbFileInfo, 0x000000100) != 0)
                {
                    using (Icon shellIcon = Icon.FromHandle(info.hIcon))
                    {
                        // Icon.FromHandle does not own the handle, so the icon is cloned into one
                        // the form keeps. This happens before the wrapper is disposed and
                        // DestroyIcon frees the handle.
                        m_PictureIcon.Image = (Icon = (Icon)shellIcon.Clone()).ToBitmap();
                    }
                    AppIcon.DestroyIcon(info.hIcon);
                }
            }
            else
            {
                m_PictureIcon.Image = areaIcon;
            }
            
        }

        public Button OtherButton
        {
            get { return m_OtherButton; }
        }

        public int PageId
        {
            get { return m_CurrentPageId; }
        }

        public Spinner Spinner
        {
            get { return m_Spinner; }
        }

        public void SetControl(ILicensingPage page, int pageId)
        {
            // The id is stored even when page is not a Control; in that case nothing else changes.
            m_CurrentPageId = pageId;
            Control control = page as Control;

            if (control != null)
            {
                control.Dock = DockStyle.Fill;

                // StartPage runs before Title is read, and the page is shown only after that.
                page.StartPage(this);

                m_labelTitle.Text = page.Title;

                MainPanel.SuspendLayout();

                // Clear removes the previous page without disposing it.
                MainPanel.Controls.Clear();
                MainPanel.Controls.Add(control);

                MainPanel.ResumeLayout();

                MainPanel.ResumeLayout(true);
            }
        }

        private void m_AcceptButton_Click(object sender, EventArgs e)
        {
            OnAccept(sender, e);
        }

        public void OnAccept(object sender, EventArgs e)
        {
            if (AcceptButtonClicked != null)
            {
                AcceptButtonClicked(sender, e);
            }
        }

        private void m_OtherButton_Click(object sender, EventArgs e)
        {
            OnOther(sender, e);
        }

        public void OnOther(object sender, EventArgs e)
        {
            if (OtherButtonClicked != null)
            {
                OtherButtonClicked(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel2 docks its children in reverse order of addition, so m_leftPanel and panel1 claim
        /// the left and top edges first and MainPanel fills the rest. The Accept and Cancel buttons
        /// are also the form's Enter and Esc buttons.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            pictureBox1 = new PictureBox();
            m_buttonLayoutPanel = new TableLayoutPanel();
            m_OtherButton = new Button();
            m_AcceptButton = new Button();
            m_CancelButton = new Button();
            m_bottomPanel = new Panel();
            MainPanel = new Panel();
            m_leftPanel = new Panel();
            m_PictureIcon = new PictureBox();
            panel1 = new Panel();
            m_labelTitle = new Label();
            panel2 = new Panel();
            m_Spinner = new Spinner(components);
            ((ISupportInitialize)pictureBox1).BeginInit();
            m_buttonLayoutPanel.SuspendLayout();
            m_bottomPanel.SuspendLayout();
            m_leftPanel.SuspendLayout();
            ((ISupportInitialize)m_PictureIcon).BeginInit();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.ZalriLio60px;
            pictureBox1.Location = new Point(12, 13);
            pictureBox1.Name = StringTable2.StringSegment053();
            pictureBox1.Size = new Size(60, 19);
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // m_buttonLayoutPanel
            // 
            m_buttonLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonLayoutPanel.AutoSize = true;
            m_buttonLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_buttonLayoutPanel.ColumnCount = 4;
            m_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            m_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            m_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            m_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            m_buttonLayoutPanel.Controls.Add(m_OtherButton, 0, 0);
            m_buttonLayoutPanel.Controls.Add(m_AcceptButton, 1, 0);
            m_buttonLayoutPanel.Controls.Add(m_CancelButton, 2, 0);
            m_buttonLayoutPanel.Location = new Point(281, 8);
            m_buttonLayoutPanel.Name = StringTable2.StringSegment168();
            m_buttonLayoutPanel.RowCount = 1;
            m_buttonLayoutPanel.RowStyles.Add(new RowStyle());
            m_buttonLayoutPanel.Size = new Size(253, 29);
            m_buttonLayoutPanel.TabIndex = 1;
            // 
            // m_OtherButton
            // 
            m_OtherButton.AutoSize = true;
            m_OtherButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_OtherButton.Location = new Point(3, 3);
            m_OtherButton.MinimumSize = new Size(75, 23);
            m_OtherButton.Name = StringTable2.StringSegment169();
            m_OtherButton.Size = new Size(75, 23);
            m_OtherButton.TabIndex = 0;
            m_OtherButton.Text = StringTable2.StringSegment170();
            m_OtherButton.UseVisualStyleBackColor = true;
            m_OtherButton.Click += new EventHandler(m_OtherButton_Click);
            // 
            // m_AcceptButton
            // 
            m_AcceptButton.AutoSize = true;
            m_AcceptButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_AcceptButton.Location = new Point(84, 3);
            m_AcceptButton.MinimumSize = new Size(75, 23);
            m_AcceptButton.Name = StringTable2.StringSegment171();
            m_AcceptButton.Size = new Size(75, 23);
            m_AcceptButton.TabIndex = 1;
            m_AcceptButton.Text = StringTable2.StringSegment172();
            m_AcceptButton.UseVisualStyleBackColor = true;
            m_AcceptButton.Click += new EventHandler(m_AcceptButton_Click);
            // 
            // m_CancelButton
            // 
            m_CancelButton.AutoSize = true;
            m_CancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CancelButton.Location = new Point(165, 3);
            m_CancelButton.MinimumSize = new Size(75, 23);
            m_CancelButton.Name = StringTable2.TextAt32190Len28();
            m_CancelButton.Size = new Size(75, 23);
            m_CancelButton.TabIndex = 2;
            m_CancelButton.Text = StringTable2.TextAt12868Len12();
            m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_bottomPanel
            // 
            m_bottomPanel.BackColor = Color.Transparent;
            m_bottomPanel.Controls.Add(pictureBox1);
            m_bottomPanel.Controls.Add(m_buttonLayoutPanel);
            m_bottomPanel.Dock = DockStyle.Bottom;
            m_bottomPanel.Location = new Point(0, 313);
            m_bottomPanel.Name = StringTable2.StringSegment173();
            m_bottomPanel.Size = new Size(534, 44);
            m_bottomPanel.TabIndex = 2;
            // 
            // MainPanel
            // 
            MainPanel.BackColor = SystemColors.Window;
            MainPanel.Dock = DockStyle.Fill;
            MainPanel.Location = new Point(95, 59);
            MainPanel.Name = StringTable2.StringSegment174();
            MainPanel.Padding = new Padding(0, 0, 20, 20);
            MainPanel.Size = new Size(439, 253);
            MainPanel.TabIndex = 3;
            // 
            // m_leftPanel
            // 
            m_leftPanel.BackColor = SystemColors.Window;
            m_leftPanel.Controls.Add(m_PictureIcon);
            m_leftPanel.Dock = DockStyle.Left;
            m_leftPanel.Location = new Point(0, 0);
            m_leftPanel.Name = StringTable2.StringSegment175();
            m_leftPanel.Size = new Size(95, 312);
            m_leftPanel.TabIndex = 4;
            // 
            // m_PictureIcon
            // 
            m_PictureIcon.Dock = DockStyle.Top;
            m_PictureIcon.Image = Properties.Resources.Warning32;
            m_PictureIcon.Location = new Point(0, 0);
            m_PictureIcon.Name = StringTable2.StringSegment176();
            m_PictureIcon.Size = new Size(95, 95);
            m_PictureIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            m_PictureIcon.TabIndex = 0;
            m_PictureIcon.TabStop = false;
            // 
            // panel1
            // 
            panel1.BackColor = SystemColors.Window;
            panel1.Controls.Add(m_labelTitle);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(95, 0);
            panel1.Name = StringTable2.TextAt5128Len12();
            panel1.Size = new Size(439, 59);
            panel1.TabIndex = 0;
            // 
            // m_labelTitle
            // 
            m_labelTitle.Dock = DockStyle.Fill;
            m_labelTitle.Font = new Font(StringTable2.StringSegment177(), 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            m_labelTitle.Location = new Point(0, 0);
            m_labelTitle.Name = StringTable2.StringSegment178();
            m_labelTitle.Padding = new Padding(0, 10, 10, 10);
            m_labelTitle.Size = new Size(439, 59);
            m_labelTitle.TabIndex = 1;
            m_labelTitle.Text = StringTable2.StringSegment179();
            m_labelTitle.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panel2
            // 
            panel2.BackColor = SystemColors.ActiveBorder;
            panel2.Controls.Add(MainPanel);
            panel2.Controls.Add(panel1);
            panel2.Controls.Add(m_leftPanel);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 0);
            panel2.Name = StringTable2.StringSegment014();
            panel2.Padding = new Padding(0, 0, 0, 1);
            panel2.Size = new Size(534, 313);
            panel2.TabIndex = 2;
            // 
            // LicensingForm
            // 
            AcceptButton = m_AcceptButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_CancelButton;
            ClientSize = new Size(534, 357);
            Controls.Add(panel2);
            Controls.Add(m_bottomPanel);
            Font = new Font(StringTable2.TextAt86548Len12(), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable2.StringSegment180();
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable2.StringSegment180();
            ((ISupportInitialize)pictureBox1).EndInit();
            m_buttonLayoutPanel.ResumeLayout(false);
            m_buttonLayoutPanel.PerformLayout();
            m_bottomPanel.ResumeLayout(false);
            m_bottomPanel.PerformLayout();
            m_leftPanel.ResumeLayout(false);
            ((ISupportInitialize)m_PictureIcon).EndInit();
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private static class AppIcon
        {
            public struct SHFILEINFO
            {
                public IntPtr hIcon;
                public IntPtr iIcon;
                public uint dwAttributes;
                /// <summary>
                /// Fixed string lengths of 260 and 80 characters give the marshalled struct a fixed
                /// size, which the constructor passes as cbFileInfo.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
                public string szDisplayName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
                public string szTypeName;
            };

            [DllImport("shell32.dll")]
            public static extern int SHGetFileInfo(string pszPath,
                                        uint dwFileAttributes,
                                        ref SHFILEINFO psfi,
                                        uint cbFileInfo,
                                        uint uFlags);

            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }
    }
}
