using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	/// <summary>
	/// The find bar of a text box: searches as you type, Enter for next, Shift+Enter for previous,
	/// Escape to close; the box turns NotFoundColor while the text is not found.
	/// </summary>
	public class IncrementalSearch : UserControl
	{
		public delegate void SearchEventHandler(object sender, SearchEventArgs e);

		public event SearchEventHandler SearchForNext;
		public event SearchEventHandler SearchForPrevious;
		public event EventHandler Close;

		private TextBox m_SearchText = new TextBox();
		private Color m_NotFoundColor = Color.Pink;
		private bool m_AllowClose = true;

		public IncrementalSearch()
		{
			m_SearchText.Dock = DockStyle.Fill;
			m_SearchText.TextChanged += delegate { Search(SearchForNext); };
			m_SearchText.KeyDown += new KeyEventHandler(SearchText_KeyDown);
			Controls.Add(m_SearchText);
		}

		public Color NotFoundColor
		{
			get { return m_NotFoundColor; }
			set { m_NotFoundColor = value; }
		}

		public bool AllowClose
		{
			get { return m_AllowClose; }
			set { m_AllowClose = value; }
		}

		public void ShowInteractiveSearch()
		{
			Visible = true;
			m_SearchText.Focus();
			m_SearchText.SelectAll();
		}

		public void ShowInteractiveSearch(string searchString)
		{
			m_SearchText.Text = searchString;
			ShowInteractiveSearch();
		}

		private void Search(SearchEventHandler handler)
		{
			if (handler == null || m_SearchText.Text.Length == 0)
				return;
			SearchEventArgs e = new SearchEventArgs(m_SearchText.Text);
			handler(this, e);
			m_SearchText.BackColor = e.Found ? SystemColors.Window : m_NotFoundColor;
		}

		private void SearchText_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				Search(e.Shift ? SearchForPrevious : SearchForNext);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape && m_AllowClose)
			{
				Visible = false;
				if (Close != null)
					Close(this, EventArgs.Empty);
				e.Handled = true;
			}
		}
	}
}
