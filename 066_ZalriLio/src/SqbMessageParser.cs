using System.Text.RegularExpressions;
using ZalriLio.LogRescue.Backup;

/// <summary>
/// Interprets an error message from SQB2MTF and maps it into the .NET exception framework.
/// </summary>
internal class SqbMessageParser
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="filename">Filename of the SQB file to recover</param>
	public SqbMessageParser(string filename)
	{
		m_filename = filename;
	}

	/// <summary>
	/// Parses a given line of a SQB2MTF message and converts it into the 
	/// appropriate exception for throwing.
	/// </summary>
	public void ParseMessage(string line)
	{
		if (!RegexErrorMarker.IsMatch(line) || (line.IndexOf('%') >= 0))
		{
			return;
		}

		Match errorMarker = RegexErrorMarker.Match(line);
		string errorMarkerString = errorMarker.ToString().Trim();
		int errorCode = int.Parse(errorMarkerString.Substring(0, errorMarkerString.Length - 1));
		string message;
		try
		{
			message = Messages.FastRes("SQB2MTF_" + errorCode.ToString());
		}
		catch (System.Resources.MissingManifestResourceException)
		{
			string messageFormat = Messages.FastRes(errorCode < 500 ? "SQB2MTF_WARNING" : "SQB2MTF_ERROR");
			message = string.Format(messageFormat, line.Substring(errorMarker.Index + errorMarker.Length).Trim());
		}

		if (errorCode < 500)
		{
			throw new Sqb2MtfWarningException(errorCode, m_filename, message);
		}
	
		throw new Sqb2MtfErrorException(errorCode, m_filename, message);
	}

	#region Privates

	private static readonly Regex RegexErrorMarker = new Regex(@"\s[\d]+:");

	private readonly string m_filename;
	#endregion
}
