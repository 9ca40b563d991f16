/*
 * This is the shared base for completion sources and holds the connection context and the logger.
 * GetWordsAt walks backwards through Context.DatabaseName from a position, using
 * SkipSpacesBackwards and SkipWordBackwards, and returns the dotted name parts that end there.
 * CollectQualifiedNames may first call ApplyAlias, which replaces Context.Filters. It then picks a
 * lookup by the new part count and sets Context.PageIndex and Context.PageSize from Port and
 * Timeout, less the length of the last part. Derived classes supply WillHandle and LookupOptions.
 */
using System;
using System.Collections;
using System.Text;

internal abstract partial class CompletionSource
	{
		// Data
		protected ConnectionContext Context;
		protected Logger Log;

		// Constructed
		public CompletionSource(ConnectionContext context)
		{
			this.Log = Logger.GetInstance();
			this.Context = context;
		}

		// Public members
		public abstract bool WillHandle();
		public abstract string LookupOptions(ArrayList result);

		protected ConnectionContext GetContext()
		{
			return this.Context;
		}

		// Expands an aliased name into the parts of the object it stands for
		protected void ApplyAlias()
		{
			// The first filter part is used as a key into Context.Attributes. A value that is not
			// a string leaves Filters unchanged.
			string str1 = this.Context.Attributes[this.Context.Filters[0]] as string;
			this.Log.LogInfo("Aliased name {0} matches {1}",
				this.Context.Filters[0],
				str1 == null ? "*" : str1
			);
			if (str1 == null)
			{
				return;
			}
			StringBuilder builder1 = new StringBuilder();
			StringBuilder builder2 = new StringBuilder();
			StringBuilder builder3 = new StringBuilder();
			if (!CompletionSource.SplitName(str1, builder3, builder2, builder1))
			{
				return;
			}
			// builder3 is added only when non-empty, builder2 when builder3 or builder2 is
			// non-empty, and builder1 when any of the three is. So once an earlier part exists,
			// later empty parts keep their slot. For example, "", "dbo" and "T" give {"dbo", "T",
			// Filters[1]}.
			ArrayList list1 = new ArrayList();
			if (builder3.Length != 0)
			{
				list1.Add(builder3.ToString());
			}
			if ((builder3.Length != 0) || (builder2.Length != 0))
			{
				list1.Add(builder2.ToString());
			}
			if (((builder3.Length != 0) || (builder2.Length != 0)) || (builder1.Length != 0))
			{
				list1.Add(builder1.ToString());
			}
			list1.Add(this.Context.Filters[1]);
			this.Context.Filters = (string[])list1.ToArray(typeof(string));
		}

		/// <summary>
		/// ApplyAlias runs only for exactly two parts; the dispatch then uses the possibly changed
		/// count. Zero or one part uses LookupOneObject, two to four use the matching lookup, and
		/// more than four look nothing up. For example, Filters {"dbo","Cu"} with Port 30 gives
		/// PageIndex 28.
		/// </summary>
		protected void CollectQualifiedNames(ArrayList columns, ArrayList tables)
		{
			if (this.Context.Filters.Length == 2)
			{
				this.ApplyAlias();
			}
			if ((this.Context.Filters.Length == 0) || (this.Context.Filters.Length == 1))
			{
				this.LookupOneObject(columns, tables);
				string str1 = (this.Context.Filters.Length == 0) ? "" : this.Context.Filters[0];
				this.Context.PageIndex = this.Context.Port - str1.Length;
				this.Context.PageSize = this.Context.Timeout - str1.Length;
			}
			else if (this.Context.Filters.Length == 2)
			{
				this.LookupTwoObjects(columns, tables);
				this.Context.PageIndex = this.Context.Port - this.Context.Filters[1].Length;
				this.Context.PageSize = this.Context.Timeout - this.Context.Filters[1].Length;
			}
			else if (this.Context.Filters.Length == 3)
			{
				this.LookupThreeObjects(columns, tables);
				this.Context.PageIndex = this.Context.Port - this.Context.Filters[2].Length;
				this.Context.PageSize = this.Context.Timeout - this.Context.Filters[2].Length;
			}
			else if (this.Context.Filters.Length == 4)
			{
				this.LookupFourObjects(columns, tables);
				this.Context.PageIndex = this.Context.Port - this.Context.Filters[3].Length;
				this.Context.PageSize = this.Context.Timeout - this.Context.Filters[3].Length;
			}
		}

		/// <summary>
		/// Value and second text are both the quoted column name, prefixed with tableName and "."
		/// unless tableName is null.
		/// </summary>
		protected CompletionItem MakeColumnItem(string tableName, string columnName)
		{
			string str1;
			string str3 = (tableName == null) ? "" : (tableName + ".");
			string text1 = str3 + IdentifierQuoter.QuoteIdentifier(columnName);
			string text2 = str3 + IdentifierQuoter.QuoteIdentifier(columnName);
			str1 = text1 + " : column from derived table " + tableName;
			return new CompletionItem(SchemaObjectKind.Column, text1, text2, str1);
		}

		// Protected members
		protected void ReportColumns(string originalTableName, string queryAlias, string queryBase, ArrayList keywords, ArrayList locals, ArrayList result)
		{
			this.Context.Options.CollectColumns(SchemaObjectKind.Table, originalTableName, queryAlias, queryBase, keywords, locals, result);
		}

		protected static bool SplitName(string objectname, StringBuilder column, StringBuilder table, StringBuilder DBname)
		{
			return SchemaCache.SplitObjectName(objectname, column, table, DBname);
		}

		/// <summary>
		/// Takes Context.UserName without its last Filters[0].Length characters and splits it on
		/// whitespace. It keeps each word that starts with word, after trimming and duplicate
		/// removal in AddUniqueName.
		/// </summary>
		protected ArrayList FindMatchingNames(string word)
		{
			ArrayList list1 = new ArrayList();
			int num1 = this.Context.UserName.Length - ((this.Context.Filters == null) ? 0 : this.Context.Filters[0].Length);
			string[] textArray1 = this.Context.UserName.Substring(0, num1).Split(null);
			for (int num2 = 0; num2 < textArray1.Length; num2++)
			{
				if (textArray1[num2].StartsWith(word))
				{
					this.AddUniqueName(list1, textArray1[num2]);
				}
			}
			return list1;
		}

		/// <summary>
		/// The candidate is cut at its first non-identifier character before the duplicate check,
		/// so two words with the same leading identifier give one entry.
		/// </summary>
		protected void AddUniqueName(ArrayList result, string candidate)
		{
			for (int num1 = 0; num1 < candidate.Length; num1++)
			{
				if (!IdentifierQuoter.IsIdentifierChar(candidate[num1]))
				{
					candidate = candidate.Substring(0, num1);
					break;
				}
			}
			if (!result.Contains(candidate))
			{
				result.Add(candidate);
			}
		}

		/// <summary>
		/// After LoadColumns fills result, a single filter part moves PageIndex and PageSize back
		/// by its length. Any other count copies Port and Timeout unchanged.
		/// </summary>
		protected void AddResults(ArrayList result)
		{
			this.Context.Options.LoadColumns(result, this.Context.Attributes);
			if (this.Context.Filters.Length == 1)
			{
				this.Context.PageIndex = this.Context.Port - this.Context.Filters[0].Length;
				this.Context.PageSize = this.Context.Timeout - this.Context.Filters[0].Length;
			}
			else
			{
				this.Context.PageIndex = this.Context.Port;
				this.Context.PageSize = this.Context.Timeout;
			}
		}

		protected string[] GetWords(int positionBeforeSpace)
		{
			return CompletionSource.GetWordsAt(positionBeforeSpace, this.Context);
		}

		/// <summary>
		/// Returns the name parts, outermost first, with complete bracketed parts unwrapped. Empty
		/// text or a negative position gives an empty array, as does whitespace at the position
		/// outside an open bracket. Example: "from [x y" with the position on "y" gives {"[x y"},
		/// because the nonblank character before "[" is not ".".
		/// </summary>
		public static string[] GetWordsAt(int positionBeforeSpace, ConnectionContext context)
		{
			if ((context.DatabaseName.Length == 0) || (positionBeforeSpace < 0))
			{
				return new string[0];
			}
			ArrayList list1 = new ArrayList();
			String objA;
			int num1;
			int num2;
			int num3;

			objA = context.DatabaseName.Substring(0, positionBeforeSpace + 1);
			num1 = objA.LastIndexOf("[");
			num2 = objA.LastIndexOf("]");
			// Don't skip over spaces inside brackets, eg "[x y]."
			if (num1 > num2)
			{
				list1.Add(context.DatabaseName.Substring(num1, positionBeforeSpace - num1 + 1));
				num3 = CompletionSource.SkipSpacesBackwards(context.DatabaseName, num1 - 1);
				// Earlier parts are read only when the nonblank character before "[" is a "."
				// above index 0.
				if ((num3 <= 0) || (context.DatabaseName[num3] != '.'))
				{
					positionBeforeSpace = -1;
				}
				else
				{
					positionBeforeSpace = num3 - 1;
				}
			}
			else
			{
				if (Char.IsWhiteSpace(context.DatabaseName, positionBeforeSpace))
				{
					return new string[0];
				}
			}
			while (positionBeforeSpace >= 0)
			{
				num3 = CompletionSource.SkipSpacesBackwards(context.DatabaseName, positionBeforeSpace);
				if (num3 == -1)
				{
					break;
				}
				int num4 = CompletionSource.SkipWordBackwards(context.DatabaseName, num3);
				if (num4 < 0)
				{
					break;
				}
				String str2 = context.DatabaseName.Substring(num4, (num3 - num4) + 1);
				// Only a part that both starts with "[" and ends with "]" loses its brackets.
				if (str2.StartsWith("[") && str2.EndsWith("]"))
				{
					str2 = str2.Substring(1, str2.Length - 2);
				}
				list1.Insert(0, str2);
				// The walk goes further left only across a ".", which may have spaces on either
				// side; any other character ends the name.
				int num5 = CompletionSource.SkipSpacesBackwards(context.DatabaseName, num4 - 1);
				if ((num5 <= 0) || (context.DatabaseName[num5] != '.'))
				{
					break;
				}
				positionBeforeSpace = num5 - 1;
			}
			return (string[])list1.ToArray(typeof(string));
		}

		private static int SkipSpacesBackwards(String s, int i)
		{
			while ((i >= 0) && Char.IsWhiteSpace(s, i))
			{
				i--;
			}

			return i;
		}

		/// <summary>
		/// For a part ending in "]" this returns the index of the nearest "[" before it, or -1 if
		/// there is none. Otherwise it returns the start of the identifier run ending at i, which
		/// is i + 1 when s[i] is not an identifier character.
		/// </summary>
		private static int SkipWordBackwards(String s, int i)
		{
			if (s[i] == ']')
			{
				while ((i >= 0) && (s[i] != '['))
				{
					i--;
				}
				return i;
			}
			else
			{
				while ((i >= 0) && IdentifierQuoter.IsIdentifierChar(s[i]))
				{
					i--;
				}
			}

			return i + 1;
		}
	}
