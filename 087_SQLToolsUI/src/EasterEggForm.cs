using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The about box's hidden picture: it shows the picture and its caption, and clicking the picture
/// counts as solving it, which closes the form and calls the Solved handler.
/// </summary>
internal class EasterEggForm : Form
{
    public delegate void Solved();

    public EasterEggForm(Image picture, string caption, Solved solved)
    {
        Text = caption;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;

        PictureBox box = new PictureBox();
        box.Image = picture;
        box.SizeMode = PictureBoxSizeMode.AutoSize;
        box.Click += delegate
        {
            Close();
            if (solved != null)
            {
                solved();
            }
        };
        Controls.Add(box);

        Label label = new Label();
        label.Text = caption;
        label.Dock = DockStyle.Bottom;
        label.Height = 32;
        Controls.Add(label);
        ClientSize = new Size(picture != null ? picture.Width : 320, (picture != null ? picture.Height : 240) + label.Height);
    }
}
