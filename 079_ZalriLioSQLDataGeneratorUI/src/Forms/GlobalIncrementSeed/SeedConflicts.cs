namespace ZalriLio.SQLDataGenerator.UI.Forms.GlobalIncrementSeed
{
    /// <summary>
    /// The seed dialogs' help: F1 on them opens the help file at their topic.
    /// </summary>
    internal static class SeedConflicts
    {
        internal static void DisplayHelp(int topicId)
        {
            Controller.ShowHelpContents(topicId);
        }
    }
}
