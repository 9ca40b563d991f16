namespace antlr.debug
{
	/// <summary>
	/// One handler type per kind of parser debug event. Each receives the sender and the matching
	/// event arguments.
	/// </summary>
	public delegate void SyntacticPredicateEventHandler(object sender, SyntacticPredicateEventArgs e);
	public delegate void SemanticPredicateEventHandler(object sender, SemanticPredicateEventArgs e);
	public delegate void MatchEventHandler(object sender, MatchEventArgs e);
	public delegate void TokenEventHandler(object sender, TokenEventArgs e);
	public delegate void MessageEventHandler(object sender, MessageEventArgs e);
	public delegate void TraceEventHandler(object sender, TraceEventArgs e);
	public delegate void NewLineEventHandler(object sender, NewLineEventArgs e);

	/// <summary>
	/// Base of every listener, so each one is told when parsing ends and can be reset.
	/// </summary>
	public interface Listener 
	{
		/**
		 * Parser finished.
		 */
		void doneParsing(object source, TraceEventArgs e);
	
		/**
		 * Reset all information. There are some cases where the listener event mechanism
		 * has non symmetric behaviour. Example: grammar that produces HTML or programming
		 * language code that needs line parsing. The start line is known, but the end line
		 * is only known by the end. Source generation won't work until the end line is known.
		 */
		void refresh();
	}

	/// <summary>
	/// Receives errors and warnings as events rather than as exceptions.
	/// </summary>
	public interface MessageListener : Listener 
	{
		/**
		 * ANTLR encountered a recognition (lexer, parser, tree parser) error.
		 */
		void reportError(object source, MessageEventArgs e);
	
		/**
		 * A warning was generated.
		 */
		void reportWarning(object source, MessageEventArgs e);
	}

	/// <summary>
	/// Called after each semantic predicate is evaluated.
	/// </summary>
	public interface SemanticPredicateListener : Listener 
	{
		void semanticPredicateEvaluated(object source, SemanticPredicateEventArgs e);
	}

	/// <summary>
	/// enterRule and exitRule come in pairs for each rule invocation, so they can be used to track
	/// nesting depth.
	/// </summary>
	public interface TraceListener : Listener 
	{
		/**
		 * Rule left.
		 */
		void exitRule(object source, TraceEventArgs e);

		/**
		 * Rule entered.
		 */
		void enterRule(object source, TraceEventArgs e);
	}

	public interface NewLineListener : Listener 
	{
		/**
		 * The lexer has at least one more new line.
		 */
		void hitNewLine(object source, NewLineEventArgs e);
	}

	/// <summary>
	/// parserLA reports lookahead fetches, which can happen several times before parserConsume
	/// moves past a token.
	/// </summary>
	public interface ParserTokenListener : Listener 
	{
		/**
		 * Parser consumed the last matched token.
		 */
		void parserConsume(object source, TokenEventArgs e);
	
		/**
		 * Got the next token from the lexer.
		 */
		void parserLA(object source, TokenEventArgs e);
	}
}
