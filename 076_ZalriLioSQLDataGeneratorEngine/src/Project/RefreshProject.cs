using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    /// <summary>
    /// This is a special project type for use in refreshing projects.
    /// </summary>
    class RefreshProject : SDGProject
    {
        #region Constructor
        /// <summary>
        /// Adds nothing to SDGProject; only the type itself tells a refresh project apart.
        /// </summary>
        public RefreshProject() : base() { }
        #endregion
    }
}
