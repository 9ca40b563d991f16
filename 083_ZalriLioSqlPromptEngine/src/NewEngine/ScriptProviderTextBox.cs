/*
 * Windows Forms control wrapping a multiline TextBox that serves script text through the
 * IScriptProviderIndexed members and raises ScriptChanged after each edit. On every TextChanged it
 * compares the new text with the last copy kept in _currentScript, finds the changed span, stores
 * the new text and passes the span to subscribers. Line and column conversion works on that stored
 * copy, while the other text getters read the TextBox directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Engine.NewEngine
{
  public class ScriptProviderTextBox : UserControl, IScriptProviderIndexed
  {
    public ScriptProviderTextBox()
    {
      InitializeComponent();
    }

    public TextBoxBase Editor
    {
      get { return tbScript; }
    }

    /// <summary>
    /// Finds the edited span by scanning the common prefix, then uses the length difference to
    /// place the end of the span in each text.
    /// </summary>
    public void tbScript_TextChanged(object sender, EventArgs e)
    {
      lock (_eventLock)
      {
        int startChange = 0;
        int endChange = tbScript.Text.Length;

        int minLength = Math.Min(_currentScript.Length, tbScript.Text.Length);

        int length;
        // When either text is empty there is no prefix to scan and the whole new text is reported
        // at 0; typing 'a' into an empty box gives text 'a', start 0, length 0, end 1.
        if (minLength > 0)
        {
          // Stops at the first differing character or at the end of the shorter text, so
          // startChange never exceeds minLength.
          while (_currentScript[startChange] == tbScript.Text[startChange])
          {
            startChange++;
            if (startChange >= minLength)
            {
              break;
            }
          }

          // length ends as the span's end in the old text and endChange as its end in the new
          // text: old 'abc', new 'abXc' gives start 2, length 2, end 3, text 'X'; old 'abXc', new
          // 'abc' gives length 3, end 2, text ''.
          int lengthDifference = _currentScript.Length - tbScript.Text.Length;
          if (lengthDifference < 0)
          {
            length = startChange;
            endChange = startChange - lengthDifference;
          }
          else
          {
            length = startChange + lengthDifference;
            endChange = startChange;
          }

          // For equal-length replacements both ends advance together until the characters match
          // again: old 'abc', new 'aXc' gives start 1, length 2, end 2, text 'X'.
          if (length < _currentScript.Length && endChange < tbScript.Text.Length)
          {
            while (_currentScript[length] != tbScript.Text[endChange])
            {
              length++;
              endChange++;
              if (length >= _currentScript.Length || endChange >= tbScript.Text.Length)
              {
                break;
              }
            }
          }
        }
        else
        {
          length = 0;
        }
        endChange = Math.Max(startChange, endChange);
        // Storing the new text here keeps the next comparison and the line/column conversions in
        // step with the change just reported.
        _currentScript = tbScript.Text;
        if (_scriptChanged != null)
        {
          string text = tbScript.Text.Substring(startChange, endChange - startChange);
          // The final argument is true when the span holds no new text, as after a pure deletion.
          _scriptChanged(this, new ScriptChangeEventArgs(text, startChange, length, endChange, false, text == ""));
        }        
      }
    }

    #region IScriptProviderIndexed

    public int LineCount
    {
      get { return tbScript.Lines.Length; }
    }

    public int EndPosition
    {
      get { return tbScript.Text.Length; }
    }

    public string GetLineText(int lineIndex)
    {
      return tbScript.Lines[lineIndex];
    }

    public string GetText(int start, int end)
    {
      // Only end is clamped to the text length; start is used as given.
      end = Math.Min(this.EndPosition, end);
      return tbScript.Text.Substring(start, end - start);
    }

    public string GetLineTextToPosition(int position)
    {
      // LastIndexOf returns -1 when no '\n' precedes, giving line start 0; in 'ab\ncd', position 5
      // gives start 3 and 'cd'.
      int lineStart = position > 0 ? tbScript.Text.LastIndexOf('\n', position - 1) + 1 : 0;
      return tbScript.Text.Substring(lineStart, position - lineStart);
    }

    public int GetLineLength(int lineIndex)
    {
      return tbScript.Lines[lineIndex].Length;
    }

    #endregion

    #region IScriptProvider Members


    public void ApplyChange(ICompletionFragment fragment)
    {
      throw new NotImplementedException();
    }

    public TextReader GetReader(int start, int end)
    {
      throw new NotImplementedException();
    }

    public TextReader GetReader(int start)
    {
      throw new NotImplementedException();
    }

    public TextReader GetReader()
    {
      throw new NotImplementedException();
    }

    public int IndexFromPosition(CaretPosition position)
    {
      int numLines = 0;
      int numChars = 0;
      // Each line's length leaves out its '\n', so one is added per line; the index for "ab\ncd"
      // at line 1, column 0 comes out as 3.
      foreach (string line in _currentScript.Split('\n'))
      {
        if (numLines == position.Line)
        {
          numChars += position.Column;
          return numChars;
        }
        numChars += line.Length + 1;
        numLines++;
      }
      // Reached when position.Line lies past the last line of the stored text.
      throw new NotImplementedException("Position is outside the string");
    }

    public CaretPosition PositionFromIndex(int index)
    {
      int numLines = 0;
      int numChars = 0;
      int line = 0;
      // Gives the same kind of index as IndexFromPosition, counting each '\n' character.
      foreach (string sLine in _currentScript.Split('\n'))
      {
        // An index at a line's end maps to that line, so in 'ab\ncd' index 2 gives (0, 2) and
        // index 3 gives (1, 0); an index past the end gives the line count and column 0.
        if (line + sLine.Length >= index)
        {
          numChars = index - line;
          break;
        }
        line += sLine.Length + 1;
        numLines++;
      }
      return new CaretPosition(numLines, numChars);
    }

    public IEnumerable<int> GetStringLineBreaks(string text)
    {
      throw new NotImplementedException();
    }

    public event EventHandler<ScriptChangeEventArgs> ScriptChanged
    {
      // Synchronized makes each accessor lock this instance while changing the handler list.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        _scriptChanged += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        _scriptChanged -= value;
      }
    }

    #endregion

    #region IScriptProviderCommon Members


    public int ReifyPosition(CaretPosition position)
    {
      return IndexFromPosition(position);
    }

    #endregion

    #region ISynchronizeInvoke Members

    public IAsyncResult BeginInvoke(Delegate method, object[] args)
    {
      throw new NotImplementedException();
    }

    public object EndInvoke(IAsyncResult result)
    {
      throw new NotImplementedException();
    }

    public object Invoke(Delegate method, object[] args)
    {
      throw new NotImplementedException();
    }

    public bool InvokeRequired
    {
      get { throw new NotImplementedException(); }
    }

    #endregion

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private IContainer components;
    private TextBox tbScript;

    /// <summary>
    /// Docks the TextBox to fill the control and hooks its TextChanged to the diffing handler.
    /// </summary>
    private void InitializeComponent()
    {
        this.tbScript = new TextBox();
        this.SuspendLayout();
        this.tbScript.Dock = DockStyle.Fill;
        this.tbScript.Location = new Point(0, 0);
        this.tbScript.Multiline = true;
        this.tbScript.Name = "tbScript";
        this.tbScript.Size = new Size(693, 339);
        this.tbScript.TabIndex = 0;
        this.tbScript.TextChanged += new EventHandler(this.tbScript_TextChanged);
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tbScript);
        this.Name = "ScriptProviderTextBox";
        this.Size = new Size(693, 339);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private EventHandler<ScriptChangeEventArgs> _scriptChanged;

    /// <summary>
    /// Static, so TextChanged handling is serialized across every instance of this control.
    /// </summary>
    private static readonly object _eventLock = new object();



    /// <summary>
    /// Starts empty, so the first edit is reported as the whole new text inserted at 0.
    /// </summary>
    private string _currentScript = "";

  }
}
