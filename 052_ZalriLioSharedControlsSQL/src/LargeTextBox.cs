/*
 * A Windows Forms text box that shows the lines of an ExecutionBlock and colors SQL tokens.
 * Setting ExecutionBlock waits for any running BackgroundTokenizer and then starts a new one on a
 * thread-pool delegate. When it finishes, BackgroundTaskEnded keeps its RunCache and repaints
 * through Invoke if the block is still current. RunCache stores each token's start position and
 * word type as a 12-byte record in a temporary file, and FindRunIndex maps a character position to
 * the run covering it. CharFormatProvider walks one line, asking the parent for colors, and
 * reports a new CharacterFormat whenever color or selection changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Controls.SQL.SQLLexer;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Shared.Controls.SQL
{
	/// <summary>
	/// TextBox interface onto an ExecutionBlock, syntax highlighted for SQL
	/// </summary>
	public class LargeTextBox : ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox
	{
		/// <summary>
		/// Source of lines, line count, character positions and the stream to lex; null until the
		/// ExecutionBlock property is set, and each reader checks for that.
		/// </summary>
		private ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock block;

		/// <summary>
		/// Worker object for syntax highlighting
		/// </summary>
		private BackgroundTokenizer highlighter;
		
		/// <summary>
		/// List of created RunCache objects in order to close them later
		/// </summary>
		private IList<RunCache> colorInfos = new List<RunCache>();

		/// <summary>
		/// true once Dispose has closed colorInfos; a cache that arrives later is closed at once
		/// </summary>
		private bool colorInfosClosed = false;
		
		/// <summary>
		/// Object containing syntax highlighting information
		/// </summary>
		private RunCache colorInfo;
		
		/// <summary>
		/// true if syntax highlighting has been applied to the text
		/// </summary>
		private volatile bool finishedLexing = false;

		public LargeTextBox()
		{
			InitializeComponent();
			HighlightCurrentLine = false;
		}

		public override int LineCount
		{
			get 
			{ 
				// block is null if the text hasn't been set yet. Hack to stop the cursor going mad.
				if (block == null)
					return 10;
				else
					return (int)block.LineCount; 
			}
		}

		/// <summary>
		/// Only CR and LF are trimmed, so spaces and tabs at either end stay in the displayed text.
		/// </summary>
		static char[] whitespaceChars = new char[] { '\r', '\n' };
		
		protected override string GetLineText(int lineIndex)
		{
			// Before a block is set this returns an empty string, but for a line index the block
			// does not have it returns null.
			if (block == null)
				return "";
			
			var line = block.GetLine(lineIndex);
			if (line == null)
				return null;
			
			return line.Contents.Trim(whitespaceChars);
		}

		protected override ZalriLio.Shared.Controls.ICharacterFormatProvider GetFormatProvider(int lineIndex, int selectionStart, int selectionEnd)
		{
			// A new provider is built for each call and captures that line's start position and
			// text at that moment.
			return new CharFormatProvider(this, lineIndex, selectionStart, selectionEnd);
		}
		
		/// <summary>
		/// Gets the starting linear character index of a particular line
		/// </summary>
		/// <param name="lineIndex">0-indexed line number</param>
		private long GetLinePosition(int lineIndex)
		{
			// An index past the last line maps to the block's CharCount, the position just after
			// its final character.
			if (block == null)
				return 0;
			var line = block.GetLine(lineIndex);
			if (line == null)
				return block.CharCount;
			return line.StartIndex;
		}
		
		/// <summary>
		/// Get syntax highlighted color at character
		/// </summary>
		/// <param name="charIndex">linear character index</param>
		private Color GetFormattingColor(long charIndex)
		{
			// Until the tokenizer for the current block has finished, every character gets the
			// default window text color. Otherwise the color comes from the run whose start is at
			// or before charIndex: with runs starting at 0, 7 and 12, charIndex 9 uses run 1.
			if (finishedLexing && colorInfo != null)
			{
				long i = colorInfo.FindRunIndex(charIndex);
				FormatRun item = colorInfo[i];
				if (item != null)			
					return ZalriLio.Shared.Controls.SQL.SQLLexer.DefaultColorScheme.GetFormattingColor(item.Type);
			}
			return SystemColors.WindowText;
		}

		private void CalculateLayout()
		{
			base.CalculateLayout();
			base.ResetCaret();
			// Clearing these first makes painting fall back to plain text while the old tokenizer
			// stops. WaitForCompletion sets its state to 1, which ends the read loop early, and
			// blocks until it reports done, so only one tokenizer runs at a time.
			finishedLexing = false;
			colorInfo = null;
			if (highlighter != null)
			{
				highlighter.WaitForCompletion();
				highlighter = null;
			}
			if (block != null)
			{
				highlighter = new BackgroundTokenizer();
				TokenizeCallback task = new TokenizeCallback(highlighter.Tokenize);
				// BeginInvoke runs Tokenize on a thread-pool thread; the delegate itself is passed
				// as state so the callback can call EndInvoke and reach its target tokenizer.
				task.BeginInvoke(block, new AsyncCallback(BackgroundTaskEnded), task);
			}
			Refresh();
		}
		
		/// <summary>
		/// Called when background highlighting is finished
		/// </summary>
		private void BackgroundTaskEnded(IAsyncResult result)
		{
			TokenizeCallback task = (TokenizeCallback)result.AsyncState;
			// This runs on the worker thread. EndInvoke yields the RunCache, or null when the
			// block was empty, and rethrows any exception Tokenize raised.
			RunCache info = task.EndInvoke(result);
			BackgroundTokenizer info2 = (BackgroundTokenizer)task.Target;

			// Close it later when the control is shut down, or now if it already has been
			lock (colorInfos)
			{
				colorInfos.Add(info);
				if (colorInfosClosed && info != null)
					info.Close();
			}

			// A result for a block that has since been replaced is kept only for closing, so
			// colors from an old block are not shown.
			if (info2.Block == block)
			{
				colorInfo = info;
				finishedLexing = true;
				// Refresh must run on the UI thread, so it is marshalled with Invoke; without a
				// handle there is nothing to repaint yet.
				if (IsHandleCreated)
					Invoke(new RefreshCallback(Refresh));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (colorInfos)
				{
					foreach (RunCache info in colorInfos)
					{
						if (info != null)
							info.Close();
					}
					// Setting this under the same lock that BackgroundTaskEnded takes means a
					// cache arriving after Dispose is closed there.
					colorInfosClosed = true;
				}
			}
			base.Dispose(disposing);
		}
					
		/// <summary>
		/// Gets or sets the Execution Block for the text
		/// </summary>
		public ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock ExecutionBlock
		{
			get { return block; }
			// Every assignment, even of the same block, restarts layout and tokenizing.
			set { block = value; CalculateLayout(); }
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LargeTextBox));
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = (bool)resources.GetObject("$this.AutoScroll");
			this.AutoScrollMargin = (Size)resources.GetObject("$this.AutoScrollMargin");
			this.AutoScrollMinSize = (Size)resources.GetObject("$this.AutoScrollMinSize");
			this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
			this.Enabled = (bool)resources.GetObject("$this.Enabled");
			this.Font = (Font)resources.GetObject("$this.Font");
			this.ImeMode = (ImeMode)resources.GetObject("$this.ImeMode");
			this.Location = (Point)resources.GetObject("$this.Location");
			this.Name = "LargeTextBox";
			this.RightToLeft = (RightToLeft)resources.GetObject("$this.RightToLeft");
			this.Size = (Size)resources.GetObject("$this.Size");
		}

		#region Object that provides syntax highlighting for the Text Box

		/// <summary>
		/// Provides character-by-character format information for a region of text in the object
		/// </summary>
		private class CharFormatProvider : ZalriLio.Shared.Controls.ICharacterFormatProvider
		{
			private LargeTextBox parent;
			private int selectionStart;
			private int selectionEnd;
			/// <summary>
			/// Linear index of the line's first character, added to charIndex to look up colors
			/// across the whole block.
			/// </summary>
			private long lineStartPosition;
			private string text;
			private int lineIndex;

			/// <summary>
			/// Index within the line of the format currently being reported.
			/// </summary>
			private int charIndex;
	
			public CharFormatProvider(LargeTextBox largeTextBox, int lineIndex, int selectionStart, int selectionEnd)
			{
				this.parent = largeTextBox;
				this.lineIndex = lineIndex;
				this.selectionStart = selectionStart;
				this.selectionEnd = selectionEnd;
				lineStartPosition = parent.GetLinePosition(lineIndex);
				text = parent.GetLineText(lineIndex);
				charIndex = 0;
				currentFormat = new ZalriLio.Shared.Controls.CharacterFormat();
			}
			
			public void MoveTo(int charIndex)
			{
				// The next GetNextFormat then reports the format at this index at once instead of
				// scanning forward from it.
				movePending = true;
				this.charIndex = charIndex;
			}
			
			
			public ZalriLio.Shared.Controls.CharacterFormat CurrentFormat
			{
				get { return currentFormat; }
			}

			/// <summary>
			/// Starts true so the first call reports the format at index 0 without scanning.
			/// </summary>
			private bool movePending = true;

			public bool GetNextFormat(int maxChar)
			{
				// Example for a line "select x" whose first six characters are keyword colored and
				// no selection: the first call reports Start 0, the second scans to index 6 where
				// the color changes and reports Start 6, the third reaches the line end and
				// returns false.
				if (charIndex >= text.Length || charIndex > maxChar)
					return false;
				
				if (movePending)
				{
					movePending = false;
					long position = charIndex + lineStartPosition;
					currentFormat.Start = charIndex;
					currentFormat.ForeColor = parent.GetFormattingColor(position);
					currentFormat.BackColor = Color.Transparent;
					// Selection is the half-open range from selectionStart up to selectionEnd, so
					// equal values select nothing.
					currentFormat.Selected = charIndex >= selectionStart && charIndex < selectionEnd;
					return true;
				}
				
				while (true)
				{
					charIndex++;
					if (charIndex >= text.Length)
						return false;
					long position = charIndex + lineStartPosition;
					Color foreColor = parent.GetFormattingColor(position);
					Color backColor = Color.Transparent;
					bool selected = charIndex >= selectionStart && charIndex < selectionEnd;
					// A change of color or selection ends the run; reaching maxChar with no change
					// ends the scan with false.
					if (currentFormat.ForeColor != foreColor || currentFormat.BackColor != backColor)
					{
						break;
					}
					else if (currentFormat.Selected != selected)
					{
						break;
					}
					else if (charIndex == maxChar)
					{
						return false;
					}
				}

				// found change
				currentFormat.Start = charIndex;
				currentFormat.BackColor = Color.Transparent;
				currentFormat.ForeColor = parent.GetFormattingColor(charIndex + lineStartPosition);
				currentFormat.Selected = charIndex >= selectionStart && charIndex < selectionEnd;
				return true;
			}
			
			private ZalriLio.Shared.Controls.CharacterFormat currentFormat;
		}

        #endregion

		private delegate void RefreshCallback();

		private delegate RunCache TokenizeCallback(ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock block);
    }

}

/// <summary>
/// Worker object for syntax highlighting
/// </summary>
internal class BackgroundTokenizer
{
	private object finishLock = new object();
	/// <summary>
	/// 0 while lexing, 1 once WaitForCompletion asked it to stop, 2 when Tokenize has finished; the
	/// read loop checks it and the changes are made under finishLock.
	/// </summary>
	private int state = 0;

	private RunCache colorInfo;
	private ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock block;

	public ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock Block
	{
		get { return block; }
	}

	public RunCache Tokenize(ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock block)
	{
		// Stored before anything else so the callback can compare it with the control's current
		// block, even when this returns null.
		this.block = block;
		colorInfo = new RunCache();

		try
		{
			if (block == null || block.LineCount == 0)
				return null;

			using (Stream fileStream = block.GetFileStream())
			{
				ZalriLio.Shared.Controls.SQL.SQLLexer.EnumerableColorLexer lexer = new ZalriLio.Shared.Controls.SQL.SQLLexer.EnumerableColorLexer(fileStream);

				IEnumerator<ZalriLio.Shared.Controls.SQL.SQLLexer.ColoredRegion> regionEnumerator = lexer.GetRegionEnumerator();
				
				// Runs are appended in the lexer's order; the bisection in RunCache relies on
				// their start positions rising. A state of 1 stops the loop, leaving a partial
				// cache.
				while (regionEnumerator.MoveNext() && state == 0)
				{
					ZalriLio.Shared.Controls.SQL.SQLLexer.ColoredRegion region = regionEnumerator.Current;
					colorInfo.Append(new FormatRun(region.Start, region.WordType));
				}					
			}
		}
		finally
		{
			// The finally block runs on success, early return or exception, so a waiting caller is
			// always released.
			lock (finishLock)
			{
				state = 2;
				Monitor.PulseAll(finishLock);
			}
		}

		return colorInfo;
	}
	
	public void WaitForCompletion()
	{
		// If Tokenize has already finished this returns at once; a second call while the state is
		// 1 also returns without waiting.
		lock (finishLock)
		{
			if (state == 0)
			{
				state = 1;
				while (state < 2)
					Monitor.Wait(finishLock);
			}
		}
	}
}

/// <summary>
/// Start position and word type of a highlighted region
/// </summary>
internal class FormatRun
{
	private long startPosition;
	private ZalriLio.Shared.Controls.SQL.SQLLexer.WordType wordType;

	public FormatRun(long startPosition, ZalriLio.Shared.Controls.SQL.SQLLexer.WordType formattingType)
	{
		this.startPosition = startPosition;
		wordType = formattingType;
	}
	
	public ZalriLio.Shared.Controls.SQL.SQLLexer.WordType Type
	{
		get { return wordType; }
	}

	public long Position
	{
		get { return startPosition; }
	}
}

/// <summary>
/// Syntax highlighting data for an execution block
/// </summary>
internal class RunCache
{
	private TemporaryFileManager fileManager;
	
	private System.IO.FileStream fileStream;
	private string writeFileName;
	private System.IO.BinaryReader binaryReader;
	private System.IO.BinaryWriter binaryWriter;
	/// <summary>
	/// Number of 12-byte records written so far; the indexer treats anything at or beyond it as
	/// absent.
	/// </summary>
	private int formatItems = 0;
	
	/// <summary>
	/// Index of the last run found, or -1 before any lookup; lets lookups that move forward through
	/// the text skip the bisection.
	/// </summary>
	private long currentPosition = -1;
	
	/// <summary>
	/// Dictionary of recently-asked-for regions to reduce file accesses
	/// </summary>
	private IDictionary<long, FormatRun> dictionary = new Dictionary<long, FormatRun>();
	/// <summary>
	/// Keeps dictionary keys in insertion order; once more than 100 are held, the oldest is
	/// evicted.
	/// </summary>
	private Queue<long> queue = new Queue<long>();
				
	public RunCache()
	{
		fileManager = new TemporaryFileManager("fil");
		writeFileName = fileManager.GetNewTempFile(false, true);
		// CreateNew opens the new temporary file for both reading and writing; reader and writer
		// share this stream, so every read first seeks.
		fileStream = new System.IO.FileStream(writeFileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.ReadWrite);
		binaryReader = new BinaryReader(fileStream);
		binaryWriter = new BinaryWriter(fileStream);
	}

	public void Close()
	{
		if (fileStream != null)
			fileStream.Close();
		if (binaryReader != null)
			binaryReader.Close();
		if (binaryWriter != null)
			binaryWriter.Close();
		
		fileManager.Dispose();
	}

	public void Append(FormatRun item)
	{
		// Write to file
		binaryWriter.Write(item.Position);
		// Each record is an 8-byte position followed by a 4-byte type, 12 bytes in all, which the
		// indexer's seek depends on.
		binaryWriter.Write((int)item.Type);
		formatItems++;
	}
	
	/// <summary>
	/// Read a FormatRun from the cache file or the dictionary
	/// </summary>
	public FormatRun this[long index]
	{
		get
		{
			// Out-of-range indexes return null, which callers use to detect the first and last
			// runs.
			if (index >= formatItems || index < 0)
			{
				return null;
			}
			FormatRun item;
			if (dictionary.TryGetValue(index, out item))
				return item;
			
			// Read from file
			
			fileStream.Seek(index * 12, System.IO.SeekOrigin.Begin);
			long startPosition = binaryReader.ReadInt64();
			ZalriLio.Shared.Controls.SQL.SQLLexer.WordType wordType = (ZalriLio.Shared.Controls.SQL.SQLLexer.WordType)binaryReader.ReadInt32();

			item = new FormatRun(startPosition, wordType);
			dictionary.Add(index, item);
			queue.Enqueue(index);
			if (queue.Count > 100)
			{
				dictionary.Remove(queue.Dequeue());
			}
			return item;
		}
	}

	/// <summary>
	/// Get formatItems
	/// </summary>
	public long Count
	{
		get
		{
			return formatItems;
		}
	}
	
	/// <summary>
	/// Bisects the index file at the given position.
	/// If it finds the word that bounds the start of the give position, then it returns this.
	/// If it finds the start of the given positon, then it returns this.
	/// </summary>
	public long FindRunIndex(long position)
	{
		// The following run is checked too, so a position at or past its start returns that run.
		// With runs starting at 0, 7 and 12, position 9 returns 1 and position 12 returns 2.
		long minimum = GetWordRegion(position);
		FormatRun next = this[minimum + 1];
		if (next != null && position >= next.Position)
			return minimum + 1;
		else
			return minimum;
	}

    private long GetWordRegion(long position)
    {
        // An empty cache returns 0, which the indexer then reports as null.
        long minimum = 0;
        long maximum = formatItems - 1;
        if (formatItems == 0)
        {
            return 0;
        }
		else if (currentPosition >= 0)
		{
			// The last run found and the one after it are tried first: with runs at 0, 7, 12 and
			// 20 and currentPosition 1, position 13 falls between 12 and 20 and moves
			// currentPosition to 2 without bisecting.
			FormatRun here = this[currentPosition];
			FormatRun next = this[currentPosition + 1];
			FormatRun next2 = this[currentPosition + 2];
			if (here != null && position >= here.Position)
			{
				if (next == null || position < next.Position)
				{
					return currentPosition;
				}
			}
			if (next != null && next2 != null && position >= next.Position && position < next2.Position)
			{
				currentPosition++;
				return currentPosition;
			}
		}
        while (true)
        {
            // Each pass halves the range while position lies strictly between the starts at
            // minimum and maximum, returning early on an exact match with any of the three probed
            // starts.
            long currentIndex = (minimum + maximum) / 2;
            long minimumPos = this[minimum].Position;
            long maximumPos = this[maximum].Position;

            long currentPos = this[currentIndex].Position;

            if (position == minimumPos)
            {
                currentPosition = minimum;
                return currentPosition;
            }
            if (position == maximumPos)
            {
                currentPosition = maximum;
                return currentPosition;
            }
            if (position == currentPos)
            {
                currentPosition = currentIndex;
                return currentPosition;
            }
            // Adjacent bounds with no exact match mean position lies inside the lower run, as with
            // position 9 between starts 7 and 12.
            if (minimum == maximum - 1)
            {
                currentPosition = minimum;
                return currentPosition;
            }
			if (position > minimumPos && position < currentPos)
			{
				maximum = currentIndex;
			}
			else if (position > currentPos && position < maximumPos)
			{
				minimum = currentIndex;
			}
			else
			{
				break;
			}
        }

        // Odd ass number of cases where we end up here.

        {
            long minimumPos = this[minimum].Position;
            long maximumPos = this[maximum].Position;

            if (position < minimumPos)
            {
                currentPosition = minimumPos > 0 ? minimumPos - 1 : 0;
                return currentPosition;
            }
            if (position > maximumPos)
            {
                currentPosition = maximumPos < formatItems - 1 ? maximumPos + 1 : formatItems - 1;
                return currentPosition;
            }
            throw new Exception("Oops");
        }
    }
}
