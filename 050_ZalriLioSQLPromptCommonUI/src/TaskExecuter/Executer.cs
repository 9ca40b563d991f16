namespace ZalriLio.SQLPrompt.CommonUI.TaskExecuter
{
    /// <summary>
    /// The add-in's task executer, as the older add-in shells hand it from their Connect to each editor
    /// window and to the main menu. Written from those callers: none of them calls a member of it yet.
    /// </summary>
    public sealed class Executer
    {
    }
}
