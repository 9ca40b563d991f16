using System;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    /// <summary>
    /// A version of a scripts folder: the version label (a number, as migration scripts parse it)
    /// and the scripts folder it belongs to. Two versions are the same when both agree.
    /// </summary>
    public sealed class VersionInfo : IEquatable<VersionInfo>
    {
        private VersionInfo(string version, ScriptsFolderLocation scriptFolderLocation)
        {
            Version = version;
            ScriptFolderLocation = scriptFolderLocation;
        }

        public static VersionInfo FromVersionString(string version, ScriptsFolderLocation scriptFolderLocation)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            return new VersionInfo(version, scriptFolderLocation);
        }

        public string Version { get; }

        public ScriptsFolderLocation ScriptFolderLocation { get; }

        public bool Equals(VersionInfo other)
        {
            if ((object)other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(Version, other.Version, StringComparison.InvariantCulture) && ScriptFolderLocation == other.ScriptFolderLocation;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as VersionInfo);
        }

        public override int GetHashCode()
        {
            return Version.GetHashCode() ^ (ScriptFolderLocation != null ? ScriptFolderLocation.GetHashCode() : 0);
        }

        public static bool operator ==(VersionInfo left, VersionInfo right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(VersionInfo left, VersionInfo right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            return Version;
        }
    }

    /// <summary>
    /// The stored form of a <see cref="VersionInfo"/>: the version label and the XML naming its
    /// scripts folder, which a location provider turns back into a location after loading.
    /// </summary>
    public sealed class VersionInfoRaw : IZalriLioSerializable
    {
        public const int SerializableVersion = 1;

        public VersionInfoRaw()
        {
        }

        public VersionInfoRaw(VersionInfo versionInfo)
        {
            Version = versionInfo.Version;
            ScriptFolderLocation = versionInfo.ScriptFolderLocation?.Xml;
        }

        public string Version { get; private set; }

        public string ScriptFolderLocation { get; private set; }

        bool IZalriLioSerializable.Deserialize(int versionId, ISerializeFormatter formatter)
        {
            if (versionId != SerializableVersion)
                return false;
            Version = formatter.ReadString("Version");
            ScriptFolderLocation = formatter.ReadString("ScriptFolderLocation", true);
            return true;
        }

        void IZalriLioSerializable.Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("Version", Version);
            formatter.Write("ScriptFolderLocation", ScriptFolderLocation);
        }

        int IZalriLioSerializable.Version => SerializableVersion;
    }
}
