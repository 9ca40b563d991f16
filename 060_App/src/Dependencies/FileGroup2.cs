#region Using Directives (2)

using System;
using System.Xml;
using Compression;

#endregion Using Directives 

namespace Dependencies
{
	/// <summary>
	/// <para>
	/// Represents a file group, and specifies how to serialize, deserialize, and compare two file group
	/// values.
	/// </para>
	/// </summary>
	internal class FileGroup2 : IComparable, IXmlExportable
	{
		#region Fields (5)

		private const string ELEMENT_FILEGROUP = "DVFileGroup";
		private const string ELEMENT_NAME = "Name";
		private const string ELEMENT_CASESENSITIVE = "CaseSensitive";
		/// <summary>
		/// Hash code is computed once in each constructor, as the name and case flag never change
		/// after construction.
		/// </summary>
		private readonly bool _mCaseSensitive;
		private readonly int _mHashCode;
		private readonly string _mName;

		#endregion Fields 

		#region Constructors (2)

		internal FileGroup2(string name, bool caseSensitive)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			_mName = name;
			_mCaseSensitive = caseSensitive;
			_mHashCode = CreateHashCode();
		}

		internal FileGroup2(XmlReader reader)
		{
			reader.ReadStartElement(ELEMENT_FILEGROUP);
			_mName = reader.ReadElementString(ELEMENT_NAME);
			// The flag is parsed with bool.Parse, so it has to be "True" or "False" in any case,
			// as WriteXml writes it.
			_mCaseSensitive = bool.Parse(reader.ReadElementString(ELEMENT_CASESENSITIVE));
			reader.ReadEndElement();
			_mHashCode = CreateHashCode();
		}

		#endregion Constructors 

		#region Methods (6)

		public int CompareTo(object o)
		{
			var second = o as FileGroup2;
			// Ordinal, case-sensitive comparison whatever the case flag; a non-FileGroup2 argument
			// throws.
			return Name.CompareTo(second.Name);
		}

		void IXmlExportable.WriteXml(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement(ELEMENT_FILEGROUP);
			xmlWriter.WriteElementString(ELEMENT_NAME, Name);
			xmlWriter.WriteElementString(ELEMENT_CASESENSITIVE, _mCaseSensitive.ToString());
			xmlWriter.WriteEndElement();
		}

		string IXmlExportable.ToText()
		{
			return KeyFormatter.SerializeToString(this);
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Determines whether this instance is equal to the specified object.
		/// </summary>
		/// <param name="object">The object.</param>
		public override bool Equals(object @object)
		{
			var second = @object as FileGroup2;
			if (second == null)
			{
				return false;
			}
			// Only this instance's case flag is used, so comparing a case-sensitive and a
			// case-insensitive group can give different results depending on which side is asked.
			if (_mCaseSensitive)
			{
				return Name == second.Name;
			}
			// ToLower uses the current culture, so case-insensitive equality can vary by culture;
			// the hash below folds the same way so equal groups share a hash.
			return Name.ToLower() == second.Name.ToLower();
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			return _mHashCode;
		}

		/// <summary>
		/// Creates the hash code.
		/// </summary>
		private int CreateHashCode()
		{
			return _mCaseSensitive ? Name.GetHashCode() : Name.ToLower().GetHashCode();
		}

		#endregion Methods 

		#region Properties (1)

		public string Name
		{
			get { return _mName; }
		}

		#endregion Properties 
	}
}
