/*
 * Builds a completion candidate for a built-in function from a name string, reading markers in the
 * text to decide whether parentheses follow and how the name is cased. A trailing # or a leading
 * @@ marks a name used without parentheses, and only the # is stripped. After that, a name without
 * mixed-case letters is lowercased unless uppercase is set.
 */
using System.Globalization;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	public class BuiltInFunctionCandidate : SimpleStringCandidate, IPotentiallyParameterized
	{
		#region Constructors
		public BuiltInFunctionCandidate(string text, bool uppercase, string description) : base(text)
		{
			// The base constructor has already rejected null or blank text, so a last character
			// exists. Text that is only # becomes empty, and SetText then throws
			// ArgumentException.
			if (text[text.Length - 1] == '#')
			{
				m_RequiresParentheses = false;
				this.SetText(text.Substring(0, text.Length - 1));
			}
			else if (text.StartsWith("@@"))
			{
				m_RequiresParentheses = false;
			}

			bool hasUpperCase = false;
			bool hasLowerCase = false;
			char c;
			string name = this.Name;
			for (int i = 0; i < name.Length; i++)
			{
				c = name[i];
				if (char.IsLetter(c))
				{
					if (char.IsUpper(c))
					{
						hasUpperCase = true;
					}
					else if (char.IsLower(c))
					{
						hasLowerCase = true;
					}
				}
				else if (c == '.')
				{
					m_IsQualfiedName = true;
				}
			}
			m_IsMixedCaseName = (hasUpperCase && hasLowerCase);

			// For example, ABC with uppercase false becomes abc, while the mixed-case Abc is kept
			// unchanged.
			if (!m_IsMixedCaseName && !uppercase)
			{
				this.SetText(this.Name.ToLower(CultureInfo.InvariantCulture));
			}
			m_Description = description;
		}
		#endregion Constructors

		#region IPotentiallyParameterized Members
		/// <summary>
		/// Starts as true before the constructor body runs; only the # and @@ cases clear it.
		/// </summary>
		private bool m_RequiresParentheses = true;
		public bool RequiresParentheses { get { return m_RequiresParentheses; } }
		#endregion IPotentiallyParameterized Members

		#region AbstractCandidate Members
		public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.BuiltInFunction; } }
		#endregion AbstractCandidate Members

		#region ReadOnly Functin Member
		private bool m_IsMixedCaseName;
		public bool IsMixedCaseName { get { return m_IsMixedCaseName; } }
		
		private bool m_IsQualfiedName;
		public bool IsQualfiedName { get { return m_IsQualfiedName; } }
		#endregion ReadOnly Functin Members

		/// <summary>
		/// The description of this built in function.
		/// </summary>
		private readonly string m_Description;
		public string Description { get { return m_Description; } }
	}
}
