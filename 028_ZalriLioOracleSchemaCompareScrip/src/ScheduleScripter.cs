/*
 * Generates PL/SQL anonymous blocks that create, alter and drop a DBMS_SCHEDULER schedule from an
 * ISchedule. Create scripts pass each schedule attribute as a named argument through
 * AddScheduleParameter. Alter scripts emit one SET_ATTRIBUTE or SET_ATTRIBUTE_NULL call for each
 * attribute flagged in a ScheduleDifference. Drop scripts call DROP_SCHEDULE. All three resolve
 * the schedule name through GetScheduleFullName, so schema mapping and the skipExcludeSchemaName
 * switch apply to them in the same way.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.Utils;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public static class ScheduleScripter
	{
		/// <summary>
		/// Indent written before every argument line of the create and set-attribute calls.
		/// </summary>
		private const string CFormatNameColumn = "   ";
		private const string CFormatValuesColumnShort = "\t";
		private const string CFormatValuesColumn = "\t\t";

		/// <summary>
		/// Same as the three-argument overload, with no trailing slash line.
		/// </summary>
		public static RegionCollection ScriptObject(ISchedule schedule, IScriptInformation scriptInfo)
	    {
	        return ScriptObject(schedule, scriptInfo, false);
	    }

		public static RegionCollection ScriptObject(ISchedule schedule, IScriptInformation scriptInfo, bool endWithSlash)
	    {
			var regionCollection = new RegionCollection
			                       	{
										new Region(RegionNames.ObjectCreation, GetScheduleBody(schedule, scriptInfo, endWithSlash))	
			                       	};
			return regionCollection;
	    }

		/// <summary>
		/// The schedule name is the first argument and the other attributes follow in a fixed
		/// order, each on its own line. With endSpecificationWithSlash set, a lone slash goes on a
		/// new line after END;.
		/// </summary>
		public static string GetScheduleBody(ISchedule schedule, IScriptInformation scriptInfo, bool endSpecificationWithSlash, bool skipExcludeSchemaName = false)
		{
			var sw = new StringWriter();

			sw.AppendLine("BEGIN DBMS_SCHEDULER.CREATE_SCHEDULE(");
			AddScheduleParameter(GetScheduleFullName(schedule, scriptInfo, skipExcludeSchemaName), "schedule_name", sw);
			AddScheduleParameter(schedule.StartDate, "start_date", sw);
			AddScheduleParameter(schedule.EndDate, "end_date", sw);
			AddScheduleParameter(schedule.RepeatInterval, "repeat_interval", sw);
			AddScheduleParameter(schedule.Comments, "comments", sw);
			sw.AppendLine();
			sw.AppendLine(");");
			sw.Append("END;");

			if (endSpecificationWithSlash)
			{
				sw.AppendLine();
				sw.Append("/");
			}

			return sw.ToString();
		}

		/// <summary>
		/// schedule_name must be the first argument: it gets no preceding line break and a leading
		/// space, where later arguments get a comma. The name part is padded to 20 characters, e.g.
		/// ",comments" (9 characters) gets 11 spaces before "=&gt;". A null or empty value becomes
		/// null. start_date and end_date are written unquoted as given, and every other value is
		/// wrapped in single quotes after StringUtils.EscapeSingleQuotes.
		/// </summary>
		private static void AddScheduleParameter(string value, string paramName, StringWriter sw)
		{
			var isNameFieldOrDate = paramName == "schedule_name";
			if (!isNameFieldOrDate)
				sw.AppendLine();

			sw.Append(
				CFormatNameColumn +
                (isNameFieldOrDate ? " " + paramName : "," + paramName).PadRight(20) +
				(String.IsNullOrEmpty(value) ?
					"=> null"
					: IsDate(paramName) ? 
						"=> " + value
						: "=> '" + StringUtils.EscapeSingleQuotes(value) + "'"));
		}

		private static bool IsDate(string attributeName)
		{
			return attributeName == "start_date" || attributeName == "end_date";
		}

		/// <summary>
		/// Values always come from diff.ObjectInSource. Only attributes whose difference flag is
		/// set get a call, in the order start_date, end_date, repeat_interval, comments.
		/// </summary>
		public static string GetAlterScheduleBody(IScriptInformation scriptInfo, ScheduleDifference diff, bool skipExcludeSchemaName = false)
		{
			var sw = new StringWriter();
			sw.Append("BEGIN");
			if (diff.StartDateDifferent)
				AddSetAttributeStatement(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "start_date", diff.ObjectInSource.StartDate);
			if (diff.EndDateDifferent)
				AddSetAttributeStatement(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "end_date", diff.ObjectInSource.EndDate);
			if (diff.RepeatIntervalDifferent)
				AddSetAttributeStatement(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "repeat_interval", diff.ObjectInSource.RepeatInterval);
			if (diff.CommentsDifferent)
				AddSetAttributeStatement(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "comments", diff.ObjectInSource.Comments);
			sw.Append("END;");
			return sw.ToString();
		}

		/// <summary>
		/// An empty or null value switches the call to SET_ATTRIBUTE_NULL and leaves out the value
		/// argument. Otherwise dates go in unquoted and other values quoted and escaped, as in
		/// AddScheduleParameter.
		/// </summary>
		private static void AddSetAttributeStatement(IScriptInformation scriptInformation, ISchedule schedule, bool skipExcludeSchemaName, StringWriter stringWriter, string attributeName, string attributeValue)
		{
			stringWriter.AppendLine();
			stringWriter.AppendLine("DBMS_SCHEDULER.SET_ATTRIBUTE" + (string.IsNullOrEmpty(attributeValue) ? "_NULL" : String.Empty) + "(");
			stringWriter.AppendLine(CFormatNameColumn + "name\t\t\t=> '" + GetScheduleFullName(schedule, scriptInformation, skipExcludeSchemaName) + "'");
			stringWriter.AppendLine(CFormatNameColumn + ",attribute\t\t=> '" + attributeName + "'");
			if (!String.IsNullOrEmpty(attributeValue))
				stringWriter.Append(CFormatNameColumn + ",value\t\t" + (IsDate(attributeName) ? "=> " + attributeValue : "=> '" + StringUtils.EscapeSingleQuotes(attributeValue) + "'"));
			AddFinishLineToStringWriter(stringWriter);
		}

		private static void AddFinishLineToStringWriter(StringWriter sw)
		{
			sw.AppendLine(");");
			sw.AppendLine();
		}


		/// <summary>
		/// With skipExcludeSchemaName set, the name is always schema-qualified from the separately
		/// mapped schema and name; otherwise GetMappedFQN builds it from both.
		/// </summary>
		private static string GetScheduleFullName(ISchemaObject schedule, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
		{
			return skipExcludeSchemaName ? scriptInfo.GetMappedSchema(schedule.Schema) + "." + scriptInfo.GetMappedName(schedule.Name) : scriptInfo.GetMappedFQN(schedule.Schema, schedule.Name);
		}

		public static string GetDropScheduleBody(ISchedule schedule, IScriptInformation scriptInfo, bool skipExcludeSchemaName = false)
		{
			var scheduleName = GetScheduleFullName(schedule, scriptInfo, skipExcludeSchemaName);
			// Line breaks here are written as literal CRLF pairs rather than through the writer
			// used by the other bodies.
			return "BEGIN\r\n DBMS_SCHEDULER.DROP_SCHEDULE(\r\n  schedule_name        =>'" + scheduleName + "');\r\nEND;";
		}
	}
}
