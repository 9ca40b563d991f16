/*
 * Reasons a table's generation stops, from meeting its population target to errors generating or
 * reading mapped data.
 */
namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    public enum TerminationEvent
    {
        SatisfiedPopulationDetails,
        MappedDataEmpty,
        NoMoreValidForeignKeys,
        GeneratorHasNoMoreValues,
        ErrorGenerating,
        ErrorReadingMappedData
    }
}
