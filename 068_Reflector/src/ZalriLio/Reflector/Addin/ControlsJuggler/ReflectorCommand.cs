/*
 * Lists fourteen commands without explicit values, so each number is the member's zero-based
 * position, and inserting a member renumbers every member after it.
 */
namespace ZalriLio.Reflector.Addin.ControlsJuggler
{
    public enum ReflectorCommand
    {
        OpenInReflector,
        AssemblyChooser,
        About,
        ObjectBrowserGoToDecompiledDefinition,
        DecompiledCodeGoToDefinition,
        DebugExe,
        ExploreDecompiled,
        HelpTopics,
        Activate,
        Deactivate,
        ResetDevPath,
        ViewInAssembliesTree,
        GoToSupportForum,
        CheckForUpdates
    }
}
