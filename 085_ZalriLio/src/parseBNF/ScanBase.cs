namespace parseBNF
{
  /// <summary>
  /// base class for Scanner
  /// May also be used in subclassing
  /// </summary>
  public abstract class ScanBase
  {
    /// <summary>
    /// Gets or sets the next token.
    /// </summary>
    abstract public int yylex();
  }

}
