using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shown by AppSettings.CheckLicenceIfTrial while the licence is not activated: says so, with the
/// trial's status. It was in no file; written plainly from its caller.
/// </summary>
internal sealed class TrialDialog : Form
{
    public TrialDialog()
    {
        Text = "Licence";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterScreen;
        MaximizeBox = false;
        MinimizeBox = false;
        ClientSize = new Size(380, 120);

        Label message = new Label();
        message.SetBounds(12, 12, 356, 60);
        message.Text = "This copy is not activated (trial: " + AppSettings.CurrentLicence.TrialStatus + ").";
        Controls.Add(message);

        Button ok = new Button();
        ok.SetBounds(293, 85, 75, 23);
        ok.Text = "OK";
        ok.DialogResult = DialogResult.OK;
        Controls.Add(ok);
        AcceptButton = ok;
    }
}
