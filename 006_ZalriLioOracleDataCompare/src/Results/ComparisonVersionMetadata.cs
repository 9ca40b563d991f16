/*
 * Carries the format version recorded with serialized results. Two instances are equal when their
 * versions match, and the version itself is the hash code, so equal instances hash alike.
 */
namespace ZalriLio.Oracle.DataCompare.Results
{
    internal sealed class ComparisonVersionMetadata
    {
        public int Version { get; set; }

        private bool Equals(ComparisonVersionMetadata other)
        {
            return Version == other.Version;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return obj is ComparisonVersionMetadata && Equals((ComparisonVersionMetadata) obj);
        }

        public override int GetHashCode()
        {
            return Version;
        }
    }
}
