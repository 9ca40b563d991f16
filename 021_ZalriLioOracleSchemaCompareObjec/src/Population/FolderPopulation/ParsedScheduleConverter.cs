/*
 * Builds a scheduler schedule object from a file's create-schedule text. The parsed schema is
 * remapped, while name, start and end dates, repeat interval and comments are copied unchanged.
 * The class holds no state, so each call stands alone.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.DBMS;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal static class ParsedScheduleConverter
    {
        internal static ISchedule ParseAndConvert(IFolderSchemaMapper schemaRemapper, string fileContents, SchemaCompareDatabase database)
        {
            ICreateScheduleStatement parsedSchedule = ScheduleParser.ParseSchedule(fileContents);

            var schedule = new Schedule(schemaRemapper.GetRemappedSchema(parsedSchedule.Schema), parsedSchedule.Name, database)
            {
                StartDate = parsedSchedule.StartDate,
                EndDate = parsedSchedule.EndDate,
                RepeatInterval = parsedSchedule.RepeatInterval,
                Comments = parsedSchedule.Comments
            };
            return schedule;
        }
    }
}
