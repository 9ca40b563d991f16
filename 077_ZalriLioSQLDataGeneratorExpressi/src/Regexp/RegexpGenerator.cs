/*
 * Produces column values from a regular expression. At generation time the expression is parsed
 * against the current output row, rewritten for uniqueness if Unique is set, and has its repeats
 * capped to the column length. The resulting tree then yields a repeating sequence, unique values
 * or random values, which may finally be mixed with nulls. GetMessages performs the same parse
 * ahead of time to report syntax errors and possible overflow of the column width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Sql;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
	[Generator(typeof (object), "Generic", "Regex Generator", "Generates data from a Regular Expression", DefaultScore = 2)]
	public class RegexpGenerator : IGenerator, IUniqueableGenerator, INullableGenerator, ISeedableGenerator, IErrorsAndWarnings, IGeneratorUI, IGeneratorUIStyle
	{
		private string m_Expression = "[A-Z0-9]*";
		private readonly int m_MaxLen;
		private RegularExpressionUI m_UI;

		/// <summary>
		/// Chains to the length constructor first, so the length cap and default expression are set
		/// before the column type and sparseness adjust them.
		/// </summary>
		public RegexpGenerator(GeneratorParameters parameters) : this(parameters.FieldSize())
		{
			Parameters = parameters;
			SqlType t = parameters.GetSqlType();
			if (t == SqlType.UDT)
			{
				m_Expression = "Enter your CLR expression";
			}
			if (Parameters.Field.Sparse) // if it's not a sparse column, don't make it also null
			{
				NullProportion = 0.75f;
			}
		}


		public bool NullsAllowed { get; set; } = true;
		public float NullProportion { get; set; } = .01f;

		internal RegexpGenerator(int maxLength)
		{
			m_MaxLen = maxLength;
			const int VERYLONG = 10000; // something smaller than Int32.MaxValue to encourage
			// caller to set the MaxLength value
			if (m_MaxLen > VERYLONG) m_MaxLen = VERYLONG;
			string cset = "A-Z0-9";
			m_Expression = string.Format("[{0}]*", cset);
		}

		internal RegexpGenerator()
		{
		}

		public virtual string Expression
		{
			get { return m_Expression; }
			set { m_Expression = value; }
		}

		public bool UseSequence { get; set; }
		/// <summary>
		/// Set only by the public constructor; the internal constructors leave it null.
		/// </summary>
		internal GeneratorParameters Parameters { get; }

		#region IErrorsAndWarnings Members

		public IEnumerable<GeneratorMessage> GetMessages()
		{
			List<GeneratorMessage> msgs = new List<GeneratorMessage>();
			try
			{
				// Parsed without an output row, unlike in GetEnumerator.
				RENode re = REParse.Parse(m_Expression);
				switch (Parameters.GetSqlType())
				{
					case SqlType.Char:
					case SqlType.NChar:
					case SqlType.Varchar:
					case SqlType.NVarchar:
					case SqlType.Binary:
					case SqlType.VarBinary:
						int l = re.GetMaxLength(0);
						int fs = Parameters.FieldSize();
						// If the tree's maximum length is 12 and the column holds 10, a warning
						// quoting (12 > 10) is added. Other column types are not checked.
						if (l > fs)
						{
							msgs.Add(new Warning("RegEx Generator: Expression too long", string.Format("Expression may generate strings too wide for column ({0} > {1})", l, Parameters.FieldSize())));
						}
						break;
				}
			}
			catch (ParseError p)
			{
				// Only ParseError becomes a message; any other exception reaches the caller.
				msgs.Add(new Error("RegEx Generator: Parse Error", p.Message));
			}
			return msgs;
		}

		#endregion

		public IEnumerator GetEnumerator(GenerationSession session)
		{
			RENode re;
			try
			{
				re = REParse.Parse(m_Expression, session.OutputRow);
			}
			catch (ParseError)
			{
				// An unparseable expression yields no values instead of throwing during
				// generation.
				return new object[] {}.GetEnumerator();
			}
			if (Unique)
			{
				// The rewrite runs before the repeat cap, so the cap applies to the rewritten
				// tree.
				re = UniqueTransform.Rewrite(re, Parameters.IsCaseSensitive());
			}
			re.AdjustMaxRepeats(m_MaxLen);
			IEnumerator<string> retval;
			// Seed makes runs repeatable. The unique path passes Seed itself rather than this
			// Random.
			Random rand = new Random(Seed);
			if (UseSequence)
			{
				retval = this.GetSequence(re);
			}
			else
			{
				if (Unique)
				{
					retval = re.GetUniqueValues(Seed);
				}
				else
				{
					retval = re.GetRandomValues(rand);
				}
			}
			// With the defaults (nulls allowed, proportion 0.01) the null wrapper is used. Sparse
			// columns start at 0.75.
			if (!NullsAllowed || NullProportion == 0)
			{
				return retval;
			}
			else
			{
				return Nullify.GetEnumerator(retval, Unique, NullProportion, Seed);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIGeneratorStyle UIGeneratorStyle
		{
			get { return ZalriLio.SQLDataGenerator.Engine.Generators.UIGeneratorStyle.FullPage; }
		}

		public int Seed { get; set; }
		public bool Unique { get; set; }

		private IEnumerator<string> GetSequence(RENode re)
		{
			do
			{
				// When not Unique, the full sequence restarts endlessly. When Unique, it runs once
				// and then ends.
				foreach (string s in re)
				{
					yield return s;
				}
			} while (!Unique);
		}

		#region IGeneratorUI Members

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UserControl UserControl
		{
			get
			{
				if (m_UI == null)
				{
					// Built lazily and cached. Assigning either property, whatever the value,
					// drops the cache.
					m_UI = new RegularExpressionUI(this);
				}
				return (m_UI);
			}
			set { m_UI = null; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGeneratorSimpleUI IGeneratorSimpleUI
		{
			get { return UserControl as IGeneratorSimpleUI; }
			set { m_UI = null; }
		}

		#endregion
	}
}
