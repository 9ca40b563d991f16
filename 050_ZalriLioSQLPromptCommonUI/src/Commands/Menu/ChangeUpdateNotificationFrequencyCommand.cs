/*
 * Menu command, with no icon and no shortcut keys, that opens the update-frequency view as a modal
 * dialog, passing it the window position service received at construction.
 */
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates.UI;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata;


namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    public class ChangeUpdateNotificationFrequencyCommand : DefaultCommandImpl
    {
        private readonly IWindowPositionService _windowPositionService; 

        public ChangeUpdateNotificationFrequencyCommand(string name, string caption, IWindowPositionService windowPositionService)
            : base(name, caption, MenuIcons.None, new string[0])
        {
            _windowPositionService = windowPositionService;
        }

        protected override void DoAction()
        {
            var view = new UpdateFrequencyView(_windowPositionService);
            view.ShowDialog();
        }
        
        public override CommandStatus Status
        {
            // Adds no conditions of its own and returns whatever status the base command reports.
            get { return base.Status; }
        }
    }
}
