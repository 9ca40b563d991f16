// Stands in for the antlr 2 runtime's debugging event arguments and the syntactic predicate
// listener, which the shipped antlr.debug interfaces name but the tree does not hold.
using System;

namespace antlr.debug
{
	public abstract class ANTLREventArgs : EventArgs
	{
		private int type_;

		protected ANTLREventArgs() { }
		protected ANTLREventArgs(int type) { type_ = type; }

		public virtual int Type { get { return type_; } set { type_ = value; } }

		internal void setValues(int type)
		{
			Type = type;
		}
	}

	public abstract class GuessingEventArgs : ANTLREventArgs
	{
		private int guessing;

		protected GuessingEventArgs() { }
		protected GuessingEventArgs(int type) : base(type) { }

		public virtual int Guessing { get { return guessing; } set { guessing = value; } }

		internal void setValues(int type, int guessing)
		{
			setValues(type);
			Guessing = guessing;
		}
	}

	public class MatchEventArgs : GuessingEventArgs
	{
		public MatchEventArgs() { }
		public MatchEventArgs(int type) : base(type) { }
		public virtual object Target { get; set; }
		public virtual object Value { get; set; }
		public virtual bool Inverse { get; set; }
		public virtual string Text { get; set; }
	}

	public class TokenEventArgs : ANTLREventArgs
	{
		public TokenEventArgs() { }
		public TokenEventArgs(int type) : base(type) { }
		public virtual int Amount { get; set; }
		public virtual int Value { get; set; }
	}

	public class MessageEventArgs : ANTLREventArgs
	{
		public MessageEventArgs() { }
		public MessageEventArgs(int type, string text) : base(type) { Text = text; }
		public virtual string Text { get; set; }
	}

	public class TraceEventArgs : GuessingEventArgs
	{
		public TraceEventArgs() { }
		public TraceEventArgs(int type, int ruleNum, int guessing, int data) : base(type)
		{
			Guessing = guessing;
			RuleNum = ruleNum;
			Data = data;
		}
		public virtual int RuleNum { get; set; }
		public virtual int Data { get; set; }
	}

	public class NewLineEventArgs : ANTLREventArgs
	{
		public NewLineEventArgs() { }
		public NewLineEventArgs(int line) { Line = line; }
		public virtual int Line { get; set; }
	}

	public interface SyntacticPredicateListener : Listener
	{
		void syntacticPredicateFailed(object source, SyntacticPredicateEventArgs e);
		void syntacticPredicateStarted(object source, SyntacticPredicateEventArgs e);
		void syntacticPredicateSucceeded(object source, SyntacticPredicateEventArgs e);
	}
}
