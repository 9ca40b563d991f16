/*
 * Event data pairing a Suggestions object with an integer offset; both are settable properties,
 * left null and zero by the empty constructor.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.NewEngine
{
  public class SuggestionsEventArgs : EventArgs
  {
    private int _offset;
    private Suggestions _suggestions;
    public int Offset
    {
      get { return _offset; }
      set { _offset = value; }
    }

    public Suggestions Suggestions
    {
      get { return _suggestions; }
      set { _suggestions = value; }
    }

    public SuggestionsEventArgs()
    {
    }
  }
}
