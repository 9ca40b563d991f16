/*
 * Base for candidates whose name is an alias. The alias, passed through
 * RemoveQuotesFromIdentifier, serves as Name, CompletionName and CompletionText, and the candidate
 * has no owner and reports IsAlias true.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	/// <summary>
	/// Represents a pseudonym...or so I heard once.
	/// </summary>
	public abstract class AliasedCandidate : AbstractCandidate
	{
		private string m_Alias;

		/// <summary>
		/// Name and both completion strings stay null until a subclass calls SetAlias.
		/// </summary>
		internal AliasedCandidate() { }
		internal AliasedCandidate(string alias)
		{
			this.SetAlias(alias);
		}

		protected void SetAlias(string alias)
		{
			if (alias == null) throw new ArgumentNullException("alias");
			m_Alias = ZalriLio.DalbeBex.ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(alias);
		}

		#region ICandidate Members
		public override string Name { get { return m_Alias; } }

		public override bool HasOwner { get { return false; } }
		public override string Owner { get { return null; } }

		public override string CompletionName { get { return m_Alias; } }
		public override string CompletionText { get { return m_Alias; } }

		public override bool IsAlias { get { return true; } }
		#endregion ICandidate Members
	}
}
