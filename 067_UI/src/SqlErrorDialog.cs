using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows the errors of a recovery script that failed on the server (in no file: written from the
/// undo/redo wizard, its one caller): a heading and the coloured error details.
/// </summary>
internal class SqlErrorDialog : Form
{
	private readonly Label m_Header = new Label();
	private readonly RichTextBox m_Details = new RichTextBox();

	public SqlErrorDialog()
	{
		Text = Messages.GetResourceString("MSG_PRODUCTNAME");
		ClientSize = new Size(520, 320);
		StartPosition = FormStartPosition.CenterParent;
		m_Header.Dock = DockStyle.Top;
		m_Header.Height = 32;
		m_Details.Dock = DockStyle.Fill;
		m_Details.ReadOnly = true;
		Button close = new Button();
		close.Text = "OK";
		close.DialogResult = DialogResult.OK;
		close.Dock = DockStyle.Bottom;
		Controls.Add(m_Details);
		Controls.Add(m_Header);
		Controls.Add(close);
		AcceptButton = close;
	}

	public RichTextBox DetailsBox
	{
		get { return m_Details; }
	}

	public Label HeaderLabel
	{
		get { return m_Header; }
	}
}
