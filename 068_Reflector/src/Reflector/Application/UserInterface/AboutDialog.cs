using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Reflector.Application.UserInterface
{
	internal class AboutDialog : Dialog
	{
		public AboutDialog()
		{
			Text = StringTable.GetString("AboutDialogCaption");
			ClientSize = new Size(310, 240);

			// Get the Assembly Information Attributes: AssemblyTitleAttribute, AssemblyInformationalVersionAttribute
			string title = (GetType().Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0] as AssemblyTitleAttribute).Title;
			string informationalVersion = (GetType().Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)[0] as AssemblyInformationalVersionAttribute).InformationalVersion;
			// The format string from the table gets the title as {0} and the informational version
			// as {1}.
			string titleAndVersion = string.Format(CultureInfo.InvariantCulture, StringTable.GetString("AboutDialogTitleFormat"), title, informationalVersion);

			PictureBox pictureBox = new PictureBox();
			pictureBox.Location = new Point(5, 5);
			pictureBox.Size = new Size(300, 80);
			// StretchImage scales the logo to the 300 by 80 box, whatever the bitmap's own size.
			pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			pictureBox.Image = new Bitmap(GetType().Assembly.GetManifestResourceStream("Reflector.Application.UserInterface.ReflectorLogo.png"));
			Controls.Add(pictureBox);

			Label label1 = new Label();
			label1.FlatStyle = FlatStyle.System;
			label1.Text = titleAndVersion;
			label1.Location = new Point(20, 100);
			label1.Size = new Size(270, 16);
			Controls.Add(label1);

			Label label2 = new Label();
			label2.FlatStyle = FlatStyle.System;
			label2.Text = (GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0] as AssemblyCopyrightAttribute).Copyright;
			label2.Location = new Point(20, 118);
			label2.Size = new Size(270, 32);
			Controls.Add(label2);

			Label label2b = new Label();
			label2b.FlatStyle = FlatStyle.System;
			label2b.Text = StringTable.GetString("AboutDialogPortionsMsg");
			label2b.Location = new Point(20, 150);
			label2b.Size = new Size(270, 16);
			Controls.Add(label2b);

			Label label3 = new Label();
			label3.FlatStyle = FlatStyle.System;
			label3.Location = new Point(20, 170);
			label3.Size = new Size(270, 16);
			// Environment.Version is the common language runtime version, not the operating
			// system's.
			label3.Text = "Running on " + System.Environment.Version + ".";
			Controls.Add(label3);

			HyperLink link4 = new HyperLink();
			link4.FlatStyle = FlatStyle.System;
			link4.Location = new Point(20, 190);
			link4.Size = new Size(200, 16);
			link4.Text = StringTable.GetString("AboutDialogWebsite");
			Controls.Add(link4);

			Button button = new Button();
			button.FlatStyle = FlatStyle.System;
			button.Location = new Point(230, 210);
			button.Text = StringTable.GetString("CommonOk");
			button.Size = new Size(75, 23);
			button.TabIndex = 0;
			button.DialogResult = DialogResult.OK;
			Controls.Add(button);

			// The same button is both accept and cancel, so Enter and Escape each close the dialog
			// with DialogResult.OK.
			AcceptButton = button;
			CancelButton = button;
		}
	}
}
