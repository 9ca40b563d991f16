/*
 * Identifies one database object by its escaped, fully qualified name and its ObjectType, as a
 * value type that serializes itself under format version 1.
 */
using System;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
	[DoNotObfuscate]
	public struct ObjectIdentifier : IZalriLioSerializable
	{
		private string m_FullyQualifiedAndEscapedName;
		private ObjectType m_Type;

		/// <summary>
		/// Owner and name are joined by Utils.BuildFullyQualifiedName before they are stored.
		/// </summary>
		public ObjectIdentifier(string owner, string name, ObjectType type)
			: this(Utils.BuildFullyQualifiedName(owner, name), type) { }

        public ObjectIdentifier(string fullyQualifiedAndEscapedName, ObjectType type)
        {
            m_FullyQualifiedAndEscapedName = fullyQualifiedAndEscapedName;
            m_Type = type;
        }

		public string FullyQualifiedAndEscapedName
		{
			get { return m_FullyQualifiedAndEscapedName; }
		}

		public ObjectType Type
		{
			get { return m_Type; }
		}

		bool IZalriLioSerializable.Deserialize(int versionId, ISerializeFormatter formatter)
		{
			if (versionId == 1)
			{
				m_FullyQualifiedAndEscapedName = formatter.ReadString("FullyQualifiedName");
				// The type is stored as its enum name, and Enum.Parse throws ArgumentException on
				// any name that ObjectType does not define.
				m_Type = (ObjectType)Enum.Parse(typeof(ObjectType), formatter.ReadString("Type"));
			}
			else
			{
				// Any other version is logged and returns false, leaving the fields unchanged.
				EngineLogger.Engine.LogWarning("ObjectIdentifier file format version {0} is not supported", versionId);
				return false;
			}

			return true;
		}

		void IZalriLioSerializable.Serialize(ISerializeFormatter formatter)
		{
			formatter.Write("FullyQualifiedName", m_FullyQualifiedAndEscapedName);
			formatter.Write("Type", m_Type.ToString());
		}

		int IZalriLioSerializable.Version
		{
			get { return 1; }
		}
	}
}
