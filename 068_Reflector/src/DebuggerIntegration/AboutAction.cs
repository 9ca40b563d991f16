using System.Reflection;
using App.Resources;
using AppSupport;
using LocalizedResources;
using ns57;
using ZalriLio.Licensing.Client;
using RichTextFormatting;

namespace DebuggerIntegration
{
    internal class AboutAction : IIntegrationCommand
    {
	    private readonly System.Windows.Forms.IWin32Window owner;

	    public AboutAction(System.Windows.Forms.IWin32Window owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The about command is always enabled.
        /// </summary>
        public CommandState Status
        {
            get { return CommandState.Enabled; }
        }

        public void Execute()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var aboutLogoImage = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(StringTable2.ReadFragment198240Len126()));
			var productName = AssemblyInfo.GetTitle();
            var aboutData = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            // Throws if the assembly has no AssemblyCopyrightAttribute, because element 0 is read
            // without a check.
            string copyright = ((AssemblyCopyrightAttribute)aboutData[0]).Copyright;
            var version = assembly.GetName().Version;
            var addInIcon = ResourceStrings.GetIcon();
	        Licence licence = LicenceManager.Licence;
	        // With no licence, fixed fallback strings stand in for serial number and edition, and
	        // the registered flag passed on is false.
	        var licenceString = licence == null ? StringTable2.ReadFragment206132Len32() : licence.SerialNumber;
	        var licencedTo = licence == null ? StringTable2.ReadFragment195870Len22() : licence.Edition;
            AboutBox.Show(owner, productName, copyright, version, licence != null && licence.IsRegistered(), licenceString, licencedTo, addInIcon, aboutLogoImage, null, null);
        }
    }
}
