namespace ZalriLio.SqlPrompt.Options.ConnectionColoring
{
    /// <summary>
    /// An environment that tab coloring gives to servers and databases: its name and its colour as
    /// an HTML colour string (e.g. "#FF0000").
    /// </summary>
    public interface IServerCategory
    {
        string Name { get; }

        string Color { get; }
    }

    public sealed class ServerCategory : IServerCategory
    {
        public ServerCategory(string name, string color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; }

        public string Color { get; }
    }
}
