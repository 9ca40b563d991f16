/*
 * String constants naming the application's standard commands, each valued Group.Action and
 * grouped as active-item, application, assembly browser and disassembler commands. Being const,
 * the values are copied into callers at compile time, so changing one requires rebuilding every
 * assembly that uses it.
 */
namespace Reflector
{
    public static class StandardCommands
    {
        /// <summary>
        /// ActiveItem commands; the constant names are in alphabetical order, so keep new ones in
        /// place.
        /// </summary>
        public const string ActiveItem_Close = "ActiveItem.Close";
        public const string ActiveItem_Copy = "ActiveItem.Copy";
        public const string ActiveItem_FileDisassembler = "ActiveItem.FileDisassembler";
        public const string ActiveItem_GoToAssembly = "ActiveItem.GoToAssembly";
        public const string ActiveItem_GoToBaseType = "ActiveItem.GoToBaseType";
        /// <summary>
        /// The identifier and value differ: the value uses ShowDocumentation, not
        /// GoToDocumentation.
        /// </summary>
        public const string ActiveItem_GoToDocumentation = "ActiveItem.ShowDocumentation";
        public const string ActiveItem_GoToEntryPoint = "ActiveItem.GoToEntryPoint";
        public const string ActiveItem_GoToEventType = "ActiveItem.GoToEventType";
        public const string ActiveItem_GoToFieldType = "ActiveItem.GoToFieldType";
        public const string ActiveItem_GoToMethodDeclaration = "ActiveItem.GoToMethodDeclaration";
        public const string ActiveItem_GoToPropertyType = "ActiveItem.GoToPropertyType";
        public const string ActiveItem_GoToTypeDeclaration = "ActiveItem.GoToTypeDeclaration";
        public const string ActiveItem_SaveResource = "ActiveItem.SaveResource";
        /// <summary>
        /// Search commands on the active item, one per search service named in the value.
        /// </summary>
        public const string ActiveItem_SearchBing = "ActiveItem.SearchBing";
        public const string ActiveItem_SearchMsdn = "ActiveItem.SearchMsdn";
        public const string ActiveItem_ShowAnalyzer = "ActiveItem.ShowAnalyzer";
        public const string ActiveItem_ShowDisassembler = "ActiveItem.ShowDisassembler";
        public const string ActiveItem_ToggleBookmark = "ActiveItem.ToggleBookmark";
        public const string ActiveItem_ToggleInheritedMembers = "ActiveItem.ToggleInheritedMembers";
        public const string ActiveItem_ViewResource = "ActiveItem.ViewResource";

        /// <summary>
        /// Application commands, also alphabetical by constant name.
        /// </summary>
        public const string Application_About = "Application.About";
        public const string Application_Activate = "Application.Activate";
        public const string Application_AddIns = "Application.AddIns";
        public const string Application_Bookmark = "Application.Bookmark";
        public const string Application_CheckForUpdates = "Application.CheckForUpdates";
        public const string Application_CloseFile = "Application.CloseFile";
        public const string Application_Deactivate = "Application.Deactivate";
        public const string Application_DotNetReflectorSupportForum = "Application.DotNetReflectorSupportForum";
        public const string Application_Exit = "Application.Exit";
        public const string Application_HelpTopics = "Application.HelpTopics";
        public const string Application_InstallVSAddin = "Application.InstallVSAddin";
        public const string Application_OpenCache = "Application.OpenCache";
        public const string Application_OpenFile = "Application.OpenFile";
        public const string Application_OpenList = "Application.OpenList";
        public const string Application_Options = "Application.Options";
        public const string Application_Refresh = "Application.Refresh";
        public const string Application_Search = "Application.Search";

        /// <summary>
        /// Assembly browser navigation back and forward.
        /// </summary>
        public const string AssemblyBrowser_GoBack = "AssemblyBrowser.GoBack";
        public const string AssemblyBrowser_GoForward = "AssemblyBrowser.GoForward";

        /// <summary>
        /// Copy command for the browser's code identifier, kept apart from the navigation commands.
        /// </summary>
        public const string AssemblyBrowser_CopyCodeIdentifier = "AssemblyBrowser.CopyCodeIdentifier";

        /// <summary>
        /// Disassembler tab commands: close current, next and previous.
        /// </summary>
        public const string Disassembler_CloseCurrentTab = "Disassembler.CloseCurrentTab";
        public const string Disassembler_NextTab = "Disassembler.NextTab";
        public const string Disassembler_PreviousTab = "Disassembler.PreviousTab";
    }
}
