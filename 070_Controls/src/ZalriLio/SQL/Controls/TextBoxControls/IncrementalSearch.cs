using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	/// <summary>
	/// The find bar of a text box: searches as you type, Enter for next, Shift+Enter for previous,
	/// Escape to close; the box flashes NotFoundFlashColor, then turns NotFoundColor while the text
	/// is not found. Setting a button image shows that button (previous, next, close).
	/// </summary>
	public class IncrementalSearch : UserControl
	{
		public event EventHandler<SearchEventArgs> SearchForNext;
		public event EventHandler<SearchEventArgs> SearchForPrevious;
		public event EventHandler Close;

		private TextBox m_SearchText = new TextBox();
		private Color m_NotFoundColor = Color.Pink;
		private bool m_AllowClose = true;
		private readonly Button m_PreviousButton = new Button();
		private readonly Button m_NextButton = new Button();
		private readonly Button m_CloseButton = new Button();
		private readonly Timer m_FlashTimer = new Timer { Interval = 300 };
		private LayoutStyle m_LayoutStyle = LayoutStyle.Single;

		public IncrementalSearch()
		{
			m_SearchText.Dock = DockStyle.Fill;
			m_SearchText.TextChanged += delegate { Search(true); };
			m_SearchText.KeyDown += new KeyEventHandler(SearchText_KeyDown);
			Controls.Add(m_SearchText);
			foreach (Button button in new[] { m_PreviousButton, m_NextButton, m_CloseButton })
			{
				button.Visible = false;
				button.Dock = DockStyle.Right;
				button.Width = 24;
				button.FlatStyle = FlatStyle.Flat;
				button.FlatAppearance.BorderSize = 0;
				Controls.Add(button);
			}
			m_PreviousButton.Click += delegate { Search(false); };
			m_NextButton.Click += delegate { Search(true); };
			m_CloseButton.Click += delegate { CloseSearch(); };
			m_FlashTimer.Tick += delegate
			{
				m_FlashTimer.Stop();
				m_SearchText.BackColor = m_NotFoundColor;
			};
		}

		public Color NotFoundFlashColor { get; set; } = Color.Empty;

		public BorderStyle SearchTextBoxBorderStyle
		{
			get { return m_SearchText.BorderStyle; }
			set { m_SearchText.BorderStyle = value; }
		}

		public Image FindPreviousImage
		{
			get { return m_PreviousButton.Image; }
			set { SetImage(m_PreviousButton, value); }
		}

		public Image FindNextImage
		{
			get { return m_NextButton.Image; }
			set { SetImage(m_NextButton, value); }
		}

		public Image CloseImage
		{
			get { return m_CloseButton.Image; }
			set { SetImage(m_CloseButton, value); }
		}

		/// <summary>RightToLeft puts the buttons before the box; the other styles after it.</summary>
		public LayoutStyle LayoutStyle
		{
			get { return m_LayoutStyle; }
			set
			{
				m_LayoutStyle = value;
				DockStyle dock = value == LayoutStyle.RightToLeft ? DockStyle.Left : DockStyle.Right;
				m_PreviousButton.Dock = m_NextButton.Dock = m_CloseButton.Dock = dock;
			}
		}

		private static void SetImage(Button button, Image image)
		{
			button.Image = image;
			button.Visible = image != null;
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

		private void Search(bool forward)
		{
			EventHandler<SearchEventArgs> handler = forward ? SearchForNext : SearchForPrevious;
			if (handler == null || m_SearchText.Text.Length == 0)
				return;
			SearchEventArgs e = new SearchEventArgs(m_SearchText.Text) { Forward = forward };
			handler(this, e);
			m_FlashTimer.Stop();
			if (e.Found)
				m_SearchText.BackColor = SystemColors.Window;
			else if (NotFoundFlashColor.IsEmpty)
				m_SearchText.BackColor = m_NotFoundColor;
			else
			{
				m_SearchText.BackColor = NotFoundFlashColor;
				m_FlashTimer.Start();
			}
		}

		private void CloseSearch()
		{
			Visible = false;
			if (Close != null)
				Close(this, EventArgs.Empty);
		}

		private void SearchText_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				Search(!e.Shift);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape && m_AllowClose)
			{
				CloseSearch();
				e.Handled = true;
			}
		}
	}
}
