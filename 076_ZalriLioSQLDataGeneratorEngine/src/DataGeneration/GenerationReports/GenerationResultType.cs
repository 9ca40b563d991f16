/*
 * Kinds of generation result: error or success for a table or a script, or a failed run.
 */
namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    public enum GenerationResultType
    {
        TableGenerationErrorResult,
        TableGenerationSuccessfulResult,
        ScriptGenerationErrorResult,
        ScriptGenerationSuccessfulResult,
        GenerationFailed
    }
}
