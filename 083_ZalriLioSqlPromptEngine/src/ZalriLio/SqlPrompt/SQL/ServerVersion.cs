/*
 * Mutable major, minor and build-number triple for a server version. The two-argument constructor
 * sets the build number to 0, and all three parts can be changed later through the setters.
 */
using System.Globalization;

namespace ZalriLio.SqlPrompt.SQL
{
    public class ServerVersion 
    {
        int _buildNumber;
		int _major;
		int _minor;
		
		public ServerVersion(int major, int minor)
			: this(major, minor, 0)
		{
		}

		public ServerVersion(int major, int minor, int buildNumber)
		{
			_major = major;
			_minor = minor;
			_buildNumber = buildNumber;
		}

		public int BuildNumber
		{
			get { return _buildNumber; }
			set { _buildNumber = value; }
		}

		public int Major
		{
			get { return _major; }
			set { _major = value; }
		}

		public int Minor
		{
			get { return _minor; }
			set { _minor = value; }
		}

		public override string ToString()
		{
			// The build number is omitted, so version 9.0 build 1399 prints as "9.0"; invariant
			// culture keeps the digits the same under every locale.
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Major, Minor);
		}
    }
}
