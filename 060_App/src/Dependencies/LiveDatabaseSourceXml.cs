/*
 * Saves and restores a LiveDatabaseSource's connection settings as a ConnectionProperties XML
 * element with ten children. The writer emits the children in a fixed order, and the reader takes
 * them in that same order, because each ReadElementString call expects the next element to have
 * the given name. Only the server, database, user name and the two Yes/No flags flow back into the
 * source. The other elements are written with constant values and skipped when read.
 */
using System;
using System.Globalization;
using System.Xml;
using ZalriLio.DalbeBex.Engine;

namespace Dependencies;

internal static class LiveDatabaseSourceXml
{
	private const string ConnectionPropertiesElement = "ConnectionProperties";

	private const string ServerElement = "Server";

	private const string DatabaseElement = "Database";

	private const string UsernameElement = "Username";

	private const string PersistPasswordElement = "PersistPassword";

	private const string UseIntegratedSecurityElement = "UseIntegratedSecurity";

	private const string SqlServerVersionElement = "SqlServerVersion";

	private const string CultureLcidElement = "CultureLCID";

	private const string CaseSensitiveElement = "CaseSensitive";

	private const string HashCodeElement = "HashCode";

	private const string HasCalculatedHashCodeElement = "HasCalculatedHashCode";

	private const string YesValue = "Yes";

	private const string NoValue = "No";

	internal static void WriteConnectionProperties(LiveDatabaseSource source, XmlWriter writer)
	{
		writer.WriteStartElement("ConnectionProperties");
		writer.WriteElementString("Server", source.ServerName);
		writer.WriteElementString("Database", source.DatabaseName);
		writer.WriteElementString("Username", source.UserName);
		// Only whether the password should be kept is written, never the password itself.
		writer.WriteElementString("PersistPassword", source.SavePassword ? "Yes" : "No");
		writer.WriteElementString("UseIntegratedSecurity", source.IntegratedSecurity ? "Yes" : "No");
		writer.WriteElementString("SqlServerVersion", "Unknown");
		CultureInfo cultureInfo = new CultureInfo("en-US");
		// The LCID comes from a fixed en-US culture, not from the source.
		writer.WriteElementString("CultureLCID", cultureInfo.LCID.ToString());
		writer.WriteElementString("CaseSensitive", "Unknown");
		writer.WriteElementString("HashCode", "0");
		writer.WriteElementString("HasCalculatedHashCode", "False");
		writer.WriteEndElement();
	}

	internal static LiveDatabaseSource ReadConnectionProperties(XmlReader reader)
	{
		LiveDatabaseSource liveDatabaseSource = new LiveDatabaseSource();
		reader.ReadStartElement("ConnectionProperties");
		liveDatabaseSource.ServerName = reader.ReadElementString("Server");
		liveDatabaseSource.DatabaseName = reader.ReadElementString("Database");
		liveDatabaseSource.UserName = reader.ReadElementString("Username");
		string text = reader.ReadElementString("PersistPassword");
		// The match is ordinal and ignores case, so "yes" or "YES" set the flag; an empty element,
		// "No" or any other text leave it false.
		if (!string.IsNullOrEmpty(text) && string.Equals(text, "Yes", StringComparison.OrdinalIgnoreCase))
		{
			liveDatabaseSource.SavePassword = true;
		}
		else
		{
			liveDatabaseSource.SavePassword = false;
		}
		text = reader.ReadElementString("UseIntegratedSecurity");
		// Yes in any letter case selects Windows authentication; every other value, including an
		// empty element, falls back to SQL authentication.
		if (text != null && text.ToLower(CultureInfo.CurrentUICulture) == "Yes".ToLower(CultureInfo.CurrentUICulture))
		{
			liveDatabaseSource.AuthenticationType = AuthenticationType.Windows;
		}
		else
		{
			liveDatabaseSource.AuthenticationType = AuthenticationType.Sql;
		}
		// These five reads only move the reader past the elements, and their values are discarded,
		// so the returned source carries no version, culture, case or hash data.
		reader.ReadElementString("SqlServerVersion");
		reader.ReadElementString("CultureLCID");
		reader.ReadElementString("CaseSensitive");
		reader.ReadElementString("HashCode");
		reader.ReadElementString("HasCalculatedHashCode");
		reader.ReadEndElement();
		return liveDatabaseSource;
	}
}
