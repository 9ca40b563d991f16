using ZalriLio.Memory.Engine;
using System;

/// <summary>
/// Carries a piece of text output by the debug engine.
/// </summary>
public class TextOutEventArgs : System.EventArgs
{
  private string myTextString;
  /// <summary>
  /// The text is stored as given, null included.
  /// </summary>
  public TextOutEventArgs(string text) { myTextString = text; }
  #region Properties

  public String GetText() { return myTextString;}


  #endregion
} // TextOutEventArgs
