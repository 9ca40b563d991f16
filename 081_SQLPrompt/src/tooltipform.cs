/*
 * A tooltip window that shows read-only text, rewraps that text to a width and resizes to fit it.
 * When a host editor is set, it hands focus back to that host on activation. FitToScreen works on
 * the text already set through SetDisplayedText and replaces it with the wrapped lines.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
		
internal class ToolTipForm : Form {
	/// <summary>
	/// Shared by all instances: the first activation of any tooltip hides it, and later activations
	/// only shift focus.
	/// </summary>
	private static bool activateThenHide = true;
	private static Logger log;
	private TextBox toolTipLabel;
	private System.ComponentModel.Container components = null;
	private IEditorWindow host = null;

	static ToolTipForm() {
		log = Logger.GetInstance();
	}
	
	public ToolTipForm() {
		InitializeComponent();
		SetStyle(ControlStyles.Selectable, false);
		Hide();
		Visible = false;
	}

	public string GetDisplayedText() {
		return toolTipLabel.Text;
	}

	public void SetDisplayedText(string value) {
		toolTipLabel.Text = value;
	}

	internal void SetEditorWindow(IEditorWindow host) {
		this.host = host;
	}
	
	internal void FitToScreen(Screen screen, int maxWidth) {
		// Keeps a 10-pixel margin. actualMaxWidth ends as the width of the widest kept line and
		// becomes the box width.
		maxWidth -= 10;
		int actualMaxWidth = 0;
		string[] lines = toolTipLabel.Text.Split("\n".ToCharArray());
		ArrayList arLines = new ArrayList(lines);
		Graphics g = toolTipLabel.CreateGraphics();
		
		log.Fine("maxWidth={0}", maxWidth);
		
		for (int i=0; i < arLines.Count; i++) {
			string line = arLines[i] as string;
			
			// Remove extraneous spaces
			line = line.Trim();
			
			Size newSize = g.MeasureString(line, toolTipLabel.Font).ToSize();
			
			// A line that is too wide grows a prefix one character at a time until the prefix
			// exceeds the limit. It then splits at the last whitespace seen, or at that character
			// if there was none. The tail is inserted as the next entry, so a later pass measures
			// it and wraps it again. For example, with a limit of 190, an overflow at j=12 and the
			// last space at 8, the head is line[0..8] and the tail is line[8..].
			if (newSize.Width > maxWidth) {
				int lastSpace = 0;
				
				// we need to wrap this line
				for (int j=0; j <= line.Length; j++) {
					newSize = g.MeasureString(line.Substring(0, j), toolTipLabel.Font).ToSize();

					if (newSize.Width > maxWidth) {
						int end = lastSpace > 0 ? lastSpace : j;
						
						arLines[i] = line.Substring(0, end).Trim();
						int lineWidth = g.MeasureString(arLines[i].ToString(), toolTipLabel.Font).ToSize().Width; 
						
						if (lineWidth > actualMaxWidth) {
							actualMaxWidth = lineWidth;
						}
						
						// Insert a new line after this one
						arLines.Insert(i+1, line.Substring(end).Trim());
						break;
					} else {
						if (Char.IsWhiteSpace(line[j])) {
							lastSpace = j;
						}
					}
				}
			} else {
				if (actualMaxWidth < newSize.Width) {
					actualMaxWidth = newSize.Width;
				}
			}
		}
		
		g.Dispose();
		
		// Cull trailing whitespace
		while (arLines.Count > 0 && arLines[arLines.Count - 1].ToString().Trim().Length == 0) {
			arLines.RemoveAt(arLines.Count - 1);
		}
		
		toolTipLabel.Text = "";
		foreach (string line in arLines) {
			toolTipLabel.Text += line + Environment.NewLine;
		}
		
		// The height allows one extra pixel per line beyond the font height, and the form is then
		// sized to match the box.
		toolTipLabel.ClientSize = new Size(actualMaxWidth, arLines.Count * (toolTipLabel.Font.Height + 1));
		ClientSize = new Size(this.toolTipLabel.Width, this.toolTipLabel.Height);
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	
	private void InitializeComponent() {
		// 
		// toolTipLabel
		// 
		this.toolTipLabel = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		this.toolTipLabel.BackColor = System.Drawing.SystemColors.Info;
		this.toolTipLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.toolTipLabel.Cursor = System.Windows.Forms.Cursors.Default;
		this.toolTipLabel.Location = new System.Drawing.Point(0, 0);
		this.toolTipLabel.Multiline = true;
		this.toolTipLabel.Name = "toolTipLabelabel";
		this.toolTipLabel.ReadOnly = true;
		this.toolTipLabel.Size = new System.Drawing.Size(152, 56);
		this.toolTipLabel.TabIndex = 0;
		this.toolTipLabel.Text = "textBox1";
		this.toolTipLabel.WordWrap = false;
		// 
		// ToolTipForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.BackColor = System.Drawing.SystemColors.Info;
		this.ClientSize = new System.Drawing.Size(150, 54);
		this.ControlBox = false;
		this.Controls.Add(this.toolTipLabel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.MaximizeBox = false;
		this.Name = "ToolTipForm";
		this.ShowInTaskbar = false;
		this.Load += new System.EventHandler(this.ToolTipForm_Load);
		this.Activated += new System.EventHandler(this.ToolTipForm_Activated);
		this.ResumeLayout(false);
	}

	private void ToolTipForm_Activated(object sender, System.EventArgs e) {
		if (activateThenHide) {
			activateThenHide = false;
			Hide();
			Visible = false;
		}
		
		if (host != null) {
			log.Fine("Tooltip form shunting focus");
			host.SetForegroundWindow();
		}
	}

	protected override void OnActivated(EventArgs e) {
		if (host != null) {
			log.Fine("Tooltip form shunting focus");
			host.SetForegroundWindow();
		}
		base.OnActivated (e);
	}
	
	private void ToolTipForm_Load(object sender, EventArgs e) {
		Hide();
		Visible = false;
	}
}
