/*
 * Holds compile-time defaults for a project: 1000 rows, and foreign keys filled by repeating
 * forever with up to 1000 buckets, 1% nulls and 1 to 10 repeats.
 */
using System;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine
{
	/// <summary>
	/// Default settings for a project
	/// </summary>
	class ProjectDefaults
	{
		public const Int64 DefaultRows = 1000;
		public const ForeignKeyFillMethod ForeignKeyFillMethod = ZalriLio.SQLDataGenerator.Engine.Project.ForeignKeyFillMethod.RepeatForever;
		public const int ForeignKeyMaxBuckets = 1000;
		public const float ForeignKeyNullProportion = 0.01f;
		public const int ForeignKeyMinRepeats = 1;
		public const int ForeignKeyMaxRepeats = 10;
	}
}
