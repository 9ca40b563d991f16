/*
 * Formats a T-SQL script in stages. It tokenizes and parses the script with TSql130Parser and
 * returns any errors as FormatError ranges instead of output. Otherwise it runs a fix-up visitor
 * and then a rule-collecting visitor over the tree, and prints the tokens through a TokenPrinter
 * into the caller's writer. Cancellation is checked between the stages and is passed on to the
 * visitors and the printer. ScriptWriter concatenates the printed token text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Format.Engine.FragmentFixUp.Visitors;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Printing;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Visitors;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting
{
  public class FormatError
  {
    public int StartOffset { get; }
    
    public int EndOffset { get; }

    public string ErrorMessage { get; }

    private string FullDetails { get; }
    
    public FormatError(System.Exception exception)
    {
      // Exceptions carry no position, so they are reported as the one-character range from 0 to 1.
      StartOffset = 0;
      EndOffset = 1;
      ErrorMessage = exception.Message;
      FullDetails = exception.ToString();
    }

    internal FormatError(ParseError parseError)
    {
      StartOffset = parseError.Offset;
      EndOffset = StartOffset + 1;
      ErrorMessage = parseError.Message;
    }

    internal FormatError(ParseError parseError, IList<TSqlParserToken> tokens)
    {
      StartOffset = parseError.Offset;
      EndOffset = StartOffset + 1;
      ErrorMessage = parseError.Message;
      // For an unclosed comment the range is widened to cover the comment's full text. A probe
      // token placed at the error offset is searched for in the token list, and the length of the
      // token found sets EndOffset.
      if (parseError.Number == 46010) // Missing closing '*/' after comment
      {
        var fakeToken = new TSqlParserToken(unchecked((TSqlTokenType)(-2)), StartOffset, string.Empty, -1, -1);
        var commentToken = tokens[Format.Engine.Formatting.Helpers.BinarySearcher.BinaryIndexOf(tokens, fakeToken)];
        EndOffset = StartOffset + commentToken.Text.Length;
      }
    }

    public override string ToString()
    {
      // FullDetails is set only from an exception, so parse errors fall back to ErrorMessage.
      return $"Error at range ({StartOffset}:{EndOffset}): {FullDetails ?? ErrorMessage}";
    }
  }
  
  public class SqlFormatter
  {
    private readonly LayoutOptions m_Options;

    public SqlFormatter(LayoutOptions options)
    {
      m_Options = options;
    }

    public void Format(string script, IScriptWriter scriptWriter, CancellationToken cancellationToken, out IList<FormatError> parseErrors)
    {
      var parser = new TSql130Parser(true);
      var reader = new StringReader(script);
      var tokens = parser.GetTokenStream(reader, out var errors);

      // Tokenizing errors end the run before parsing. They use the constructor without tokens, so
      // each range stays one character long.
      if (errors.Count > 0)
      {
        parseErrors = errors.Select(error => new FormatError(error)).ToList();
        return;
      }
      
      cancellationToken.ThrowIfCancellationRequested();
      
      var node = parser.Parse(tokens, out errors);

      if (errors.Count > 0)
      {
        parseErrors = errors.Select(error => new FormatError(error, tokens)).ToList();
        return;
      }
      
      cancellationToken.ThrowIfCancellationRequested();

      parseErrors = new List<FormatError>();
      var ruleCollector = new RuleCollector(m_Options);

      // The fix-up visitor runs first, so rules are collected from the tree after its changes.
      node.Accept(new FragmentFixUpVisitor(cancellationToken));
      node.Accept(new TopLevelVisitor(ruleCollector, cancellationToken, m_Options));

      var tokenPrinter = new TokenPrinter(scriptWriter, node.ScriptTokenStream, m_Options, ruleCollector.GetAlignmentProvider(node.ScriptTokenStream), new WhitespaceProvider(m_Options));

      tokenPrinter.Print(cancellationToken);
    }
  }

  public class ScriptWriter : IScriptWriter
	{
	  private readonly System.Text.StringBuilder m_Script;

	  public ScriptWriter()
	  { 
		m_Script = new System.Text.StringBuilder();
	  }

    /// <summary>
    /// The original offset is ignored; only the text is appended, in call order.
    /// </summary>
    public void Append(string tokenText, int tokenOffsetInOriginalScript)
    {
      m_Script.Append(tokenText);
    }

    public string GetScript()
	  { 
		return m_Script.ToString();
	  }
	}
}
