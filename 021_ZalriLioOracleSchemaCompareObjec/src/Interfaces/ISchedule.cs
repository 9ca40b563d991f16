/*
 * Read-only schedule with a repeat interval, start and end dates held as strings, and comments,
 * each tagged ComparisonType.Parent.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface ISchedule : ISchemaObject
    {
        [Comparison(ComparisonType.Parent)] string RepeatInterval { get; }
        [Comparison(ComparisonType.Parent)] string StartDate { get; }
        [Comparison(ComparisonType.Parent)] string EndDate { get; }
        [Comparison(ComparisonType.Parent)] string Comments { get; }
    }

}
