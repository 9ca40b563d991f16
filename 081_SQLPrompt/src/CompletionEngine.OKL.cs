/*
 * Two completion sources live here. One proposes tables to join, from rows of referring and
 * referenced table and column names that a database query returns for the tables already named.
 * The other proposes keywords that start with the last typed word. A caller asks WillHandle first,
 * then LookupOptions fills the result list. The keyword source returns the value directly when it
 * has exactly one match and returns null otherwise. Both set Context.PageIndex and
 * Context.PageSize from Context.Port and Context.Timeout.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Offers tables after a trailing JOIN by running the lookup query once for each table value held
/// in Context.Attributes.
/// </summary>
internal class JoinSuggestionProvider : CompletionSource
	{
		// Constructed
		public JoinSuggestionProvider(ConnectionContext context) : base(context)
		{
		}

		/// <summary>
		/// Handles only when all of these hold: Context.DatabaseName ends in "join" plus whitespace
		/// (case ignored), the context is cached, Attributes is not empty, and the last filter word
		/// is not itself "join". With no filters the last word counts as "".
		/// </summary>
		public override bool WillHandle()
		{
			string text1 = (this.Context.Filters.Length == 0) ? "" : this.Context.Filters[this.Context.Filters.Length - 1];
			return Regex.IsMatch(this.Context.DatabaseName, @"join\s+$", RegexOptions.IgnoreCase)
				&& this.Context.IsCached
				&& (this.Context.Attributes.Count > 0)
				&& (text1.ToLower() != "join");
		}

		/// <summary>
		/// Builds one SQL batch with a UNION between the queries, one query for each attribute
		/// value that splits into parts, each with its own numbered parameter. It then runs the
		/// batch and adds a Table item for every qualified name not yet seen on either side of each
		/// returned row. This method always returns null.
		/// </summary>
		public override string LookupOptions(ArrayList result)
		{
			System.Data.SqlClient.SqlCommand command1 = this.Context.Connection.CreateCommand();
			StringBuilder builder1 = new StringBuilder();
			StringBuilder builder2 = new StringBuilder();
			StringBuilder builder3 = new StringBuilder();
			ArrayList list1 = new ArrayList();
			string text1 = "";
			string text2;
			string text3;
			string text4;
			bool flag1;

			foreach (string text5 in this.Context.Attributes.Keys)
			{
				text2 = this.Context.Attributes[text5] as string;
				if (text2 != null)
				{
					// A value that SplitName rejects is logged and skipped, so it adds neither a
					// query nor a parameter.
					if (!SplitName(text2, builder3, builder2, builder1))
					{
						this.Log.LogInfo("Can't split {0}", text2);
						continue;
					}
					if (text1 != "")
					{
						text1 = text1 + "UNION\r\n";
					}
					text3 = AppSettings.OptionsAccess.IncludeSystemObjects() ? "all_" : "";
					flag1 = AppSettings.OptionsAccess.AlsoSearchByColumnName;
					// The name uses the count before the add, so the first parameter is @name0,
					// the next @name1, and so on.
					text4 = "@name" + command1.Parameters.Count;
					command1.Parameters.AddWithValue(text4, builder1.ToString());
					// The format string is chosen by Context.IsReadOnly. Argument 0 is the
					// parameter name, argument 1 is "all_" or "", and argument 2 is 1 or 0 from
					// the column-name search option.
					text1 += String.Format(this.Context.IsReadOnly ? ForeignKeyLookupHandler.ModernLookupQuery : ForeignKeyLookupHandler.LegacyLookupQuery,
						text4,
						text3,
						flag1 ? 1 : 0
					);
					// list1 is seeded with the quoted builder1 part alone and with builder2 "."
					// builder1, so names matching these are not offered again.
					list1.Add(IdentifierQuoter.QuoteIdentifier(builder1));
					list1.Add(IdentifierQuoter.QuoteIdentifier(builder2) + "." + IdentifierQuoter.QuoteIdentifier(builder1));
				}
			}
			text1 += "order by name_match";
			command1.CommandText = text1;
			this.Log.LogInfo("Executing: " + command1.CommandText);
			SqlDataReader reader1 = null;
			try
			{
				String reference1;
				String reference2;
				String reference3;
				String reference4;
				String reference5;
				String reference6;
				String reference7;
				String reference8;
				bool mustYes;
				String note;
				String note1, note2;
                
				reader1 = command1.ExecuteReader();
				while (reader1.Read())
				{
					reference1 = reader1["referer_user_name"] as string;
					reference2 = reader1["referer_table_name"] as string;
					reference3 = reader1["referer_column_name"] as string;
					reference4 = reader1["referenced_user_name"] as string;
					reference5 = reader1["referenced_table_name"] as string;
					reference6 = reader1["referenced_column_name"] as string;
					reference7 = this.Context.Options.GetQualifiedName(reference2, reference1);
					reference8 = this.Context.Options.GetQualifiedName(reference5, reference4);
					// A name_match of "y" makes the note say the two columns share a name. Any
					// other value says the referring column refers to the referenced one.
					mustYes = reader1["name_match"].ToString() == "y";
					note = mustYes ? " has the same name as " : " refers to ";

					// The referenced table is checked first, so when both tables are new it is
					// listed before the referring table. Both items get the same note text.
					if (!list1.Contains(reference8))
					{
						note2 = reference7 + "." + IdentifierQuoter.QuoteIdentifier(reference3) + note + reference8 + "." + IdentifierQuoter.QuoteIdentifier(reference6);
						result.Add(new CompletionItem(SchemaObjectKind.Table, reference8, null, note2));
						list1.Add(reference8);
					}
					if (!list1.Contains(reference7))
					{
						note1 = reference7 + "." + IdentifierQuoter.QuoteIdentifier(reference3) + note + reference8 + "." + IdentifierQuoter.QuoteIdentifier(reference6);
						result.Add(new CompletionItem(SchemaObjectKind.Table, reference7, null, note1));
						list1.Add(reference7);
					}
				}
				// These are reached only after every row is read; an exception skips them.
				this.Context.PageIndex = this.Context.Port;
				this.Context.PageSize = this.Context.Timeout;
			}
			catch (Exception exception1)
			{
				// Exceptions are logged, not rethrown, so result keeps whatever items were added
				// before the failure.
				this.Log.LogInfo("Got exception: {0}", exception1);
			}
			finally
			{
				if (reader1 != null)
				{
					reader1.Close();
				}
			}

			return null;
		}
	}
/// <summary>
/// Computes keyword matches for the last filter word once, in the constructor, and reuses them in
/// both WillHandle and LookupOptions.
/// </summary>
internal class KeywordSuggestionProvider : CompletionSource
	{
		// Data
		private ArrayList matches;
		private string lastWord;

		// Constructed
		public KeywordSuggestionProvider(ConnectionContext context) : base(context)
		{
			this.matches = null;
			this.lastWord = null;
			this.lastWord = context.Filters.Length == 0
				? ""
				: context.Filters[context.Filters.Length - 1];
			this.matches = AppSettings.OptionsAccess.MatchKeywords(this.lastWord);
		}

		// Public members
		public override bool WillHandle()
		{
			// A null or empty match list means this source declines.
			return ((this.matches != null)
				&& (this.matches.Count != 0));
		}

		public override string LookupOptions(ArrayList result)
		{
			// Both values are moved back by the length of the last word. For example, Port 20 and
			// the word "sel" give PageIndex 17.
			this.Context.PageIndex = this.Context.Port - this.lastWord.Length;
			this.Context.PageSize = this.Context.Timeout - this.lastWord.Length;
			// A single match is returned as its Value and nothing is added to result. Otherwise
			// all matches go into result and null is returned.
			if (this.matches.Count == 1)
			{
				CompletionItem candidate1 = this.matches[0] as CompletionItem;
				return candidate1.Value;
			}

			result.AddRange(this.matches);
			return null;
		}
	}
