/*
 * Shows a modal message whose height fits its text, in OK/Cancel, Yes/No, OK-only and warning
 * forms, with a check box to suppress it for good. Each public method returns an affirmative
 * result at once when the named bool setting is already set. Otherwise it prepares a dialog and
 * passes it to ShowDialog, which sizes, shows and disposes it, and writes the setting after OK
 * with the box ticked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

internal sealed class MessageDialog : Form
{
    private PictureBox pictureBox1;
    private Panel panel1;
    private Button cmdOK;
    private CheckBox chkDontShowAgain;
    private Button cmdCancel;
    private Label lblText;
    private ImageList imageList1;
    private System.ComponentModel.IContainer components;

    public MessageDialog()
    {
        InitializeComponent();
    }

    public static DialogResult ShowMessage( string message, string conditionalShowSettingName )
    {
        // Check message condition has been set
        if( ProfilerUtilities.ReadBoolSetting( conditionalShowSettingName ) )
        {
            return DialogResult.OK;
        }

        var f = new MessageDialog();
        var response = ShowDialog( f, message, conditionalShowSettingName );
        return response;
    }

    public static DialogResult ShowYesNo( string message, string conditionalShowSettingName )
    {
        // Check message condition has been set
        if( ProfilerUtilities.ReadBoolSetting( conditionalShowSettingName ) )
        {
            return DialogResult.Yes;
        }

        // Only the captions change: the buttons still return OK and Cancel, which are mapped to
        // Yes and No below. A suppressed dialog always answers Yes, because ShowDialog saves the
        // setting only after OK.
        var f = new MessageDialog { cmdCancel = { Text = "No" }, cmdOK = { Text = "Yes" } };
        
        var response = ShowDialog( f, message, conditionalShowSettingName );

        // Turn OK and CANCEL into YES and NO
        if( response == DialogResult.OK )
        {
            response = DialogResult.Yes;
        }
        else if( response == DialogResult.Cancel )
        {
            response = DialogResult.No;
        }
        return response;
    }
    public static DialogResult ShowWarning(string message, string conditionalShowSettingName)
    {
        // Check message condition has been set
        if (ProfilerUtilities.ReadBoolSetting(conditionalShowSettingName))
        {
            return DialogResult.OK;
        }

        var f = new MessageDialog();
        f.pictureBox1.Image = f.imageList1.Images[0];
        f.cmdCancel.Visible = false;
        // With Cancel hidden, the lone OK button is centred at x = (form width - 72) / 2, using
        // its designer width of 72.
        f.cmdOK.Location = new Point((f.Width - f.cmdOK.Width) / 2, f.cmdOK.Location.Y);
        // Escape now also closes through OK, so a ticked check box is saved even when the user
        // dismisses with Escape.
        f.CancelButton = f.cmdOK;

        var response = ShowDialog(f, message, conditionalShowSettingName);

        return response;
    }

    public static DialogResult ShowOkOnly(string message, string conditionalShowSettingName)
    {
        // Check message condition has been set
        if (ProfilerUtilities.ReadBoolSetting(conditionalShowSettingName))
        {
            return DialogResult.OK;
        }

        MessageDialog f = new MessageDialog();
        f.cmdCancel.Visible = false;
        f.cmdOK.Location = new Point((f.Width - f.cmdOK.Width) / 2, f.cmdOK.Location.Y);
        f.CancelButton = f.cmdOK;

        var response = ShowDialog(f, message, conditionalShowSettingName);

        return response;
    }
    private static DialogResult ShowDialog( MessageDialog dlg, string message, string conditionalShowSettingName)
    {
        // Get the real height of the message

        // First measure the text so that we can reposition the panel it is inside correctly
        Graphics g = Graphics.FromHwnd(dlg.Handle);
        StringFormat format = new StringFormat();
        format.Trimming = StringTrimming.Word;
        // Measures the wrapped message at the label's fixed width with a 1000-pixel height limit,
        // so only the height is taken from the result.
        SizeF textSize = g.MeasureString(message, dlg.Font, new SizeF(dlg.lblText.Width, 1000), format);

        dlg.lblText.Size = new Size(dlg.lblText.Width, (int) textSize.Height);
        dlg.lblText.Text = message;
        // Puts the button panel 5 pixels below the text. For a measured height of 42 and the
        // label's top of 8, the panel starts at y = 55.
        dlg.panel1.Location = new Point(0, (int)(textSize.Height + dlg.lblText.Top + 5));

        // Fits the window to end 5 pixels below the panel, adding the non-client height (window
        // height minus client height) so the whole client area shows.
        dlg.Size = new Size(dlg.Width, dlg.panel1.Top + dlg.panel1.Height + (dlg.Height - dlg.ClientSize.Height) + 5);

        g.Dispose();
        AppSettings.MainWindow.Activate();

        DialogResult response = dlg.ShowDialog();

        // Save the settings if they have chosen not to show again and have said yes or no
        if (response == DialogResult.OK && dlg.chkDontShowAgain.Checked)
        {
            // Cancel, No or closing the window never saves, so the dialog appears again next time.
            ProfilerUtilities.WriteBoolSetting( conditionalShowSettingName, true );
        }
        dlg.Dispose();
     

        return response;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }


    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessageDialog));
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.lblText = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this.cmdOK = new System.Windows.Forms.Button();
        this.chkDontShowAgain = new System.Windows.Forms.CheckBox();
        this.cmdCancel = new System.Windows.Forms.Button();
        this.imageList1 = new System.Windows.Forms.ImageList(this.components);
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // pictureBox1
        // 
        this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
        this.pictureBox1.Location = new System.Drawing.Point(8, 8);
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.Size = new System.Drawing.Size(32, 32);
        this.pictureBox1.TabIndex = 2;
        this.pictureBox1.TabStop = false;
        // 
        // lblText
        // 
        this.lblText.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lblText.Location = new System.Drawing.Point(64, 8);
        this.lblText.Name = "lblText";
        this.lblText.Size = new System.Drawing.Size(328, 88);
        this.lblText.TabIndex = 3;
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.cmdOK);
        this.panel1.Controls.Add(this.chkDontShowAgain);
        this.panel1.Controls.Add(this.cmdCancel);
        this.panel1.Location = new System.Drawing.Point(0, 104);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(408, 72);
        this.panel1.TabIndex = 0;
        // 
        // cmdOK
        // 
        this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cmdOK.Location = new System.Drawing.Point(128, 40);
        this.cmdOK.Name = "cmdOK";
        this.cmdOK.Size = new System.Drawing.Size(72, 24);
        this.cmdOK.TabIndex = 1;
        this.cmdOK.Text = "OK";
        // 
        // chkDontShowAgain
        // 
        this.chkDontShowAgain.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkDontShowAgain.Location = new System.Drawing.Point(80, 16);
        this.chkDontShowAgain.Name = "chkDontShowAgain";
        this.chkDontShowAgain.Size = new System.Drawing.Size(256, 16);
        this.chkDontShowAgain.TabIndex = 0;
        this.chkDontShowAgain.Text = "&Don\'t show this dialog again";
        // 
        // cmdCancel
        // 
        this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cmdCancel.Location = new System.Drawing.Point(208, 40);
        this.cmdCancel.Name = "cmdCancel";
        this.cmdCancel.Size = new System.Drawing.Size(72, 24);
        this.cmdCancel.TabIndex = 2;
        this.cmdCancel.Text = "Cancel";
        // 
        // imageList1
        // 
        this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
        this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
        this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
        // 
        // MessageDialog
        // 
        this.AcceptButton = this.cmdOK;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.CancelButton = this.cmdCancel;
        this.ClientSize = new System.Drawing.Size(410, 176);
        this.Controls.Add(this.lblText);
        this.Controls.Add(this.pictureBox1);
        this.Controls.Add(this.panel1);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "OkCancelForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "ANTS Profiler";
        this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OkCancelForm_HelpRequested);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

    private void OkCancelForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        ProfilerUtilities.RefreshControl(this);

        hlpevent.Handled = true;
    }
}
