using System;
using System.Globalization;

namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// A revision in source control: a number (a Subversion revision) or a text (a commit id).
    /// Two revisions are equal when their texts are.
    /// </summary>
    public sealed class SourceControlRevision : IEquatable<SourceControlRevision>
    {
        private readonly string m_Revision;

        public SourceControlRevision(string revision)
        {
            m_Revision = revision ?? throw new ArgumentNullException(nameof(revision));
        }

        public SourceControlRevision(long revision)
            : this(revision.ToString(CultureInfo.InvariantCulture))
        {
        }

        /// <summary>Null stays null (no revision chosen: the latest).</summary>
        public static SourceControlRevision FromNullableLong(long? revision)
        {
            return revision.HasValue ? new SourceControlRevision(revision.Value) : null;
        }

        /// <summary>The revision as a number; a revision that is not a number throws FormatException.</summary>
        public long AsLong()
        {
            return long.Parse(m_Revision, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public bool Equals(SourceControlRevision other) => other != null && m_Revision == other.m_Revision;

        public override bool Equals(object obj) => Equals(obj as SourceControlRevision);

        public override int GetHashCode() => m_Revision.GetHashCode();

        public override string ToString() => m_Revision;
    }
}
