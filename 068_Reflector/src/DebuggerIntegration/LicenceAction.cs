using RichTextFormatting;

namespace DebuggerIntegration
{
    /// <summary>
    /// Command that lets the user enter a serial number.
    /// </summary>
    internal class LicenceAction : IIntegrationCommand
    {
	    private readonly System.Windows.Forms.IWin32Window owner;

		public LicenceAction(System.Windows.Forms.IWin32Window owner)
        {
			this.owner = owner;
        }

        // Only show 'Enter Serial Number' if there's no existing serial number being used
        public CommandState Status
        {
            get
            {
                // Hidden once a registered licence exists; this reads IsRegistered on
                // LicenceManager.Licence directly, which assumes a licence object is present.
                return LicenceManager.Licence.IsRegistered() ? CommandState.Hidden : CommandState.Enabled;
            }
        }

        public void Execute()
        {
            LicenceManager.EnterSerialNumber(owner);
        }
    }
}
