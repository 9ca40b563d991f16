namespace parseBNF
{
  /// <summary>
  /// Base class for Character Buffers used in scanning
  /// may also be used in subclassing
  /// </summary>
  public abstract class ScanBuff
  {
    /// <summary>
    /// A constant of type int representing the 
    /// last character of the data stream.
    /// </summary>
    public const int EOF               =  -1;
    /// <summary>
    /// U+FFFD, the standard Unicode replacement character, for input that cannot be decoded.
    /// </summary>
    public const int UnicodeReplacementChar = 0xFFFD;

    
    //Gets or sets the current cursor position in the buffer
    abstract public int Pos { get; set; }
    //Gets the next character in the buffer and advance the 
    //current cursor position one character
    abstract public int Read ();
    //Gets the next character in the buffer
    abstract public int Peek ();
    //Gets the current cursor position in the buffer
    abstract public int ReadPos { get; }
    //Gets the string of characters from begin (b) to end (e)
    abstract public string GetString (int b, int e);
    

  } // end of abstract class ScanBuff
} // end of namespace parseBNF
