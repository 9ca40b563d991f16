using System;
using System.Windows.Forms;

/// <summary>
/// The options window of the tray program, one instance: the snippets, with a button that opens
/// the snippet editor for a new one. A snippet saved in the editor is added and the options saved.
/// </summary>
internal class OptionsForm : Form
{
	private static OptionsForm instance;
	private ListBox snippetList = new ListBox();
	private Button newSnippetButton = new Button();
	private Button closeButton = new Button();

	public static OptionsForm GetInstance()
	{
		if (instance == null || instance.IsDisposed)
			instance = new OptionsForm();
		return instance;
	}

	public OptionsForm()
	{
		this.Text = "SQL Prompt Options";
		this.ClientSize = new System.Drawing.Size(400, 280);
		this.snippetList.SetBounds(8, 8, 384, 232);
		this.newSnippetButton.SetBounds(8, 248, 100, 24);
		this.newSnippetButton.Text = "New snippet ...";
		this.newSnippetButton.Click += new EventHandler(this.OnNewSnippetClick);
		this.closeButton.SetBounds(312, 248, 80, 24);
		this.closeButton.Text = "Close";
		this.closeButton.DialogResult = DialogResult.OK;
		this.Controls.AddRange(new Control[] { this.snippetList, this.newSnippetButton, this.closeButton });
		this.CancelButton = this.closeButton;
		FillSnippets();
	}

	private void FillSnippets()
	{
		this.snippetList.Items.Clear();
		foreach (SnippetDefinition snippet in AppSettings.OptionsAccess.Snippets.Values)
			this.snippetList.Items.Add(snippet.Shortcut + "  " + snippet.Code);
	}

	private void OnNewSnippetClick(object sender, EventArgs e)
	{
		SnippetEditorForm editor = new SnippetEditorForm();
		editor.SetExistingShortcuts(AppSettings.OptionsAccess.GetShortcuts());
		if (editor.ShowDialog(this) == DialogResult.OK)
			AddSnippet(editor.GetSnippet());
	}

	internal void AddSnippet(SnippetDefinition snippet)
	{
		AppSettings.OptionsAccess.Snippets[snippet.Shortcut.ToUpper()] = snippet;
		AppSettings.Save();
		FillSnippets();
	}
}
