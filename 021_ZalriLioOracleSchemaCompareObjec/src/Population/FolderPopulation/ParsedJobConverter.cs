/*
 * Turns the text of one job definition file into a Job object for a SchemaCompareDatabase. The
 * text is parsed by the job parser, the parsed schema is remapped through the folder schema
 * mapper, and three text fields are turned into enums. Every other parsed value is copied onto the
 * new Job unchanged.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal static class ParsedJobConverter
	{
		public static IJob ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, SchemaCompareDatabase database)
		{
			Parser.Interfaces.ICreateJobStatement input = Parser.DBMS.JobParser.ParseJob(fileContents);
			string schema = schemaRemapper.GetRemappedSchema(input.Schema);
			JobLoggingLevel loggingLevel;
			// Enum.TryParse matches names ignoring case and returns false on an unknown or null
			// name, leaving the default enum value. The return value is ignored, so for example a
			// LoggingLevel of "bogus" gives the enum's zero value instead of an error.
			Enum.TryParse<JobLoggingLevel>(input.LoggingLevel, true, out loggingLevel);
			JobRaiseEvents raiseEvents;
			Enum.TryParse<JobRaiseEvents>(input.RaiseEvents, true, out raiseEvents);
			JobType jobType;
			Enum.TryParse<JobType>(input.JobType, true, out jobType);
			// The Job is created under the remapped schema, while its name comes straight from the
			// parsed statement.
			return new Job(schema, input.Name, database)
			{
				ProgramOwner = input.ProgramOwner,
				ProgramName = input.ProgramName,
				JobAction = input.JobAction,
				JobType = jobType,
				ScheduleOwner = input.ScheduleOwner,
				ScheduleName = input.ScheduleName,
				RepeatInterval = input.RepeatInterval,
				EventCondition = input.EventCondition,
				StartDate = input.StartDate,
				EndDate = input.EndDate,
				JobClass = input.JobClass,
				ScheduleLimit = input.ScheduleLimit,
				Comments = input.Comments,
				AutoDrop = input.AutoDrop,
				Enabled = input.Enabled,
				JobPriority = input.JobPriority,
				JobWeight = input.JobWeight,
				MaxRunDuration = input.MaxRunDuration,
				MaxRuns = input.MaxRuns,
				MaxFailures = input.MaxFailures,
				LoggingLevel = loggingLevel,
				Restartable = input.Restartable,
				StopOnWindowClose = input.StopOnWindowClose,
				RaiseEvents = raiseEvents,
				InstanceId = input.InstanceId,
				CredentialOwner = input.CredentialOwner,
				CredentialName = input.CredentialName,
				DestinationOwner = input.DestinationOwner,
				Destination = input.Destination,
				AllowRunsInRestrictedMode = input.AllowRunsInRestrictedMode
			};
		}
	}
}
