/*
 * Builds a LogGroup for a given parent table from one parsed supplemental log group clause,
 * including its type, name and optional column list.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class ParsedLogGroupConverter
	{
		private readonly ISupplementalLogGroup m_Statement;

		public ParsedLogGroupConverter(ISupplementalLogGroup statement)
		{
			m_Statement = statement;
		}

		public ILogGroup Convert(ITable parent)
		{
			// Enum.Parse is case-sensitive here and throws on a type text that matches no
			// LogGroupType name.
			LogGroupType logGroupType = (LogGroupType)Enum.Parse(typeof(LogGroupType), m_Statement.Type);
			string name = m_Statement.Name;
			// An unnamed group gets a fresh GUID string as its name, so two unnamed groups on one
			// table never get the same name.
			if (name == null)
			{
				name = Guid.NewGuid().ToString();
			}
			LogGroup logGroup = new LogGroup(parent, name)
			{
				Always = m_Statement.Always,
				LogGroupType = logGroupType,
				SystemName = string.IsNullOrEmpty(m_Statement.Name)
			};
			if (m_Statement.Columns != null)
			{
				// The parsed column tuples are copied into a new list owned by the log group.
				logGroup.UserLogGroupColumns = new List<Tuple<string, bool>>(m_Statement.Columns);
			}
			return logGroup;
		}
	}
}
