using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Common
{
	/// <summary>
	/// Lists the messages the parser gave for the scripts in a folder: severity, file (relative to the
	/// folder), line and text. OK closes it with DialogResult.OK, so the caller carries on.
	/// registration is taken as its caller passes it; this plain dialog shows the same either way.
	/// </summary>
	public class ParserMessagesForm : BaseForm
	{
		private readonly ListView m_Messages = new ListView();
		private readonly Button m_OK = new Button();

		public ParserMessagesForm(string folderPath, IList<ParserMessage> messages, bool registration)
		{
			Text = "Parser messages - " + folderPath;
			Width = 700;
			Height = 400;
			StartPosition = FormStartPosition.CenterParent;

			m_Messages.Dock = DockStyle.Fill;
			m_Messages.View = View.Details;
			m_Messages.FullRowSelect = true;
			m_Messages.Columns.Add("Severity", 80);
			m_Messages.Columns.Add("File", 200);
			m_Messages.Columns.Add("Line", 50);
			m_Messages.Columns.Add("Message", 340);
			foreach (ParserMessage message in messages)
			{
				string file = message.File.FullName.StartsWith(folderPath) ? message.File.FullName.Substring(folderPath.Length).TrimStart('\\', '/') : message.File.FullName;
				string text = ParserMessage.HasErrorString(message.Type) ? message.ErrorString : message.LineText;
				m_Messages.Items.Add(new ListViewItem(new[] { UsefulFunctions.GetParserMessageSeverity(message.Type).ToString(), file, message.LineNumber.ToString(), text }));
			}

			m_OK.Text = "OK";
			m_OK.DialogResult = DialogResult.OK;
			m_OK.Dock = DockStyle.Bottom;
			AcceptButton = m_OK;

			Controls.Add(m_Messages);
			Controls.Add(m_OK);
		}
	}
}
