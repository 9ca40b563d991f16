/*
 * Base for candidates named by a plain string that doubles as Name, CompletionName and
 * CompletionText, with no owner and no system flag.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	public abstract class SimpleStringCandidate : AbstractCandidate
	{
		#region Fields
		private string m_Text;
		#endregion Fields

		#region Constructors
		internal SimpleStringCandidate(string text) { this.SetText(text); }
		protected virtual void SetText(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			// Whitespace-only text is rejected, but accepted text is stored as given, with leading
			// and trailing spaces included.
			if (text.Trim().Length == 0) throw new ArgumentException("text");
			m_Text = text;
		}
		#endregion Constructors

		#region AbstractCandidate Members
		public override string Name { get { return m_Text; } }

		public override bool HasOwner { get { return false; } }
		public override string Owner { get { return null; } }

		public override string CompletionName { get { return m_Text; } }
		public override string CompletionText { get { return m_Text; } }

		public override bool IsSystemObject { get { return false; } }
		#endregion AbstractCandidate Members
	}
}
