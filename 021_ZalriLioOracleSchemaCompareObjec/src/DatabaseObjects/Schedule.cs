/*
 * Schedule object holding its repeat interval, start date, end date and comments as strings, all
 * set internally after construction.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class Schedule : SchemaObject, ISchedule
	{
		public Schedule(string schema, string name, ILiveDatabase database)
			: base(schema, name, database)
		{

		}

		public string RepeatInterval { get; internal set; }

		public string StartDate { get; internal set; }

		public string EndDate { get; internal set; }

		public string Comments { get; internal set; }
	}
}
