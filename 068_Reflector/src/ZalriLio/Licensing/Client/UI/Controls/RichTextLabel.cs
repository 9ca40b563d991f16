/*
 * Shows read-only rich text as a borderless label whose height follows its content, with detected
 * URLs opened through the shell; the inner box drops focus messages so it never takes focus.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Licensing.Client.UI.Controls
{
	internal class RichTextLabel : UserControl
	{
		private IContainer components;

		private RichTextBox m_lblText;

		public RichTextLabel()
		{
			InitializeComponent();
			// These run after InitializeComponent and override its designer values, so DetectUrls
			// ends up true and the white background becomes the system window colour.
			m_lblText.HideSelection = true;
			m_lblText.AutoWordSelection = false;
			m_lblText.DetectUrls = true;
			m_lblText.LinkClicked += OnLinkClickedEvent;
			m_lblText.BackColor = SystemColors.Window;
			m_lblText.ForeColor = SystemColors.WindowText;
		}

		public override string Text
		{
			get
			{
				return m_lblText.Text;
			}
			set
			{
				m_lblText.Text = value;
			}
		}

		public string RTFText
		{
			set
			{
				m_lblText.Rtf = value;
				SetHeight();
			}
		}

		private void SetHeight()
		{
			// Height is the top of the last character plus 14 pixels, so a last line starting at
			// Y=26 gives a height of 40.
			int height = m_lblText.GetPositionFromCharIndex(m_lblText.TextLength - 1).Y + 14;
			Height = height;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			SetHeight();
			base.OnLayout(e);
		}

		private static void OnLinkClickedEvent(object sender, LinkClickedEventArgs e)
		{
			// Only the text before the first closing parenthesis is launched, so "abc)def" starts
			// "abc".
			if (e.LinkText.Contains(")"))
			{
				Process.Start(e.LinkText.Substring(0, e.LinkText.IndexOf(')')));
				return;
			}
			Process.Start(e.LinkText);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			m_lblText = new RichTextLabelControl();
			SuspendLayout();
			m_lblText.BackColor = Color.White;
			m_lblText.BorderStyle = BorderStyle.None;
			m_lblText.CausesValidation = false;
			m_lblText.Cursor = Cursors.Arrow;
			m_lblText.DetectUrls = false;
			m_lblText.Dock = DockStyle.Fill;
			m_lblText.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			m_lblText.Location = new Point(0, 0);
			m_lblText.Name = "m_lblText";
			m_lblText.ReadOnly = true;
			m_lblText.ScrollBars = RichTextBoxScrollBars.None;
			m_lblText.Size = new Size(223, 32);
			m_lblText.TabIndex = 0;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(m_lblText);
			Name = "RichTextLabel";
			Size = new Size(223, 32);
			ResumeLayout(false);
		}
	}

	internal class RichTextLabelControl : RichTextBox
	{
		private const int WM_SETFOCUS = 7;

		/// <summary>
		/// WM_SETFOCUS is dropped, so clicking the box never gives it focus or a caret.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_SETFOCUS)
			{
				return;
			}
			base.WndProc(ref m);
		}
	}
}
