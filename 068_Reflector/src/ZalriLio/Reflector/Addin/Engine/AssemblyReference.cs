/*
 * Describes an assembly by location, simple name, version and an optional strong name; having a
 * strong name marks it as in the GAC. Equality and hashing use only the normalized location,
 * compared case-insensitively. EqualsIgnoringLocation compares name and version instead.
 * ParseDisplayName splits a display string into name, version and key token.
 */
using System;
using System.IO;
using App.Resources;

namespace ZalriLio.Reflector.Addin.Engine
{
    public class AssemblyReference
    {
        private readonly string location;
        private readonly string name;
        private readonly string version;
        private readonly string strongName;

        public AssemblyReference(string location, string name, string version)
        {
            this.name = name;
            this.version = version;
            // Forward slashes become backslashes before Path.GetFullPath, so relative and
            // mixed-separator spellings of the same file compare equal. A null location throws
            // here.
            this.location = Path.GetFullPath(location.Replace('/', '\\'));
        }

        public AssemblyReference(string location, string assemblyName, string name, string version)
            : this(location, name, version)
        {
            strongName = assemblyName;
        }

        public string Version
        {
            get { return version; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Location
        {
            get { return location; }
        }

        /// <summary>
        /// True only when the four-argument constructor received a non-null assemblyName.
        /// </summary>
        public bool IsInGac
        {
            get { return strongName != null; }
        }

        public string StrongName
        {
            get { return strongName; }
        }

        public bool EqualsIgnoringLocation(AssemblyReference other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Name and version compare under the invariant culture, ignoring case; location plays
            // no part.
            if (string.Equals(other.name, name, StringComparison.InvariantCultureIgnoreCase))
                return string.Equals(other.version, version, StringComparison.InvariantCultureIgnoreCase);
            return false;
        }

        public bool Equals(AssemblyReference other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(other.location, location, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires an exact type match, so a subclass instance never equals an
            // AssemblyReference.
            if (obj.GetType() != typeof(AssemblyReference))
                return false;
            return Equals((AssemblyReference)obj);
        }

        public override int GetHashCode()
        {
            if (location.ToLowerInvariant() == null)
                return 0;
            // Lower-casing with the invariant culture keeps the hash consistent with the
            // case-insensitive Equals.
            return location.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return string.Format((string)StringTable2.ReadFragment78078Len20(), name, location);
        }

        /// <summary>
        /// Returns false when there is no comma or no key-token marker. The version marker is
        /// optional; its value runs to the next comma or to the end. The version may already be set
        /// when false is returned for a missing key token. The name is everything before the first
        /// comma, and the key token is everything after its marker.
        /// </summary>
        internal static bool ParseDisplayName(string displayName, out string assemblyName, out string version, out string keyToken)
        {
            assemblyName = null;
            keyToken = null;
            version = null;
            int num1 = displayName.IndexOf(',');
            if (num1 < 0)
                return false;
            int num2 = displayName.IndexOf((string)StringTable2.ReadFragment23606Len16());
            int length;
            int num3;
            if (num2 >= 0)
            {
                length = displayName.IndexOf(',', num2);
                num3 = num2 + ((string)StringTable2.ReadFragment23606Len16()).Length;
                version = displayName.Substring(num3, (length >= 0 ? length : displayName.Length) - num3);
            }
            int num4 = displayName.IndexOf((string)StringTable2.ReadFragment23674Len30());
            if (num4 < 0)
                return false;
            assemblyName = displayName.Substring(0, num1);
            keyToken = displayName.Substring(num4 + ((string)StringTable2.ReadFragment23674Len30()).Length);
            return true;
        }
    }
}
