/*
 * Holds two comparable parts of a selective XML index: a path typed as XQuery and a URI/prefix
 * namespace pair. Each writes a versioned binary record that its reading constructor consumes in
 * the same order, and reports differences only against an object of its own kind. The path also
 * renders its clause. A node hint overrides any XQuery type in both rendering and comparison, and
 * an empty description or a non-positive length counts as unspecified.
 */
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective
{

	internal class SelectiveXmlIndexXqueryPath : ISelectiveXmlIndexPath
	{
		private readonly int m_PathId;
		private readonly string m_Path;
		private readonly string m_XqueryTypeDescription;
		private readonly int m_XqueryMaxLength;
		private readonly bool m_IsNodeHint;
		private readonly bool m_IsSingleton;
		private readonly string m_PathName;

		public SelectiveXmlIndexXqueryPath (int pathId, string pathName, string path, string xqueryTypeDescription, int xqueryMaxLength, bool isNodeHint, bool isSingleton)
		{
			m_PathId = pathId;
			m_Path = path;
			m_XqueryTypeDescription = xqueryTypeDescription;
			m_XqueryMaxLength = xqueryMaxLength;
			m_IsNodeHint = isNodeHint;
			m_IsSingleton = isSingleton;
			m_PathName = pathName;
		}

		/// <summary>
		/// Reads fields in the order Serialize writes them, after the version float; keep the two
		/// in step.
		/// </summary>
		public SelectiveXmlIndexXqueryPath (NullableBinaryReader reader)
		{
            //Version of this data
            reader.ReadSingle ();
			m_PathId = reader.ReadInt32();
			m_PathName = reader.ReadString();
			m_Path = reader.ReadString();
			m_XqueryTypeDescription = reader.ReadString();
			m_XqueryMaxLength = reader.ReadInt32();
			m_IsNodeHint = reader.ReadBoolean();
			m_IsSingleton = reader.ReadBoolean();
		}

		public void Serialize (NullableBinaryWriter writer)
		{
			const float version = 11.1f;
            writer.Write (version);
			writer.Write(PathId);
            writer.Write(PathName);
            writer.Write(m_Path);
            writer.Write(m_XqueryTypeDescription);
            writer.Write(m_XqueryMaxLength);
            writer.Write(m_IsNodeHint);
            writer.Write(m_IsSingleton);
		}

	    #region ISelectiveXmlIndexPath Members

	    public int PathId
	    {
	        get { return m_PathId; }
	    }

		public string PathName {
			get {
				return m_PathName;
			}
		}

		/// <summary>
		/// Appends one type part after "AS XQUERY": 'node()' when the node hint is set, otherwise
		/// the quoted description if present. For example, name p, path /a, description xs:string,
		/// length 100 and singleton give p = '/a' AS XQUERY 'xs:string' MAXLENGTH(100) SINGLETON.
		/// </summary>
		public string GetSql ()
		{
			var stringBuilder = new StringBuilder ();
            stringBuilder.Append(PathName);
			stringBuilder.Append (" = '");
			stringBuilder.Append (m_Path == null ? null : m_Path.Replace ("'", "''"));
			stringBuilder.Append ("' AS XQUERY ");
			if (m_IsNodeHint)
			{
				stringBuilder.Append ("'node()'");
			}
			else if (!string.IsNullOrEmpty (m_XqueryTypeDescription))
			{
				stringBuilder.Append ("'");
				stringBuilder.Append (m_XqueryTypeDescription.Replace ("'", "''"));
				stringBuilder.Append ("'");
				// MAXLENGTH only appears with a description, so a length without one is dropped
				// from the output.
				if (m_XqueryMaxLength > 0)
				{
					stringBuilder.Append (" MAXLENGTH(");
					stringBuilder.Append (m_XqueryMaxLength);
					stringBuilder.Append (")");
				}
			}
			if (m_IsSingleton)
			{
				stringBuilder.Append (" SINGLETON");
			}
			return stringBuilder.ToString ();
		}

		#endregion ISelectiveXmlIndexPath Members

		#region ISqlComparable Members

		/// <summary>
		/// obj must implement ISelectiveXmlIndexPath or the cast throws InvalidCastException on
		/// first enumeration.
		/// </summary>
		public IEnumerable<EqualityDifference> CompareWith(ISqlComparable obj, ComparisonContext context)
		{
			foreach (var difference in CompareWith((ISelectiveXmlIndexPath)obj, context.Options))
				yield return difference;
		}

		private IEnumerable<EqualityDifference> CompareWith(ISelectiveXmlIndexPath otherPath, Options options)
		{
			var otherXqueryPath = otherPath as SelectiveXmlIndexXqueryPath;
			if (otherXqueryPath == null)
			{
				yield return Difference("Selective XML index path type", GetType(), otherPath.GetType());
				yield break;
			}

			if (m_Path != otherXqueryPath.m_Path)
				yield return Difference<string>("Path", x => x.m_Path, otherXqueryPath);

			if (!Utils.IdenticalStrings(PathName, otherXqueryPath.PathName, options))
				yield return Difference<string>("Path name", x => x.PathName, otherXqueryPath);

			if (m_IsSingleton != otherXqueryPath.m_IsSingleton)
				yield return Difference<bool>("Singleton", x => x.m_IsSingleton, otherXqueryPath);

			// Once the hints differ, type and length are not compared, because the hinted side
			// renders 'node()' and ignores them.
			if (m_IsNodeHint != otherXqueryPath.m_IsNodeHint)
			{
				yield return Difference<bool>("Node hint", x => x.m_IsNodeHint, otherXqueryPath);
				yield break;
			}

			// Reaching here means both hints match, so checking only this side's hint covers both.
			// Descriptions differ only when both are non-empty, since an empty one means no type
			// was given.
			if (!m_IsNodeHint && m_XqueryTypeDescription != otherXqueryPath.m_XqueryTypeDescription
				&& !string.IsNullOrEmpty(m_XqueryTypeDescription)
				&& !string.IsNullOrEmpty(otherXqueryPath.m_XqueryTypeDescription))
				yield return Difference<string>("XQuery type description", x => x.m_XqueryTypeDescription, otherXqueryPath);
			// Same rule for length: 0 against 100 yields nothing, while 50 against 100 yields a
			// difference.
			if (!m_IsNodeHint && m_XqueryMaxLength != otherXqueryPath.m_XqueryMaxLength
				&& m_XqueryMaxLength > 0
				&& otherXqueryPath.m_XqueryMaxLength > 0)
				yield return Difference<int>("XQuery max length", x => x.m_XqueryMaxLength, otherXqueryPath);

		}

		private EqualityDifference Difference(string name, object valueIn1 = null, object valueIn2 = null)
		{
			return new EqualityDifference(name, valueIn1, valueIn2)
				.AddContext(GetType().Name, null);
		}

		private EqualityDifference Difference<T>(string name, System.Linq.Expressions.Expression<System.Func<SelectiveXmlIndexXqueryPath, T>> propertyAccessorExpression, SelectiveXmlIndexXqueryPath other)
		{
			return EqualityDifferenceFactory.Difference(name, propertyAccessorExpression, this, other)
				.AddContext(GetType().Name, null);
		}

		#endregion ISqlComparable Members
	}

	public class SelectiveXmlIndexNamespace : ISqlComparable
	{
		private readonly string m_Uri;
		private readonly string m_Prefix;

		public SelectiveXmlIndexNamespace (string uri, string prefix)
		{
			m_Uri = uri;
			m_Prefix = prefix;
		}

		public SelectiveXmlIndexNamespace (NullableBinaryReader reader)
		{
            //Version of this data
            reader.ReadSingle ();
			m_Uri = reader.ReadString();
			m_Prefix = reader.ReadString();
		}

		public void Serialize (NullableBinaryWriter writer)
		{
			const float version = 11.1f;
            writer.Write (version);
            writer.Write(Uri);
            writer.Write(m_Prefix);
		}

		#region ISqlComparable Members
		/// <summary>
		/// Only the URI is compared; two namespaces that differ just in prefix compare equal. Any
		/// other object type yields one type difference.
		/// </summary>
		public IEnumerable<EqualityDifference> CompareWith (ISqlComparable obj, ComparisonContext context)
		{
			var otherNamespace = obj as SelectiveXmlIndexNamespace;
			if (otherNamespace == null)
			{
				yield return Difference ("Type", GetType (), obj.GetType ());
				yield break;
			}

			var equalityDifference = ParserHelper.TextEqual (Uri, otherNamespace.Uri, context.Options);
			if (!equalityDifference.Equal)
			{
				// The entry carries the source and target summaries built from the text comparison
				// result, not the full URIs.
				var differenceSummary = TextComparisonResultSummarizer.GetSummaryTextForFirstDifference (equalityDifference, 10, context.Options);
				yield return Difference ("Uri", differenceSummary.SourceSummary, differenceSummary.TargetSummary);
			}
		}
		#endregion

		/// <summary>
		/// Unlike the path classes, this adds no class-name context.
		/// </summary>
		private EqualityDifference Difference(string name, object valueIn1 = null, object valueIn2 = null)
		{
			return new EqualityDifference(name, valueIn1, valueIn2);
		}
		public string Prefix {
			get {
				return m_Prefix;
			}
		}

		public string Uri {
			get {
				return m_Uri;
			}
		}
	}
}
