using System;
using System.Reflection;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.Utils;
using ZalriLio.SQLSourceControl.ProductInformation;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	/// <summary>
	/// Shared controls help system but with custom logic for handling our SQL Source Control help links (custom ssc.zalrilio URIs) as well as the direct links built
	/// into the shared controls ourselves. 
	/// 
	/// We need to use this because the subsystem has been made internal and so with our assembly merging won't resolve correctly when we're trying to link to it from the embedded shared controls.
	/// </summary>
	class SharedControlsHelpSystem : HelpSystem
	{
		private readonly LinkActionRouter m_LinkActionRouter;

		public SharedControlsHelpSystem(LinkActionRouter linkActionRouter)
		{
			m_LinkActionRouter = linkActionRouter;
			// Help text is looked up from the UI string resources rather than from the assembly.
			HelpSource = new ResourceHelpSource(UiStrings.ResourceManager);
		}

		protected override string AssemblyName
		{
			get
			{
				// This is rather hacky (we can't get the right assembly so instead going from product description) but it turns out we don't actually need largely anything from these Assemblies in this ErrorHelpSystem
				// because of the way we've overriden these methods.
				return SscApplication.ProductNameAndMajorVersion.Replace(" ", "");
			}
		}
		protected override string GetAssemblyMinorVersion(Assembly assembly) => SscApplication.ProductVersion.Minor.ToString();

		protected override string GetAssemblyMajorVersion(Assembly assembly) => SscApplication.ProductVersion.Major.ToString();

		protected override void HandleHelpUri(object sender, UriLaunchedEventArgs e)
		{
			// The router decides first. Handled is set only if routing completes, because
			// exceptions go through the error reporter, and the base handler runs only for links
			// the router did not take.
			Forms.ErrorDialog.Reporter.DoWithObviousExceptionsRethrowAll(() => e.Handled = m_LinkActionRouter.RouteAction(e.Uri));
			if (!e.Handled)
				base.HandleHelpUri(sender, e);
		}
	}
}
