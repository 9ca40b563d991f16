namespace ZalriLio.Update
{
    /// <summary>
    /// Represents a version 
    /// </summary>
    public struct Version
    {
        int major;
        int minor;
        int build;
        int revision;

        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        /// <value>The major version.</value>
        public int Major
        {
            get { return major; }
            set { major = value; }
        }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        /// <value>The minor version.</value>
        public int Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        /// <summary>
        /// Gets or sets the build version.
        /// </summary>
        /// <value>The build version.</value>
        public int Build
        {
            get { return build; }
            set { build = value; }
        }

        /// <summary>
        /// Gets or sets the revision version.
        /// </summary>
        /// <value>The revision version.</value>
        public int Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        /// <summary>
        /// The constructor is internal, so callers outside this library get instances from the
        /// library or from the default struct value, which is 0.0.0.0.
        /// </summary>
        internal Version(int major, int minor, int build, int revision)
        {
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }

        /// <summary>
        /// Implements the operator &gt;.
        /// </summary>
        /// <param name="version1">The version1.</param>
        /// <param name="version2">The version2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator >(Version version1, Version version2)
        {
            if (version1.Major > version2.Major)
                return true;
            else if (version1.Major == version2.Major && version1.Minor > version2.Minor)
                return true;
            else if (version1.Major == version2.Major && version1.Minor == version2.Minor && version1.Build > version2.Build)
                return true;
            else if (version1.Major == version2.Major && version1.Minor == version2.Minor && version1.Build == version2.Build && version1.Revision > version2.Revision)
                return true;

            else
                return false; 
        }

        /// <summary>
        /// Implements the operator &lt;.
        /// </summary>
        /// <param name="version1">The version1.</param>
        /// <param name="version2">The version2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator <(Version version1, Version version2)
        {
            if (version1.Major < version2.Major)
                return true;
            else if (version1.Major == version2.Major && version1.Minor < version2.Minor)
                return true;
            else if (version1.Major == version2.Major && version1.Minor == version2.Minor && version1.Build < version2.Build)
                return true;
            else if (version1.Major == version2.Major && version1.Minor == version2.Minor && version1.Build == version2.Build && version1.Revision < version2.Revision)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Implements the operator &lt;=.
        /// </summary>
        /// <param name="version1">The version1.</param>
        /// <param name="version2">The version2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator <=(Version version1, Version version2)
        {
            // <= and >= are built from the strict operators plus Equals, so all four stay
            // consistent with the same field order.
            return version1 < version2 || version1.Equals( version2 );
        }

        /// <summary>
        /// Implements the operator &gt;=.
        /// </summary>
        /// <param name="version1">The version1.</param>
        /// <param name="version2">The version2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator >=(Version version1, Version version2)
        {
            return version1 > version2 || version1.Equals( version2 );
        }

        /// <summary>
        /// This overload compares all four fields by value and does not override object.Equals.
        /// Code that goes through object equality uses the default struct comparison instead.
        /// </summary>
        internal bool Equals(Version other)
        {
            return Major == other.Major && Minor == other.Minor && Build == other.Build && Revision == other.Revision;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", major, minor, build, revision);
        }
    }
}
