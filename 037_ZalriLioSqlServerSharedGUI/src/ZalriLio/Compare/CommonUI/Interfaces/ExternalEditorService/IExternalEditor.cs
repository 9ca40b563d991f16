namespace ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService
{
    /// <summary>A program that SQL scripts can be opened in.</summary>
    public interface IExternalEditor
    {
        bool Available { get; }

        bool UserDefined { get; }

        bool SupportsPassword { get; }

        string Name { get; }

        string Path { get; }

        string Arguments { get; }
    }
}
