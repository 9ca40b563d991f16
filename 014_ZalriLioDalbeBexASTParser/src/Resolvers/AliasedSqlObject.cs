/*
 * Wraps an existing ISqlObject under an alias name so that the alias can stand in for the object
 * it points to. Every property except AliasedTo reads through to the wrapped object on each call,
 * so the wrapper stores nothing but the alias and the reference. Equality and hashing both go to
 * BasicSqlObject helpers, which get this wrapper and not the wrapped object.
 */
#region

using System;
using JetBrains.Annotations;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Logging;

#endregion

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
	/// <summary>
	/// Class that is used abstracts the actual storage location of the data. An alias that points to a
	/// table has an instance of this class available in its objects list which points back
	/// to the table.
	/// </summary>
	public sealed class AliasedSqlObject : ISqlObject, IEquatable<ISqlObject>
	{
		private readonly ISqlObject m_BaseObject;

		#region Constructor(s)

		public AliasedSqlObject([NotNull] ISqlObject baseObject, string aliasedTo)
		{
			AliasedTo = aliasedTo;
			// A null base object throws ArgumentNullException. aliasedTo is stored without any
			// check, so it may be null.
			m_BaseObject = baseObject ?? throw new ArgumentNullException(nameof(baseObject), "AliasedSqlObject must be constructed with an object to alias");
		}

		#endregion Constructor(s)

		#region ISqlObject implementation

		public string AliasedTo { get; }

		public ZalriLio.DalbeBex.ASTParser.Syntax.Element DerivedFrom
		{
			get { return m_BaseObject.DerivedFrom; }
		}

		public string Object
        {
            get { return m_BaseObject.Object; }
        }

        public string Schema
        {
            get { return m_BaseObject.Schema; }
        }

        public string Database
        {
            get { return m_BaseObject.Database; }
        }

        public string Server
        {
            get { return m_BaseObject.Server; }
        }

        public SqlObjectType Type
        {
            get { return m_BaseObject.Type; }
        }

        public bool CaseSensitive
        {
            get { return m_BaseObject.CaseSensitive; }
        }

        public bool Exists
        {
            get { return m_BaseObject.Exists; }
        }

        public System.Globalization.CultureInfo Culture
        {
            get { return m_BaseObject.Culture; }
        }

		#endregion ISqlObject implementation

		#region Overrides of Object

		public override bool Equals(object obj)
		{
			// An argument that is not an ISqlObject becomes null here and is passed to
			// BasicCompare as null.
			return Equals(obj as ISqlObject);
		}
		
		public bool Equals(ISqlObject obj)
		{
			return BasicSqlObject.BasicCompare(this, obj);
		}

		/// <summary>
		/// Hashing uses the same BasicSqlObject helper family as Equals, and it also gets this
		/// wrapper.
		/// </summary>
		public override int GetHashCode()
		{
			return BasicSqlObject.GetHashCode(this);
		}

		#endregion
	}
} // Namespace ends
