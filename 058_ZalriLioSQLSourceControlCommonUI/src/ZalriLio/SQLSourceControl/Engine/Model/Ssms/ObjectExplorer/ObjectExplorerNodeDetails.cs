using System.Drawing;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer
{
    /// <summary>
    /// What the studio's object explorer tells about one node when it asks for its icon (written
    /// from IconChooser; the studio layer fills it in).
    /// </summary>
    public sealed class ObjectExplorerNodeDetails
    {
        public object Context { get; set; }

        /// <summary>The node's own icon.</summary>
        public Icon Icon { get; set; }

        /// <summary>The overlay the node shows while it loads.</summary>
        public Image Overlay { get; set; }

        public bool IsDatabaseNode { get; set; }

        public bool IsStretchDatabaseNode { get; set; }

        public bool IsDatabaseObject { get; set; }

        public IDatabaseObjectCollection DatabaseObjectCollection { get; set; }

        public IDatabaseConnection DatabaseConnection { get; set; }

        public bool CanGetDatabaseConnection => DatabaseConnection != null;

        public DatabaseStatus DatabaseStatus { get; set; }

        public Image GetOverlay() => Overlay;
    }
}
