/*
 * Wraps a volume path as a value type. Equality and hashing use the path with ordinal,
 * case-sensitive string comparison, unlike the install path classes, which ignore case.
 */
using System;

namespace ZalriLio.Installer.Model
{
    public struct Volume : IEquatable<Volume>
    {
        public readonly string Path;

        public Volume(string path)
        {
            Path = path;
        }

        public override String ToString()
        {
            return Path;
        }

        public bool Equals(Volume other)
        {
            return Path.Equals(other.Path);
        }

        public override bool Equals(object other)
        {
            return other is Volume && Equals((Volume)other);
        }

        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }
    }
}
