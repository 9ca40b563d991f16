using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;

internal class DatabaseObjectPlaceholderCandidate : CandidateBase, IDatabaseObjectPlaceholderCandidate
{
	private static readonly ICandidate[] EMPTY_ARRAY = new ICandidate[0];
	private string m_name;
	private string m_namefilter;
	private QualifiedIdentifier m_id;
	private ICandidate m_owner;
	private SqlPromptObjectType m_expectedtype;

	internal DatabaseObjectPlaceholderCandidate(QualifiedIdentifier id,SqlPromptObjectType type) : base("")
	{
		// Builds a synthetic display name from the type and the five parts of the identifier; the
		// filter starts out as that same text.
		this.m_name = String.Format("[{0}], [{1},{2},{3},{4},{5}]"
			, type,id.Server,id.Database,id.Schema,id.DbObject,id.Column);
		m_id = id;
		m_expectedtype = type;
		this.m_namefilter = this.m_name;
	}

	/// <summary>
	/// Owner-based placeholder: m_name stays null, so Name, CompletionText and ToString all return
	/// null for it.
	/// </summary>
	internal DatabaseObjectPlaceholderCandidate(ICandidate owner,string filter,SqlPromptObjectType type) : base("")
	{
		this.m_namefilter = filter;
		m_expectedtype = type;
		m_owner = owner;
	}

	/// <summary>
	/// This is not supported on this class, as it does not represent an object with children
	/// </summary>
	public ICandidate FindChild(string nextLevelName)
	{
		return null;
	}

	/// <summary>
	/// This is not supported on this class, as it does not represent an object with children
	/// </summary>
	public ICandidateCollection Children
	{
		get { throw new NotSupportedException(); }
	}

	public string Name
	{
		get { return m_name; }
	}

	public bool HasOwner
	{
		get
		{
			return false;
		}
	}

	public ICandidate OwnerCandidate
	{
		get
		{
			return m_owner;
		}
	}

	public string OwnerCandidateName
	{
		get
		{
			return string.Empty;
		}
	}

	public string CompletionName
	{
		get
		{
			return m_name;
		}
	}

	public string CompletionText
	{
		get
		{
			return m_name;
		}
	}

	public override SqlPromptObjectType ObjectType
	{
		get
		{
			return m_expectedtype;
		}
	}

	public bool IsSystemObject
	{
		get { throw new NotSupportedException(); }
	}

	public bool IsScripted
	{
		get { throw new NotSupportedException(); }
	}

	public bool IsAlias
	{
		get { throw new NotSupportedException(); }
	}

	public bool IsUnresolved
	{
		get { throw new NotSupportedException(); }
	}

	public bool Equals(ICandidate other)
	{
		DatabaseObjectPlaceholderCandidate candidate = other as DatabaseObjectPlaceholderCandidate;
		if (candidate == null)
		{
			return false;
		}
		if (ObjectType != other.ObjectType)
		{
			return false;
		}
		// Matches on type, name, filter and owner, so equal instances give the same hash.
		return Name == other.Name && m_namefilter == candidate.m_namefilter
			&& object.Equals(m_owner, candidate.m_owner);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ICandidate);
	}

	public override int GetHashCode()
	{
		int result = (m_name != null ? m_name.GetHashCode() : 0);
		result = (result*397) ^ (m_namefilter != null ? m_namefilter.GetHashCode() : 0);
		result = (result*397) ^ m_expectedtype.GetHashCode();
		return result;
	}

	public Image GetImage()
	{
		return null;
	}

	public string ToString(string format, IFormatProvider formatProvider)
	{
		return Name;
	}

	public override string ToString()
	{
		return Name;
	}

	public string Filter
	{
		get
		{
			return m_namefilter;
		}
	}

	/// <summary>
	/// This converts $$ placeholders into valid SQL objects given a
	/// specific database (An IDatabaseCandidate). This is done on
	/// demand because of potentially large object collections that
	/// are ultimately not needed
	/// </summary>
	public IEnumerable ExpandPlaceholder(IDatabaseCandidate database,
										 bool caseSensitive, bool systemObjects, bool fullColumnExpansion)
	{
		// Used to determine if we should exclude system objects
		bool includingSystemObjects = systemObjects || m_expectedtype == SqlPromptObjectType.SystemTable
			|| (m_owner != null && m_owner.Name == "sys");
		foreach (object o in GetPlaceHolders(database, caseSensitive, fullColumnExpansion))
		{
			if (!includingSystemObjects && IsSystemDbObject(o))
			{
				continue;
			}
			yield return o;
		}
	}

	private static bool IsSystemDbObject(object o)
	{
		IDbObject obj = o as IDbObject;
		if (obj == null)
		{
			return false;
		}

		if (obj.IsSystemObject)
		{
			return true;
		}

		ISchemaCandidate schemaCandidate = obj.Owner as ISchemaCandidate;
		if (schemaCandidate == null)
		{
			return false;
		}
		// Hides only objects in the sys, dbo or INFORMATION_SCHEMA schemas of master, apart from
		// those marked IsSystemObject.
		if (schemaCandidate.Name != "sys" && schemaCandidate.Name != "dbo" && schemaCandidate.Name != "INFORMATION_SCHEMA")
		{
			return false;
		}

		IDatabaseCandidate databaseCandidate = obj.Owner.Owner as IDatabaseCandidate;
		if (databaseCandidate == null)
		{
			return false;
		}

		if (databaseCandidate.Name == "master")
		{
			return true;
		}
		return false;
	}

	private IEnumerable GetPlaceHolders(IDatabaseCandidate database, bool caseSensitive, bool fullColumnExpansion)
	{
		if (database == null)
		{
			throw new ArgumentNullException("database");
		}
		// An owner takes priority over m_id, and an owner without children yields nothing.
		if (m_owner != null)
		{
			if (m_owner.Children != null)
			{
				// There is a special case for sys in SQL 2005 where there are 2 object called sys,
				// one instance object and one database object, this if statement ignores the database object
				// and hence stops a lot of duplicates
				if (!(database.ServerOwner.ServerType == ServerType.SQL2005 &&
					  m_expectedtype == SqlPromptObjectType.Unknown &&
					  m_owner.ObjectType == SqlPromptObjectType.SchemaOwner && m_owner.ToString() == "sys"))
				{
					return m_owner.Children.Filter(m_namefilter, m_expectedtype, caseSensitive);
				}
			}
			return EMPTY_ARRAY;
		}
		// A null expansion becomes an empty array, so callers can always loop over the result.
		return database.ExpandIdentifier(m_id, m_expectedtype, caseSensitive, true, fullColumnExpansion) ?? EMPTY_ARRAY;
	}

	public QualifiedIdentifier QualifiedIdentifier
	{
		get
		{
			return m_id;
		}
	}
}
