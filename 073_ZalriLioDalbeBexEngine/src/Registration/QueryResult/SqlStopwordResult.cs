/*
 * Holds one stopword with its stoplist name and language id, mapped per row by CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlStopwordResult
	{
		private string _stopWord;
		private int? _languageID;
		private string _stoplistName;

		public string StopWord
		{
			get { return _stopWord; }
			set { _stopWord = value; }
		}

		public int? LanguageID
		{
			get { return _languageID; }
			set { _languageID = value; }
		}

		public string StoplistName
		{
			get { return _stoplistName; }
			set { _stoplistName = value; }
		}

		internal static IEnumerable<SqlStopwordResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// LanguageID uses as int?, so DBNull gives null; so does any value boxed as another
			// numeric type, such as short, which gives null instead of throwing.
			return QueryResult.CreateFrom<SqlStopwordResult>(
				status,
				resultSet,
				r =>  new SqlStopwordResult
				      {
				                           StoplistName = r["stoplist_name"] as string,
				                           LanguageID = r["language_id"] as int?,
				                           StopWord = r["stopword"] as string
				      }
				);
		}
	}
}
