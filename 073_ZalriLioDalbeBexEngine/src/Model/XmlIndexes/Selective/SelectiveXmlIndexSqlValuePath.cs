/*
 * Models one selective XML index path stored as a typed SQL value. It writes and reads itself as a
 * versioned binary record, lists field-by-field differences against another path, and renders its
 * index path clause. Type, size, precision and scale sit together in one SqlTypeInfo, so
 * comparison and SQL output read the same values, and the server version only changes how GetSql
 * spells the type name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective
{
	internal class SelectiveXmlIndexSqlValuePath : ISelectiveXmlIndexPath
	{
		private readonly int m_PathId;
		private readonly string m_PathName;
		private readonly string m_Path;
		private readonly bool m_IsSingleton;
	    private readonly SQLVersion m_ServerMajorVersion;
	    private readonly SqlTypeInfo m_SqlTypeInfo = new SqlTypeInfo();

	    public SelectiveXmlIndexSqlValuePath(int pathId, string pathName, string path, SqlType sqlType, int definedLength, int precision, int scale, bool isSingleton, SQLVersion serverMajorVersion)
	    {
	        m_PathId = pathId;
	        m_PathName = pathName;
		    m_Path = path;
            m_SqlTypeInfo.SqlType = sqlType;
            m_SqlTypeInfo.DefinedSize = definedLength;
            m_SqlTypeInfo.Precision = precision;
            m_SqlTypeInfo.Scale = scale;
		    m_IsSingleton = isSingleton;
	        m_ServerMajorVersion = serverMajorVersion;
	    }

		/// <summary>
		/// Reads fields in exactly the order Serialize writes them: version float, id, name, path,
		/// type code, size, precision, scale, singleton flag. Any change on one side must be
		/// mirrored on the other.
		/// </summary>
		public SelectiveXmlIndexSqlValuePath (NullableBinaryReader reader)
		{
            //Version of this data
            reader.ReadSingle ();
			m_PathId = reader.ReadInt32();
			m_PathName = reader.ReadString();
			m_Path = reader.ReadString();
            // The enum is stored as its int code, so reordering SqlType members would change the
            // meaning of saved records.
            m_SqlTypeInfo.SqlType = (SqlType)reader.ReadInt32();
		    m_SqlTypeInfo.DefinedSize = reader.ReadInt32();
		    m_SqlTypeInfo.Precision = reader.ReadInt32();
		    m_SqlTypeInfo.Scale = reader.ReadInt32();
			m_IsSingleton = reader.ReadBoolean();
		}

		public void Serialize (NullableBinaryWriter writer)
		{
			const float version = 11.1f;
            writer.Write (version);
            writer.Write(m_PathId);
            writer.Write(PathName);
			writer.Write (m_Path);
            writer.Write((int)m_SqlTypeInfo.SqlType);
            writer.Write(m_SqlTypeInfo.DefinedSize);
            writer.Write(m_SqlTypeInfo.Precision);
            writer.Write(m_SqlTypeInfo.Scale);
			writer.Write (m_IsSingleton);
		}

		#region ISqlComparable Members

		/// <summary>
		/// obj must implement ISelectiveXmlIndexPath or the explicit cast throws
		/// InvalidCastException, and because this is an iterator that happens on first enumeration
		/// rather than at the call.
		/// </summary>
		public IEnumerable<EqualityDifference> CompareWith(ISqlComparable obj, ComparisonContext context)
		{
			foreach (var difference in CompareWith ((ISelectiveXmlIndexPath) obj, context.Options))
				yield return difference;
		}

		/// <summary>
		/// A path of another kind yields one type difference and stops, since no fields can be
		/// matched. Otherwise each mismatch yields its own entry, up to four. Path text uses exact
		/// string inequality, while the name goes through Utils.IdenticalStrings with the options.
		/// </summary>
		private IEnumerable<EqualityDifference> CompareWith(ISelectiveXmlIndexPath otherPath, Options options)
		{
			var otherSqlValuePath = otherPath as SelectiveXmlIndexSqlValuePath;
			if (otherSqlValuePath == null)
			{
				yield return Difference ("Selective XML index path type", GetType (), otherPath.GetType ());
				yield break;
			}

			if (m_Path != otherSqlValuePath.m_Path)
				yield return Difference<string>("Path", x => x.m_Path, otherSqlValuePath);

			// SqlTypeInfo.Equals judges type, size, precision and scale together, so any of them
			// produces the single "Data type" entry.
			if (!m_SqlTypeInfo.Equals(otherSqlValuePath.m_SqlTypeInfo, options))
                yield return Difference<SqlTypeInfo>("Data type", x => x.m_SqlTypeInfo, otherSqlValuePath);

			if (!Utils.IdenticalStrings (PathName, otherSqlValuePath.PathName, options))
				yield return Difference<string>("Path name", x => x.PathName, otherSqlValuePath);

			if (m_IsSingleton != otherSqlValuePath.m_IsSingleton)
				yield return Difference<bool>("Singleton", x => x.m_IsSingleton, otherSqlValuePath);
		}

		private EqualityDifference Difference(string name, object valueIn1 = null, object valueIn2 = null)
		{
			return new EqualityDifference(name, valueIn1, valueIn2)
				.AddContext(GetType().Name, null);
		}

		private EqualityDifference Difference<T>(string name, System.Linq.Expressions.Expression<System.Func<SelectiveXmlIndexSqlValuePath, T>> propertyAccessorExpression, SelectiveXmlIndexSqlValuePath other)
		{
			return EqualityDifferenceFactory.Difference(name, propertyAccessorExpression, this, other)
				.AddContext(GetType().Name, null);
		}

		#endregion ISqlComparable Members

		#region ISelectiveXmlIndexPath Members

	    public int PathId
	    {
	        get { return m_PathId; }
	    }

	    public string PathName
	    {
	        get { return m_PathName; }
	    }

		public string GetSql ()
		{
			var stringBuilder = new StringBuilder ();
            stringBuilder.Append(PathName);
			stringBuilder.Append (" = '");
			stringBuilder.Append (m_Path == null ? null : m_Path.Replace ("'", "''"));
			stringBuilder.Append ("' AS SQL ");
            bool sql2008OrAbove = m_ServerMajorVersion >= SQLVersion.SQL2008;
            stringBuilder.Append(SqlTypeExtensions.GetSqlForType(m_SqlTypeInfo.SqlType, Datatype.GetSqlTypeName(m_SqlTypeInfo.SqlType, sql2008OrAbove), null, false,  m_SqlTypeInfo.Precision, m_SqlTypeInfo.Scale, m_SqlTypeInfo.DefinedSize, true));
			if (m_IsSingleton)
			{
				stringBuilder.Append (" SINGLETON");
			}
			return stringBuilder.ToString ();
		}
		#endregion
	}
}
