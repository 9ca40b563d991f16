/*
 * Shows an about dialog that runs a timed picture sequence. When the form becomes visible, the
 * fade box fades in the first picture. Each completed fade then advances a small state machine
 * driven by the timer, and the sequence ends by swapping the fade box for the puzzle board. The
 * serial number label's context menu lets the user re-enter licence details without the sequence
 * advancing meanwhile.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

internal sealed class AboutForm : Form
{
    private Label m_ButtonLabel;
    private Button buttonOK;
    private Label label1;
    private PictureBox m_ProfilerPicture;
    private IContainer components;
    private Timer m_Timer;
    private PictureBox m_CompanyPicture;
    private Label lblSerialNumber;
    private PuzzleBoard m_Puzzle;
    private FadeBox m_FadeBox;
    private ContextMenu lblSerialNumberContextMenu;
    private MenuItem menuItemEnterSerialNumber;
    /// <summary>
    /// Step of the picture sequence: 0 while the first picture shows, 1 while it fades out, 2 while
    /// the second picture fades in; only OnTimerTick and FadeBox_Faded change it.
    /// </summary>
    private int m_state = 0;

    public AboutForm()
    {
        this.InitializeComponent();
        m_ButtonLabel.Text = ProfilerUtilities.ApplicationTitle;
        // The two hidden picture boxes only hold images, and the fade box displays them.
        m_FadeBox.BackgroundImage = m_ProfilerPicture.Image;
        m_Puzzle.Visible = false;
        lblSerialNumber.Text = AppSettings.CurrentLicence.SerialNumber;
        lblSerialNumber.ContextMenu = lblSerialNumberContextMenu;
        m_FadeBox.FadeCompleted += new EventHandler(this.FadeBox_Faded);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
        this.m_ButtonLabel = new System.Windows.Forms.Label();
        this.m_Timer = new System.Windows.Forms.Timer(this.components);
        this.buttonOK = new System.Windows.Forms.Button();
        this.label1 = new System.Windows.Forms.Label();
        this.m_ProfilerPicture = new System.Windows.Forms.PictureBox();
        this.m_CompanyPicture = new System.Windows.Forms.PictureBox();
        this.lblSerialNumber = new System.Windows.Forms.Label();
        this.lblSerialNumberContextMenu = new System.Windows.Forms.ContextMenu();
        this.menuItemEnterSerialNumber = new System.Windows.Forms.MenuItem();
        m_Puzzle = new PuzzleBoard();
        m_FadeBox = new FadeBox();

        this.SuspendLayout();
        // 
        // m_ButtonLabel
        // 
        this.m_ButtonLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.m_ButtonLabel.Location = new System.Drawing.Point(216, 296);
        this.m_ButtonLabel.Name = "lblBuild";
        this.m_ButtonLabel.Size = new System.Drawing.Size(166, 16);
        this.m_ButtonLabel.TabIndex = 1;
        this.m_ButtonLabel.Text = "Build unknown";
        this.m_ButtonLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // m_Timer
        // 
        this.m_Timer.Tick += new System.EventHandler(this.OnTimerTick);
        // 
        // buttonOK
        // 
        this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.buttonOK.Location = new System.Drawing.Point(304, 320);
        this.buttonOK.Name = "button1";
        this.buttonOK.Size = new System.Drawing.Size(75, 23);
        this.buttonOK.TabIndex = 2;
        this.buttonOK.Text = "&OK";
        // 
        // label1
        // 
        this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label1.Location = new System.Drawing.Point(8, 296);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(192, 16);
        this.label1.TabIndex = 1;
        this.label1.Text = "(c) Northwind Labs 1999-2008";
        // 
        // m_ProfilerPicture
        // 
        this.m_ProfilerPicture.BackColor = System.Drawing.Color.White;
        this.m_ProfilerPicture.Image = ((System.Drawing.Image)(resources.GetObject("m_ProfilerPicture.Image")));
        this.m_ProfilerPicture.Location = new System.Drawing.Point(0, 0);
        this.m_ProfilerPicture.Name = "m_ProfilerPicture";
        this.m_ProfilerPicture.Size = new System.Drawing.Size(392, 288);
        this.m_ProfilerPicture.TabIndex = 0;
        this.m_ProfilerPicture.TabStop = false;
        this.m_ProfilerPicture.Visible = false;
        // 
        // m_CompanyPicture
        // 
        this.m_CompanyPicture.Image = ((System.Drawing.Image)(resources.GetObject("m_CompanyPicture.Image")));
        this.m_CompanyPicture.Location = new System.Drawing.Point(0, 0);
        this.m_CompanyPicture.Name = "m_CompanyPicture";
        this.m_CompanyPicture.Size = new System.Drawing.Size(392, 288);
        this.m_CompanyPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.m_CompanyPicture.TabIndex = 7;
        this.m_CompanyPicture.TabStop = false;
        this.m_CompanyPicture.Visible = false;
        // 
        // lblSerialNumber
        // 
        this.lblSerialNumber.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lblSerialNumber.Location = new System.Drawing.Point(8, 320);
        this.lblSerialNumber.Name = "lblSerialNumber";
        this.lblSerialNumber.Size = new System.Drawing.Size(224, 16);
        this.lblSerialNumber.TabIndex = 8;
        // 
        // lblSerialNumberContextMenu
        // 
        this.lblSerialNumberContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemEnterSerialNumber });
        // 
        // menuItemEnterSerialNumber
        // 
        this.menuItemEnterSerialNumber.Index = 0;
        this.menuItemEnterSerialNumber.Text = "Enter serial number";
        this.menuItemEnterSerialNumber.Click += new System.EventHandler(this.menuItemEnterSerialNumber_Click);
        // 
        // m_Puzzle
        // 
        this.m_Puzzle.SourceImage = ((System.Drawing.Image)(resources.GetObject("m_Puzzle.Image")));
        this.m_Puzzle.Location = new System.Drawing.Point(0, 0);
        this.m_Puzzle.Name = "m_Puzzle";
        this.m_Puzzle.Size = new System.Drawing.Size(392, 288);
        this.m_Puzzle.TabIndex = 9;
        this.m_Puzzle.Solved += new System.EventHandler(this.m_Puzzle_Moved);
        // 
        // m_FadeBox
        // 
        this.m_FadeBox.BackColor = System.Drawing.SystemColors.Window;
        this.m_FadeBox.BackgroundImage = null;
        this.m_FadeBox.Location = new System.Drawing.Point(0, 0);
        this.m_FadeBox.Name = "m_FadeBox";
        this.m_FadeBox.Size = new System.Drawing.Size(392, 288);
        this.m_FadeBox.TabIndex = 10;
        // 
        // AboutForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.ClientSize = new System.Drawing.Size(386, 352);
        this.Controls.Add(m_ProfilerPicture);
        this.Controls.Add(this.lblSerialNumber);
        this.Controls.Add(this.buttonOK);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.m_ButtonLabel);
        this.Controls.Add(m_Puzzle);
        this.Controls.Add(m_FadeBox);
        this.Controls.Add(this.m_CompanyPicture);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AboutForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "About ANTS Profiler";
        this.VisibleChanged += new System.EventHandler(this.AboutForm_VisibleChanged);
        this.HelpRequested += new HelpEventHandler(this.AboutForm_HelpRequested);
        this.ResumeLayout(false);
    }

    private void AboutForm_VisibleChanged(object sender, System.EventArgs e)
    {
        if (this.Visible)
        {
            m_FadeBox.FadeIn();
        }
    }

    private void FadeBox_Faded(object sender, EventArgs e)
    {
        // Trace: a fade-in ending at 0 starts a 10-second timer; its tick sets 1 and fades out;
        // that fade ending at 1 sets 2 and fades in the company image; that fade ending at 2 shows
        // the puzzle.
        switch (m_state)
        {
            case 0:
                m_Timer.Interval = 10 * 1000;
                m_Timer.Enabled = true;
                break;
            case 1:
                m_state++;
                m_FadeBox.BackgroundImage = m_CompanyPicture.Image;
                m_FadeBox.FadeIn();
                break;
            case 2:
                m_Puzzle.Visible = true;
                m_FadeBox.Visible = false;
                m_Timer.Enabled = false;
                break;

        }
    }

    private void OnTimerTick(object sender, System.EventArgs e)
    {
        m_Timer.Enabled = false;
        m_state++;
        m_FadeBox.FadeOut();
    }

    private void m_Puzzle_Moved(object sender, EventArgs e)
    {
        MessageBox.Show("Best wishes from the ANTS Profiler Team at Northwind Labs!!!");
    }

    private void AboutForm_HelpRequested(object sender, HelpEventArgs e)
    {
        ProfilerUtilities.RefreshControl(this);
        e.Handled = true;
    }

    private void menuItemEnterSerialNumber_Click(object sender, System.EventArgs e)
    {
        // The timer is stopped so the sequence cannot advance while the licence dialog is open,
        // and it is restarted only if it was running before.
        bool timerWasRunning = this.m_Timer.Enabled;
        this.m_Timer.Stop();
        AppSettings.CurrentLicence.DisplayUI();
        AppSettings.RefreshLicence();
        AppSettings.CurrentLicence.Save();
        this.lblSerialNumber.Text = AppSettings.CurrentLicence.SerialNumber;
        if (timerWasRunning)
        {
            this.m_Timer.Start();
        }
    }
}
