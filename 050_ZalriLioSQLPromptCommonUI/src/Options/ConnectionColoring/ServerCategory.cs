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
        /// <summary>
        /// The category of a server or database that no environment is set for. It is in no
        /// category list, so a lookup that finds nothing gives it.
        /// </summary>
        public static readonly ServerCategory Default = new ServerCategory("Default", "#808080");

        public ServerCategory(string name, string color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; }

        public string Color { get; }
    }
}
