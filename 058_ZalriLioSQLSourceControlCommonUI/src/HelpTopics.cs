/*
 * Numeric help topic ids by name; the fields are static but not readonly, so any code can reassign
 * them.
 */
namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal static class HelpTopics
    {
        public static int WorkingWithConfigFiles = 12590;
        public static int LinkingToAWorkingFolder = 12660;
        public static int EditingNumberOfRevisionsInTheHistoryDialog = 12690;
        public static int TfsVersionConpatability = 12780;
        public static int LinkingToAnEvaluationRepository = 12570;
    }
}
