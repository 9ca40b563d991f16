using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Engine.InvalidObjects
{
    /// <summary>
    /// One invalid object found by the engine's database check: the object, the server's message
    /// and, where the server gave one, the line of its script the error is on. Written from its
    /// callers (the invalid-objects list, script pane and DROP script); it belongs with the
    /// engine (083).
    /// </summary>
    public interface IObjectError
    {
        IAlterCandidate Object { get; }

        string Message { get; }

        int? ErrorLineNumber { get; }
    }
}
