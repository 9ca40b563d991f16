/*
 * Declares a window that refreshes its assemblies and is handed an engine and a definition jumper
 * by method call, plus progress states that default to Pending.
 */
using ZalriLio.Reflector.Addin.Engine;

namespace ZalriLio.Reflector.Addin.Gui
{
    interface IAssemblyExplorerWindow
    {
        void RefreshAssemblies();
        void InjectStuff(IEngine engine, IDefinitionJumper definitionJumper);
    }



    #region Progress status

    public enum ProgressStatus
    {
        Pending,
        Regenerating,
        Decompiling,
        PartialSuccess,
        CompleteSuccess,
        Regenerated,
        GotFromCache,
        Failed,
        Cancelled
    }
    #endregion
}
