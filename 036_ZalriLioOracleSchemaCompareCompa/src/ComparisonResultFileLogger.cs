/*
 * Writes a comparison result as an indented text report, either to a log file or to a string.
 * After a version, options and time header, it walks the difference tree by reflection, starting
 * from the comparison itself. Each non-equal difference gets one line, and its true flags, nested
 * differences and collections of differences are expanded beneath it. A shared visited set stops
 * repeats and cycles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Logging;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	internal sealed class ComparisonResultFileLogger : FileLogger
	{
		private static readonly PropertyInfo s_ComparisonStatusMethod = typeof (IDifference).GetProperty("ComparisonStatus", typeof (ComparisonStatus));

		public ComparisonResultFileLogger() :
			base(LogLevel.Information)
		{
			Initialize("Schema Compare for Oracle");
		}
		
		protected override void InitializePaths(out string loggingPath, out string loggingFileName)
		{
			base.InitializePaths(out loggingPath, out loggingFileName);

			// Replaces the base file name with a fixed name in LogFolder.
			loggingFileName = Path.Combine(LogFolder, @"SCO_Comparison.log");

			try
			{
				// Removes the previous run's log so each run starts fresh; a failed delete is
				// swallowed.
				File.Delete(loggingFileName);
			}
			catch (Exception) { }
		}

		public void WriteInfo(DatabaseComparison comparison)
		{
			if (m_CanLogToFile)
				WriteInfoIncHeader(comparison, new IndentTextWriter(m_Stream));
		}

		/// <summary>
		/// Builds the same report in memory, independent of the log file.
		/// </summary>
		public static string WriteInfoToString(DatabaseComparison comparison)
		{
			ZalriLio.Oracle.Utils.StringWriter sb = new ZalriLio.Oracle.Utils.StringWriter();
			WriteInfoIncHeader(comparison, sb);
			return sb.ToString();
		}

		private static void WriteInfoIncHeader(DatabaseComparison comparison, IndentWriter writer)
		{
			writer.AppendLine($"Program version: {Assembly.GetAssembly(typeof (SchemaCompareDatabase)).GetName().Version}");
			writer.AppendLine("Options:         " + string.Join(", ", comparison.Options));
			writer.AppendLine($"Time:            {DateTime.UtcNow:R}");
			WriteInfo(comparison, comparison, writer, new HashSet<IDifference>());
		}

		private static void WriteInfo(DatabaseComparison comparison, IDifference diff, IndentWriter writer, ICollection<IDifference> visited)
		{
			if(diff == null)
			{
				writer.AppendLine("null");
				return;
			}

			// Equal nodes print nothing at all, not even the type.
			if (diff.ComparisonStatus == ComparisonStatus.Equal) 
				return;
			
			writer.Append("type " + diff.GetType().Name);
			IDatabaseObject sourceObj = diff.ObjectInSource as IDatabaseObject;
			IDatabaseObject targetObj = diff.ObjectInTarget as IDatabaseObject;
			if (sourceObj != null || targetObj != null)
			{
				writer.Append(", ");
				writer.Append(sourceObj != null ? sourceObj.FullyQualifiedName : "null");
				writer.Append(" <-> ");
				writer.Append(targetObj != null ? targetObj.FullyQualifiedName : "null");
			}

			// A node reached again prints "***" after its names and stops, which ends cycles.
			if(visited.Contains(diff))
			{
				writer.AppendLine("***");
				return;
			}

			ComparisonStatus status = (ComparisonStatus)s_ComparisonStatusMethod.GetValue(diff, null);
            
			writer.AppendLine($": {status}");
			visited.Add(diff);

			// Other statuses get their properties expanded; one-sided nodes stay a single line.
			if(status == ComparisonStatus.Equal || status == ComparisonStatus.OnlyInSource || status == ComparisonStatus.OnlyInTarget)
				return;
			
			writer.Indent++;
			foreach (var info in diff.GetType().GetProperties().Where(i => i.CanRead))
			{
				ProcessPropertiesForWriteInfo(comparison, diff, writer, visited, info);
			}
			comparison.CheckCancel();
			writer.Indent--;
		}
		private static void ProcessPropertiesForWriteInfo(DatabaseComparison comparison, IDifference diff, IndentWriter writer, ICollection<IDifference> visited, PropertyInfo info)
		{
			Type propType = info.PropertyType;
			try
			{
				// False flags are left out, so only true ones appear.
				if (propType == typeof(bool))
				{
					if((bool)info.GetValue(diff, null))
					{
						writer.AppendLine($"{info.Name}: {info.GetValue(diff, null)}");
					}
				}
				else if (propType.GetInterface(typeof(IDifference).FullName) != null) //difference
				{
					IDifference sub = (IDifference)info.GetValue(diff, null);
					// Skipping DatabaseComparison values keeps each node's Comparison property
					// from re-printing the root; a null child still prints "null".
					if (!(sub is DatabaseComparison) && (sub == null || sub.ComparisonStatus != ComparisonStatus.Equal))
					{
						writer.Append(info.Name + ", ");
						WriteInfo(comparison, sub, writer, visited);
					}
				}
				else if (propType.IsGenericType && typeof(ICollection<>).MakeGenericType(propType.GetGenericArguments()[0]).IsAssignableFrom(propType)) //collection
				{
					Type collType = propType.GetGenericArguments()[0];
					if (collType.GetInterface(typeof(IDifference).FullName) == null)
						return;
					ProcessCollectionPropertiesForWriteInfo(comparison, diff, writer, visited, info, propType, collType);
				}
			}
			catch(Exception e)
			{
				writer.AppendLine(info.Name + ": " + e.GetType().FullName + " thrown: " + e.StackTrace);
			}
		}

		private static void ProcessCollectionPropertiesForWriteInfo(DatabaseComparison c, IDifference diff, IndentWriter writer, ICollection<IDifference> visited, PropertyInfo info, Type propType, Type collectionType)
		{
			// If the type has no int Count, the total prints as 0.
			PropertyInfo countProp = propType.GetProperty("Count", typeof(int));
			var value = (System.Collections.IEnumerable)info.GetValue(diff, null);
			var enumerable = value as object[] ?? value.Cast<object>().ToArray();
			int numDifferences = enumerable.Cast<IDifference>().Count(x => x.ComparisonStatus != ComparisonStatus.Equal);
			// Example: 10 items with 3 not Equal prints "number of differences 3 , total number of
			// objects 10"; the Equal items then write nothing.
			writer.AppendLine($"{info.Name} , type  {collectionType.Name} , number of differences {numDifferences} , total number of objects {countProp?.GetValue(value, null) ?? 0}");
			++writer.Indent;
			foreach (var v in enumerable)
			{
				WriteInfo(c, (IDifference)v, writer, visited);
			}
			--writer.Indent;
		}
    }
}
