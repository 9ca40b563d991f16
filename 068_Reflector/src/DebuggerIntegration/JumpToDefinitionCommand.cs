using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using ZalriLio.Reflector.Addin.ControlsJuggler;
using ZalriLio.Reflector.Addin.Engine;
using Commands;
using AssemblyCaching;
using LoggingSupport;
using App.Resources;
using ns31;

using log4net;

namespace DebuggerIntegration
{
    internal partial class JumpToDefinitionCommand : IIntegrationCommand
    {
        private static readonly ILog s_Logger = LogService2.GetLogger((string)StringTable2.ReadFragment157558Len130());
        private static readonly Image s_Icon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream((string)StringTable2.ReadFragment79188Len98()));
        private readonly DTE2 m_Dte;
        private readonly CommandRegistry m_CommandRegistry;
        private readonly ICodeLocationCache m_CodeLocationCache;
        private readonly NavigationSymbolResolver m_SymbolResolver;
        private readonly IDefinitionJumper m_DefinitionJumper;
        private readonly IWin32Window m_Win32Window;

        public JumpToDefinitionCommand(DTE2 dte, CommandRegistry commandRegistry,
           ICodeLocationCache codeLocationCache, NavigationSymbolResolver symbolResolver,
           IDefinitionJumper definitionJumper, IWin32Window win32Window)
        {
            m_Dte = dte;
            m_Win32Window = win32Window;
            m_DefinitionJumper = definitionJumper;
            m_SymbolResolver = symbolResolver;
            m_CodeLocationCache = codeLocationCache;
            m_CommandRegistry = commandRegistry;

            bool existed;
            // existed reports whether the command was already registered. It is passed negated to
            // both menu additions, so they get true only when this call created the command.
            Command command = m_CommandRegistry.CreateCommand(ReflectorCommand.ObjectBrowserGoToDecompiledDefinition, s_Icon, out existed);
            AddCommandToMenu((string)StringTable2.ReadFragment84510Len54(), command, !existed);
            AddCommandToMenu((string)StringTable2.ReadFragment83804Len54(), command, !existed);
        }

        public CommandState Status
        {
            get
            {
                // The symbol is rebuilt on every status query, and a null name hides the command
                // without touching the cache.
                string symbol = m_SymbolResolver.BuildSymbolName();
                if (symbol != null && m_CodeLocationCache.FindLocation(symbol) != null)
                {
                    return CommandState.Enabled;
                }
                // Hidden rather than Disabled, so the menu entry is not shown at all when no
                // location is cached.
                return CommandState.Hidden;
            }
        }

        public void Run()
        {
            Form1.DoWithErrorHandling(s_Logger, m_Win32Window, new MethodInvoker(m_DefinitionJumper.JumpToDefinition));
        }
    }
}
