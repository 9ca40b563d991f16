/*
 * Base for string-backed enumerations whose SQL text can vary by database version. Each instance
 * holds version-tagged strings and renders the one chosen for a requested version, with ElevenG as
 * the default request.
 */
using System.Linq;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class EnumBase
    {
        /// <summary>
        /// A single string is tagged ElevenG, so every version at or above ElevenG renders that
        /// same string.
        /// </summary>
        protected EnumBase(string toString) : this(new VersionDependentValue(DatabaseVersion.ElevenG, toString))
        {
        }

        protected EnumBase(params VersionDependentValue[] versionDependentValues)
        {
            m_VersionDependentValues = versionDependentValues;
        }

        public override string ToString()
        {
            return ToString(DatabaseVersion.ElevenG);
        }

        public virtual string ToString(DatabaseVersion databaseVersion)
        {
            // Keeps the entries whose minimum version is not above the request and takes the
            // highest of them. First throws when none qualifies, as with an empty list or a
            // version below every entry.
            return m_VersionDependentValues
                .Where(x => x.MinDatabaseVersion <= databaseVersion)
                .OrderByDescending(x => x.MinDatabaseVersion)
                .Select(x => x.Value)
                .First();
        }

        /// <summary>
        /// ToString is virtual, so a subclass's override decides the text here.
        /// </summary>
        public static implicit operator string(EnumBase obj)
        {
            return obj.ToString();
        }

        private readonly VersionDependentValue[] m_VersionDependentValues;
    }

    public class VersionDependentValue
    {
        public VersionDependentValue(DatabaseVersion minDatabaseVersion, string value)
        {
            MinDatabaseVersion = minDatabaseVersion;
            Value = value;
        }

        public readonly DatabaseVersion MinDatabaseVersion;
        public readonly string Value;
    }
}
