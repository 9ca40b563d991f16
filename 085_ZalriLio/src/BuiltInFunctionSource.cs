/*
 * Loads the built-in function definitions for a server type from XML strings and deserializes them
 * with XmlSerializer into candidate objects. Both public methods are iterators, so nothing is
 * selected or parsed until enumeration starts. Each new enumeration parses the XML again, and an
 * unsupported server type throws only on the first MoveNext. Scalar lookups for SqlServer2008 also
 * yield the SqlServer2005 scalar set; table-valued lookups are never chained.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.BuiltInFunctions;

internal class BuiltInFunctionSource
{
	public static IEnumerable<IScalarFunctionCandidate> GetScalarFunctions(ServerType param)
	{
		string xmlAsString = GetScalarFunctionsResource(param);
		var list = Deserialize<List<BuiltInScalarFunctionCandidate>>(xmlAsString);
		foreach (var buildInFunctionCandidate in list)
		{
			yield return buildInFunctionCandidate;
		}
		// The 2008 scalar list comes first, then the whole 2005 list from a recursive call. The
		// recursion goes one level only, because the 2005 case does not chain further.
		if (param == ServerType.SqlServer2008)
		{
			foreach (var buildInFunctionCandidate in BuiltInFunctionSource.GetScalarFunctions(ServerType.SqlServer2005))
			{
				yield return buildInFunctionCandidate;
			}
		}
	}

	public static IEnumerable<ITableValuedFunctionCandidate> GetTableValuedFunctions(ServerType param)
	{
		string xmlAsString = GetTableValuedFunctionsResource(param);
		var list = Deserialize<List<BuiltInTableValuedFunctionCandidate>>(xmlAsString);
		foreach (var buildInFunctionCandidate in list)
		{
			yield return buildInFunctionCandidate;
		}
	}

	/// <summary>
	/// A new serializer is built on each call, and the reader is disposed before the cast.
	/// Malformed XML, or XML that does not match T, surfaces as the serializer's
	/// InvalidOperationException.
	/// </summary>
	static T Deserialize<T>(string xmlAsString)
	{
		var serializer = new XmlSerializer(typeof(T));

		object deserializedItem;

		using (TextReader reader = new StringReader(xmlAsString))
		{
			deserializedItem = serializer.Deserialize(reader);
		}
		return (T) deserializedItem;
	}

	static string GetScalarFunctionsResource(ServerType param)
	{
		switch (param)
		{
			case ServerType.SqlServer2000:
				return BuiltInFunctionDefinitions.Sql2000_Scalar;
			case ServerType.SqlServer2005:
				return BuiltInFunctionDefinitions.Sql2005_Scalar;
			case ServerType.SqlServer2008:
				return BuiltInFunctionDefinitions.Sql2008_Scalar;
			// Unknown uses the 2005 scalar definitions only, because the chaining above checks for
			// SqlServer2008 alone.
			case ServerType.Unknown:
				return BuiltInFunctionDefinitions.Sql2005_Scalar;
			default:
				throw new ArgumentOutOfRangeException("param");
		}
	}

	static string GetTableValuedFunctionsResource(ServerType param)
	{
		switch (param)
		{
			case ServerType.SqlServer2000:
				return BuiltInFunctionDefinitions.Sql2000_TableValued;
			case ServerType.Unknown:
			case ServerType.SqlServer2005:
			case ServerType.SqlServer2008:
				return BuiltInFunctionDefinitions.Sql2005_TableValued;
			default:
				throw new ArgumentOutOfRangeException("param");
		}
	}
}
