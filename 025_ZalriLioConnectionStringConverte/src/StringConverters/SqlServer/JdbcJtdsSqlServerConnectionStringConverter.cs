/*
 * Converts between jTDS JDBC URLs for SQL Server and a connection object. Parsing runs the grammar
 * and passes server, port, database and the raw property pairs to a property matcher. Formatting
 * takes name/value pairs from a property visitor, brackets any value containing ';', and reports
 * values containing brackets as errors instead of writing them.
 */
using System;
using System.Linq;
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using static Superpower.Parsers.Character;
using static Superpower.Parsers.Span;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer
{
	public sealed class JdbcJtdsSqlServerConnectionStringConverter :
		ConnectionStringConverter<Connection.SqlServer.JdbcJtdsSqlServer>
	{
		private readonly PropertyMatcher<Connection.SqlServer.JdbcJtdsSqlServer> _propertyMatcher =
			JdbcJtdsSqlServerPropertyConverter.Matcher();

		private readonly PropertyVisitor<Connection.SqlServer.JdbcJtdsSqlServer> _propertyVisitor =
			JdbcJtdsSqlServerPropertyConverter.Visitor();

		public override ConversionResult<Connection.SqlServer.JdbcJtdsSqlServer> FromConnectionString(
			string connectionString)
		{
			var result = JdbcJtdsSqlServerGrammar.Url.TryParse(connectionString);
			if (!result.HasValue)
			{
				return result.ToConversionErrors().ToParseResult<Connection.SqlServer.JdbcJtdsSqlServer>();
			}

			return _propertyMatcher.Process(new Connection.SqlServer.JdbcJtdsSqlServer
			{
				Server = result.Value.Server,
				Port = result.Value.Port,
				Database = result.Value.Database
			}, result.Value.Properties);
		}

		public override ConversionResult<string> ToConnectionString(Connection.SqlServer.JdbcJtdsSqlServer connection)
		{
			var propertyChecks = _propertyVisitor.Process(connection).ToArray();
			// The grammar cannot read a '[' or ']' inside a value, so such pairs are left out of
			// the URL and returned as errors.
			var errors = propertyChecks.Where(x => x.Item2.Contains('[') || x.Item2.Contains(']'))
				.Select(x => new ConversionError(
					ConversionErrorType.UnsupportedPropertyValue, x.Item1, x.Item2,
					"Property value could not be fully escaped")).ToArray();
			var properties = propertyChecks.Where(x => !x.Item2.Contains('[') && !x.Item2.Contains(']'))
				.Select(x => $"{x.Item1}={Escape(x.Item2)}")
				.ToArray();

			var server = connection.Server ?? string.Empty;
			var port = connection.Port == null ? string.Empty : $":{connection.Port}";
			var database = connection.Database == null ? string.Empty : "/" + connection.Database;
			var propertiesString = properties.Any() ? ";" + string.Join(";", properties) : string.Empty;
			return new ConversionResult<string>(
				$"jdbc:jtds:sqlserver://{server}{port}{database}{propertiesString}", errors);
		}

		private static string Escape(string value)
		{
			// Brackets are added only when needed, so "abc" stays as it is and "a;b" becomes
			// "[a;b]".
			return !value.Contains(';') ? value : $"[{value}]";
		}
	}

	internal static class JdbcJtdsSqlServerGrammar
	{
		/// <summary>
		/// The prefix is matched case-insensitively, and server, port and database are each
		/// optional. Try lets a property that fails partway back out, which ends the property list.
		/// </summary>
		public static TextParser<Tokens> Url =>
			from _1 in Span.EqualToIgnoreCase("jdbc:jtds:sqlserver://")
			from server in Server.Named("server").OptionalOrNull()
			from port in Character.EqualTo(':').IgnoreThen(Port.Named("port")).OptionalOrNull()
			from database in Character.EqualTo('/').IgnoreThen(Database.Named("database")).OptionalOrNull()
			from properties in Property.Named("property").Try().Many()
			select new Tokens(server, port, database, properties);

		/// <summary>
		/// The server ends at the first ':', '/' or ';'.
		/// </summary>
		private static TextParser<string> Server => Character.ExceptIn(':', '/', ';').AtLeastOnce().Select(x => new string(x));

		private static TextParser<int> Port => Character.Digit.AtLeastOnce().Select(x => int.Parse(new string(x)));

		/// <summary>
		/// The database runs to the next ';', so it may itself contain ':' or '/'.
		/// </summary>
		private static TextParser<string> Database => Character.Except(';').AtLeastOnce().Select(x => new string(x));

		/// <summary>
		/// Both '=' and the value are optional, so ";ssl" yields ("ssl", "").
		/// </summary>
		private static TextParser<(string name, string value)> Property =>
			from _1 in Character.EqualTo(';')
			from name in PropertyName
			from _2 in Character.EqualTo('=').Optional()
			from value in PropertyValue.OptionalOrDefault(string.Empty)
			select (name, value);

		private static TextParser<string> PropertyName => Character.ExceptIn(';', '=').AtLeastOnce().Select(x => new string(x));

		/// <summary>
		/// Bracketed and plain chunks are joined without their brackets, so "[a;b]c" reads as
		/// "a;bc".
		/// </summary>
		private static TextParser<string> PropertyValue => EscapedChars.Or(UnescapedChars).AtLeastOnce().Select(x => string.Concat(x));

		private static TextParser<string> UnescapedChars => Character.ExceptIn(';', '[').AtLeastOnce().Select(x => new string(x));

		/// <summary>
		/// A '[' with no closing ']' fails here.
		/// </summary>
		private static TextParser<string> EscapedChars =>
			from _1 in Character.EqualTo('[')
			from chars in Character.Except(']').Many()
			from _2 in Character.EqualTo(']')
			select new string(chars);

		/// <summary>
		/// Port is null when the URL has no ":digits" part.
		/// </summary>
		public sealed record Tokens(string Server, int? Port, string Database, (string name, string value)[] Properties);
	}
}
