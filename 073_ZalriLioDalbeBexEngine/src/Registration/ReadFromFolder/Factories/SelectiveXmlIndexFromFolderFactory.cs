/*
 * Converts a parsed selective XML index statement into an engine XmlIndex on a table.
 * CreateSelectiveXmlIndex takes the index name from the statement and maps each parsed namespace
 * to a model namespace. It maps each parsed path through CreateSelectiveXmlIndexPath, which builds
 * either an XQuery path or a SQL value path, and then attaches the optional indexed column. The
 * case sensitivity and server version given to the constructor are shared by every index this
 * factory builds; the version steers both the SQL type lookup and the value path objects.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.SelectiveXmlIndex;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective;
using ZalriLio.Shared.SQL.Server;
using AstSelectiveXmlIndexNamespace = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.SelectiveXmlIndex.SelectiveXmlIndexNamespace;
using SelectiveXmlIndexNamespace = ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective.SelectiveXmlIndexNamespace;
using XmlIndex = ZalriLio.DalbeBex.Engine.Model.XmlIndexes.XmlIndex;
using XmlIndexType = ZalriLio.DalbeBex.Engine.Model.XmlIndexes.XmlIndexType;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	/// <summary>
	/// Factory for creation of <see cref="XmlIndex"/> from a Create index statement
	/// </summary>
	/// <remarks>
	/// Naming pattern is "FromXXX" where XXX is the file it reads from.
	/// </remarks>
	internal sealed class SelectiveXmlIndexFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		/// <summary>
		/// The server version decides the flag passed to Datatype.GetSqlType and is handed on to
		/// each SQL value path.
		/// </summary>
		private readonly SQLVersion m_ServerMajorVersion;

		public SelectiveXmlIndexFromFolderFactory(bool caseSensitive, SQLVersion serverMajorVersion)
		{
			m_CaseSensitive = caseSensitive;
			m_ServerMajorVersion = serverMajorVersion;
		}

		public XmlIndex CreateSelectiveXmlIndex(CreateOrAlterStatement casAst, ViewTableSuperClass vtsc, IIndexOptions iidxAst, Fields vtscFields)
		{
			string xmlIndexName = casAst.NewObjectNode.Object;
			// The options must be a SelectiveXmlIndex; any other IIndexOptions makes this cast
			// throw InvalidCastException.
			var selectiveXmlIndex = (SelectiveXmlIndex) iidxAst;
			// Select is deferred, so these conversions run only when the sequences are enumerated;
			// the indexed overload passes each path's zero-based position.
			var paths = selectiveXmlIndex.Paths.Select(CreateSelectiveXmlIndexPath);
			var namespaces = selectiveXmlIndex.Namespaces.Select(CreateSelectiveXmlNamespace);
			// vtsc must be a Table or the cast throws; the third argument is true exactly when the
			// statement gives no index name.
			var xmlIndex = new XmlIndex((Table) vtsc, xmlIndexName, xmlIndexName == null, m_CaseSensitive, XmlIndexType.Selective, paths, namespaces);

			if (!string.IsNullOrEmpty(selectiveXmlIndex.IndexColumn))
			{
				var field = vtscFields[selectiveXmlIndex.IndexColumn];
				// A column name that matches no field leaves the index without a field rather than
				// failing.
				if (field != null)
				{
					xmlIndex.Fields.Add(new IndexField(field));
				}
			}
			return xmlIndex;
		}

		private SelectiveXmlIndexNamespace CreateSelectiveXmlNamespace(AstSelectiveXmlIndexNamespace arg)
		{
			return new SelectiveXmlIndexNamespace(arg.Uri, arg.Prefix);
		}

		private ISelectiveXmlIndexPath CreateSelectiveXmlIndexPath(SelectiveXmlIndexPath path, int index)
		{
			// Ids are one-based: the first path in the statement, at index 0, gets id 1.
			int id = index + 1;
			if (path.IsXquery)
			{
				var typeDescription = path.HasXqueryTypeDescription ? path.XqueryTypeDescription : null;
				// A missing type description is passed as null and a missing max length as 0.
				var maxLength = path.HasXqueryMaxLength ? path.XqueryMaxLength : 0;
				return new SelectiveXmlIndexXqueryPath(id, path.PathName, path.Path, typeDescription, maxLength, path.IsNodeHint, path.IsSingleton);
			}

			if (path.IsSql)
			{
				// The built-in type name is lowercased before lookup, and the flag tells the
				// lookup whether the server is SQL2008 or later.
				var sqlType = Datatype.GetSqlType(path.SqlType.BuiltInType.ToString().ToLowerInvariant(), m_ServerMajorVersion >= SQLVersion.SQL2008);
				int size = sqlType.DefaultDefinedSize();
				int precision = sqlType.DefaultPrecision();
				int scale = sqlType.DefaultScale();
				// Starts from the type's defaults and overrides only what the statement spells
				// out; for example varchar(max) has no size, so it keeps the default precision and
				// scale but gets size -1.
				if (path.SqlType.Parameters != null)
				{
					if (path.SqlType.Parameters.HasSize)
					{
						size = path.SqlType.Parameters.Size;
					}
					else if (path.SqlType.Parameters.IsMax)
					{
						size = -1;
					}
					if (path.SqlType.Parameters.HasSize)
					{
						precision = path.SqlType.Parameters.Size;
					}
					if (path.SqlType.Parameters.HasScale)
					{
						scale = path.SqlType.Parameters.Scale;
					}
				}

				return new SelectiveXmlIndexSqlValuePath(id, path.PathName, path.Path,
				                                         sqlType, size, precision, scale, path.IsSingleton,
				                                         m_ServerMajorVersion);
			}
			// Reached when a path is neither XQuery nor SQL typed.
			throw new ArgumentException(string.Format("Selective xml index path type {0} is unknown", path.GetType()));
		}
	}
}
