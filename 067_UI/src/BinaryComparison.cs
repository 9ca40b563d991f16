/*
 * Shows two byte arrays side by side as hex, one ColouredTextBox per side, colouring each byte by
 * whether it matches its counterpart or exists on only one side. Compare resets both boxes, picks
 * a colour per byte, appends the hex text, then calls FinishLayout so line counts and scroll bars
 * reflect the new text. Each box keeps its characters in a StringBuilder and a parallel
 * per-character colour array, which the base text box reads back through the overridden members.
 * Scrolling either pane copies its top-left position to the other, and layout splits the control
 * into two equal halves.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using ZalriLio.SQL.Controls;

internal class BinaryComparison : UserControl
{
	#region UI bits
	private ColouredTextBox rtfRight;
	private ColouredTextBox rtfLeft;
	#endregion
	#region Constructors/Disposers
	public BinaryComparison()
	{
		InitializeComponent();
	}
	protected override void Dispose( bool disposing )
	{
		base.Dispose( disposing );
	}
	#endregion
	#region UI generated code
	private void InitializeComponent()
	{
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BinaryComparison));
        this.rtfRight = new ColouredTextBox();
        this.rtfLeft = new ColouredTextBox();
        this.SuspendLayout();
        // 
        // rtfRight
        // 
        this.rtfRight.AccessibleDescription = resources.GetString("rtfRight.AccessibleDescription");
        this.rtfRight.AccessibleName = resources.GetString("rtfRight.AccessibleName");
        this.rtfRight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rtfRight.Anchor")));
        this.rtfRight.AutoScroll = ((bool)(resources.GetObject("rtfRight.AutoScroll")));
        this.rtfRight.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("rtfRight.AutoScrollMargin")));
        this.rtfRight.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("rtfRight.AutoScrollMinSize")));
        this.rtfRight.BackColor = System.Drawing.SystemColors.Window;
        this.rtfRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rtfRight.BackgroundImage")));
        this.rtfRight.Cursor = System.Windows.Forms.Cursors.Arrow;
        this.rtfRight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("rtfRight.Dock")));
        this.rtfRight.Enabled = ((bool)(resources.GetObject("rtfRight.Enabled")));
        this.rtfRight.Font = ((System.Drawing.Font)(resources.GetObject("rtfRight.Font")));
        this.rtfRight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rtfRight.ImeMode")));
        this.rtfRight.Location = ((System.Drawing.Point)(resources.GetObject("rtfRight.Location")));
        this.rtfRight.Name = "rtfRight";
        this.rtfRight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("rtfRight.RightToLeft")));
        this.rtfRight.Size = ((System.Drawing.Size)(resources.GetObject("rtfRight.Size")));
        this.rtfRight.TabIndex = ((int)(resources.GetObject("rtfRight.TabIndex")));
        this.rtfRight.TabWidth = 4;
        this.rtfRight.TopLeftCharacterPosition = new System.Drawing.Point(0, 0);
        this.rtfRight.Visible = ((bool)(resources.GetObject("rtfRight.Visible")));
        this.rtfRight.Scrolled += new System.EventHandler(this.rtfRight_Scrolled);
        // 
        // rtfLeft
        // 
        this.rtfLeft.AccessibleDescription = resources.GetString("rtfLeft.AccessibleDescription");
        this.rtfLeft.AccessibleName = resources.GetString("rtfLeft.AccessibleName");
        this.rtfLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rtfLeft.Anchor")));
        this.rtfLeft.AutoScroll = ((bool)(resources.GetObject("rtfLeft.AutoScroll")));
        this.rtfLeft.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("rtfLeft.AutoScrollMargin")));
        this.rtfLeft.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("rtfLeft.AutoScrollMinSize")));
        this.rtfLeft.BackColor = System.Drawing.SystemColors.Window;
        this.rtfLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rtfLeft.BackgroundImage")));
        this.rtfLeft.Cursor = System.Windows.Forms.Cursors.Arrow;
        this.rtfLeft.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("rtfLeft.Dock")));
        this.rtfLeft.Enabled = ((bool)(resources.GetObject("rtfLeft.Enabled")));
        this.rtfLeft.Font = ((System.Drawing.Font)(resources.GetObject("rtfLeft.Font")));
        this.rtfLeft.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rtfLeft.ImeMode")));
        this.rtfLeft.Location = ((System.Drawing.Point)(resources.GetObject("rtfLeft.Location")));
        this.rtfLeft.Name = "rtfLeft";
        this.rtfLeft.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("rtfLeft.RightToLeft")));
        this.rtfLeft.Size = ((System.Drawing.Size)(resources.GetObject("rtfLeft.Size")));
        this.rtfLeft.TabIndex = ((int)(resources.GetObject("rtfLeft.TabIndex")));
        this.rtfLeft.TabWidth = 4;
        this.rtfLeft.TopLeftCharacterPosition = new System.Drawing.Point(0, 0);
        this.rtfLeft.Visible = ((bool)(resources.GetObject("rtfLeft.Visible")));
        this.rtfLeft.Scrolled += new System.EventHandler(this.rtfLeft_Scrolled);
        // 
        // BinaryComparison
        // 
        this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
        this.AccessibleName = resources.GetString("$this.AccessibleName");
        this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
        this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
        this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
        this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
        this.Controls.Add(this.rtfRight);
        this.Controls.Add(this.rtfLeft);
        this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
        this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
        this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
        this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
        this.Name = "BinaryComparison";
        this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
        this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
        this.Layout += new System.Windows.Forms.LayoutEventHandler(this.BinaryComparison_Layout);
        this.ResumeLayout(false);
    }
	#endregion
	/// <summary>
	/// Halves the client width, with a 16-pixel floor, and gives each pane the full height; for
	/// example, a width of 500 puts the left pane at 0–250 and the right pane at 250–500.
	/// </summary>
	private void adjustSizes()
	{
		int halfWidth = this.ClientSize.Width /2;
		if (halfWidth<16) halfWidth = 16;
		this.rtfLeft.Size = new Size(halfWidth, this.ClientSize.Height);
		this.rtfRight.Bounds = new Rectangle(halfWidth, 0, halfWidth, this.ClientSize.Height);
	}
	private void BinaryComparison_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
	{
		adjustSizes();
	}
	public void Compare(byte[] left, byte[] right)
	{
		rtfLeft.Reset();
		rtfRight.Reset();
		// The longer length wins and a null array counts as empty, so two nulls leave both panes
		// blank.
		int max = 0;
		if (left!=null && right!=null)
			max = left.Length>right.Length ? left.Length : right.Length;
		else if(left!=null)
			max = left.Length;
		else if(right!=null)
			max = right.Length;
		string[] hex = new string[] {"0", "1", "2", "3","4","5","6","7","8","9","a","b","c","d","e","f"};
		for (int index = 0; index < max; index++)
		{
			// For example, with left {01, 02} and right {01, 03, 04}, index 0 is black in both
			// panes, index 1 is green in both, and index 2 is red on the right only, because the
			// left has no byte there.
			if (left==null || index>=left.Length)
				rtfRight.SetColour(System.Drawing.Color.Red);
			else if (right==null || index>=right.Length)
				rtfLeft.SetColour(System.Drawing.Color.Blue);
			else if (left[index]==right[index])
			{
				rtfLeft.SetColour(System.Drawing.Color.Black);
				rtfRight.SetColour(System.Drawing.Color.Black);
			}
			else
			{
				rtfLeft.SetColour(System.Drawing.Color.Green);
				rtfRight.SetColour(System.Drawing.Color.Green);
			}

			if (left!=null && index<left.Length)
			{
				// The high nibble is masked and shifted and the low nibble masked, so 0xA7 becomes
				// "a7 ".
				string lText = hex[(0xf0 & left[index])>>4]+hex[0x0f & left[index]]+" ";
				rtfLeft.AppendText(lText);
			}

			// Both panes get a newline after every 40th index even when that side has run out of
			// bytes, so line N of each pane covers the same 40 offsets.
			if ((index+1)%40==0)
				rtfLeft.AppendText("\n");

			if (right!=null && index<right.Length)
			{
				string rtext = hex[(0xf0 & right[index])>>4]+hex[0x0f & right[index]]+" ";
				rtfRight.AppendText(rtext);
			}
			if ((index+1)%40==0)
				rtfRight.AppendText("\n");
				
			}
		rtfLeft.FinishLayout();
		rtfRight.FinishLayout();
	}

	private void rtfRight_Scrolled(object sender, System.EventArgs e)
	{
		this.rtfLeft.TopLeftCharacterPosition = rtfRight.TopLeftCharacterPosition;
	}
	private void rtfLeft_Scrolled(object sender, System.EventArgs e)
	{
		this.rtfRight.TopLeftCharacterPosition = rtfLeft.TopLeftCharacterPosition;
	}
}
/// <summary>
/// Append-only text store: sb holds the characters, colours holds each character's colour index at
/// the same position, and lines holds the start index of every line.
/// </summary>
internal class ColouredTextBox : BaseTextBox
{
	#region Variables
	private ArrayList lines = new ArrayList(new object[] { 0 });
	/// <summary>
	/// Stamped onto each appended character: 0 black, 1 red, 2 green, 3 blue, matching
	/// GetColourOfCharacter.
	/// </summary>
	private byte colourIndex = 0;
	private int totalChars = 0;
	/// <summary>
	/// Its length is capacity, grown in 64K steps; totalChars is the real count.
	/// </summary>
	private byte[] colours = new byte[0];
	private int maxLineLength = 0;
	/// <summary>
	/// Length of the unfinished current line, folded into maxLineLength at each newline and in
	/// FinishLayout.
	/// </summary>
	private int tempLineLength = 0;
	private int totalLines = 0;
	private System.Text.StringBuilder sb = new System.Text.StringBuilder();
	private Brush blackBrush = new SolidBrush(Color.Red);
	private Brush greenBrush = new SolidBrush(Color.Green);
	private Brush blueBrush = new SolidBrush(Color.Blue);
	#endregion

	#region Constructors/Initialisers
	/// <summary>
	/// The fields start empty because the base constructor's font change (under Mono) already
	/// calls the overrides below; Reset then sets them up.
	/// </summary>
	public ColouredTextBox()
	{
		Reset();
		CalculateLayout();
		SetupScrollBars();
	}
	/// <summary>
	/// Drops all text, preallocates 65536 colour slots and leaves one empty line that starts at 0,
	/// with the colour back to black.
	/// </summary>
	public void Reset()
	{
		sb = new System.Text.StringBuilder();
		totalChars = 0;
		colourIndex = 0;
		colours = new byte[0x10000];

		lines = new ArrayList();

		maxLineLength = 0;
		tempLineLength = 0;
		totalLines = 1;

		lines = new ArrayList();
		//lines index stores character index of each line
		lines.Add(0);
	}
	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			blackBrush.Dispose();
			greenBrush.Dispose();
			blueBrush.Dispose();
		}
		base.Dispose( disposing );
	}
	#endregion

	#region Display
	/// <summary>
	/// quick display of a character at a time
	/// </summary>
	/// <param name="c">character to display</param>
	public unsafe void AppendChar(char c)
	{
		sb.Append(c);

		// Once the count reaches capacity, the old entries are copied into an array 65536 larger;
		// for example, the character at index 65536 grows the array to 131072.
		if (totalChars >= colours.Length)
		{
			//take next 64K blocks
			byte[] newData = new byte[colours.Length + 65536];
			fixed (byte* pTarget = &colours[0], pSource = &newData[0])
			{
				for(int index = 0 ; index < colours.Length ; index++)
				{
					pSource[index] = pTarget[index];
				}
			}
			colours = newData;
		}
		// The next line starts just after the newline, and the newline counts toward no line's
		// length; for example, "ab\n" gives lines [0, 3] and maxLineLength 2.
		if (c=='\n') //maintain line counts
		{
			if (tempLineLength > maxLineLength)
				maxLineLength = tempLineLength;
			//now start next line
			lines.Add(totalChars+1);
			tempLineLength = 0;
			totalLines++;
		}
		else
			tempLineLength++;
		//assign current colour of this character
		colours[totalChars] = colourIndex;
		//move to next character place
		totalChars++;
	}
	/// <summary>
	/// display a string in the current colour
	/// </summary>
	/// <param name="s">String to output</param>
	public void AppendText(string s)
	{
		if (s == null)
			return;
		foreach(char c in s)
			AppendChar(c);
	}
	/// <summary>
	/// DEcribes the next characters to be of this colour
	/// </summary>
	/// <param name="c">Colour of next characters</param>
	public void SetColour(Color c)
	{
		// Any colour other than these four leaves the current index unchanged.
		if (c==Color.Black)
		{
			colourIndex = 0;
			return;
		}
		if (c == Color.Red)
			colourIndex = 1;
		if(c == Color.Green)
			colourIndex = 2;
		if(c == Color.Blue)
			colourIndex = 3;
	}
	#endregion

	#region UI
	/// <summary>
	/// # chars in longest line in text
	/// </summary>
	override protected int MaxLineLength
	{
		get
		{
			return maxLineLength;
		}
	}
	/// <summary>
	/// # lines in text
	/// </summary>
	override protected int LineCount
	{
		get
		{
			return totalLines;
		}
	}
	/// <summary>
	/// Returns the text of the line at this index
	/// </summary>
	/// <param name="lineIndex">Number of line</param>
	/// <returns>text of that line</returns>
	override protected string GetLineText(int lineIndex)
	{
		int firstChar = (int)GetStartIndexOfLine(lineIndex);
		int lastChar = (int)GetStartIndexOfLine(lineIndex+1)-1;//one before beginning of next one
		if (lastChar<=firstChar)
			return "";
		return sb.ToString(firstChar, lastChar-firstChar );
	}
	/// <summary>
	/// Gets the index of the first character in the passed line
	/// </summary>
	/// <param name="lineIndex">line index to index</param>
	/// <returns>index of character in text</returns>
	override protected long GetStartIndexOfLine(int lineIndex)
	{
		// Negative indexes clamp to 0, and indexes past the last line return sb.Length+1 so that
		// the last line's end works out.
		if (lineIndex<0)
			return 0;
		if (lineIndex >= lines.Count)
			return (sb.Length+1);
		return (int)lines[lineIndex];
	}
	/// <summary>
	/// Copies the text between the supplied char indexes to the clipboard
	/// </summary>
	/// <param name="fromCharIndex">Index of start of highlighted character</param>
	/// <param name="toCharIndex">Index of end of highlighted character</param>
	/// <param name="fromLineIndex">Index of start of highlighted line</param>
	/// <param name="toLineIndex">Index of end of highlight line</param>
	override protected void CopyToClipBoard(long fromCharIndex, long toCharIndex, int fromLineIndex, int toLineIndex)
	{
		// An empty or reversed range copies nothing; passing true keeps the data on the clipboard
		// after the application exits.
		if (toCharIndex <= fromCharIndex)
			return;
		Clipboard.SetDataObject( sb.ToString((int)fromCharIndex, (int)toCharIndex-(int)fromCharIndex), true );
	}
	/// <summary>
	/// Returns the colour of the character at this index
	/// </summary>
	/// <param name="charIndex">Character to deal with</param>
	/// <returns>text colour of that character</returns>
	override protected Color GetColourOfCharacter(long charIndex)
	{
		// Slots that are past the text but within capacity are still zero, so they also read as
		// black.
		if (charIndex<0 || charIndex >= colours.Length)
			return Color.Black;
		switch(colours[charIndex])
		{
			case 0:
				return Color.Black;
			case 1:
				return Color.Red;
			case 2:
				return Color.Green;
			case 3:
				return Color.Blue;
			default:
				return Color.Black;
		}
	}
	/// <summary>
	/// Returns the brush used to draw text of this colour
	/// </summary>
	/// <param name="foreColor">colour </param>
	/// <returns>Brush of that colour</returns>
	override protected Brush GetTextBrush( Color foreColor)
	{
		// Red, blue and green map to cached brushes that Dispose releases; any other colour, black
		// included, returns null.
		if (foreColor == Color.Red)
			return blackBrush;
		if (foreColor == Color.Blue)
			return blueBrush;
		if (foreColor == Color.Green)
			return greenBrush;
		return null;
	}
	#endregion

	#region UI bits
	private void InitializeComponent()
	{
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ColouredTextBox));
        // 
        // ColouredTextBox
        // 
        this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
        this.AccessibleName = resources.GetString("$this.AccessibleName");
        this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
        this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
        this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
        this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
        this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
        this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
        this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
        this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
        this.Name = "ColouredTextBox";
        this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
        this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));

	}
	#endregion
	/// <summary>
	/// finalise state of control and display it
	/// </summary>
	public void FinishLayout()
	{
		// The last line has no trailing newline, so its length is only counted here, before layout
		// and scroll bars are recalculated.
		if (tempLineLength > maxLineLength)
			maxLineLength = tempLineLength;
		CalculateLayout();
		SetupScrollBars();
	}

}
